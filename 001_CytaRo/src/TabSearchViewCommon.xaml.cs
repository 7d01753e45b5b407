using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelsaTra.SkinParser;
using BelsaTra.RSControls;
using BelsaTra.Types;
using SearchMusic;
using AutoRip;

namespace CytaRo
{
    class SortAlbumsByYear : CustomSort
    {
        //
        // Compare two objects
        //
        override public int Compare(Object obj1, Object obj2)
        {
            IAlbum album1 = (IAlbum)obj1;
            IAlbum album2 = (IAlbum)obj2;

            // Later year first: a newer album2 gives a positive result, so it sorts ahead of
            // album1.
            int result = album2.Year - album1.Year;
            if (result == 0)
            {
                // the albums in the same year - compare it other way
                return String.Compare(album1.Album, album2.Album, true);
            }

            // Year -1 marks an unparsed year; such albums always come first regardless of sort
            // direction.
            if (album1.Year == -1)
            {
                // album1 is not parsed to year - the newest
                return -1;
            }

            if (album2.Year == -1)
            {
                // album2 is not parsed to year - the newest
                return 1;
            }

            // Only the year difference is flipped by the sort direction.
            return ApplySortDirrectionOnCompareResult(result);
        }
    }

    class RatingIconConverter : IValueConverter
    {
        private static BelsaTra.Utils.ImageList ratingIcons;
        static RatingIconConverter()
        {
            // The bitmap is saved back into a stream in its own format so WPF can decode it; the
            // stream stays open because the image reads from it.
            System.Drawing.Bitmap dBmp = Properties.Resources.rating_stars;
            MemoryStream ms = new MemoryStream();
            dBmp.Save(ms, dBmp.RawFormat);
            ms.Position = 0;
            
            BitmapImage biImg = new BitmapImage(); 
            biImg.BeginInit();
            biImg.StreamSource = ms;
            biImg.EndInit(); 

            // The strip is cut into icons 28 pixels wide.
            ratingIcons = new BelsaTra.Utils.ImageList(biImg, 28);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int rating = (int)value;
                // Negative ratings give no icon; ratings are read as 0 to 100.
                if (rating > -1)
                {
                    // Scales 0..100 onto the icon indexes, e.g. with 6 icons a rating of 50 gives
                    // 50*5/100 = 2 and 100 gives the last index 5.
                    return ratingIcons.GetIcon((rating * (ratingIcons.IconCount() - 1)) / 100);
                }
            }
            // Non-int values and negative ratings show no icon.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException("Not supported!");
        }
    }

    [MarkupExtensionReturnType(typeof(Style))]
    public class MergedStyles : MarkupExtension
    {
        public Style BasedOn { get; set; }
        public Style MergedStyle { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a style to merge the base style is returned unchanged.
            if (this.MergedStyle == null)
            {
                return BasedOn;
            }

            // A new style based on BasedOn is built so the shared base style itself is never
            // changed.
            Style aNewStyle = new Style(this.BasedOn.TargetType, this.BasedOn);
            MergeStyles(aNewStyle, this.MergedStyle);
            return aNewStyle;
        }

        private static void MergeStyles(Style style, Style mergedStyle)
        {
            if (mergedStyle.BasedOn != null)
            {
                // The ancestors of the merged style are applied first so its own setters and
                // triggers override theirs.
                MergeStyles(style, mergedStyle.BasedOn);
            }

            bool isAdded = false;

            // Merge setters, overwrite duplicates
            Setter aSetter1, aSetter2;
            foreach (SetterBase aSB in mergedStyle.Setters)
            {
                isAdded = false;
                if (aSB is Setter)
                {
                    aSetter1 = aSB as Setter;
                    // Check for dups first
                    for (int y = 0; y < style.Setters.Count; ++y)
                    {
                        aSetter2 = style.Setters[y] as Setter;
                        // A setter for the same property counts as a duplicate; the later one
                        // wins.
                        if (aSetter2 != null && aSetter2.Property == aSetter1.Property)
                        {
                            // Trick: since aSB is also in mergedStyle, and mergedStyle is added to resource persisted
                            //       in the parser and reused in different places of UI
                            //       we cannot just update existing entry in setter collection for the style
                            //       so a new setter object will be used
                            style.Setters[y] = aSB;
                            isAdded = true;
                            break;
                        }
                    }
                }

                if (!isAdded)
                {
                    style.Setters.Add(aSB);
                }
            }

            // Merge triggers, overwrite duplicates
            Trigger trg1, trg2;
            foreach (TriggerBase aTB in mergedStyle.Triggers)
            {
                isAdded = false;
                if (aTB is Trigger)
                {
                    trg1 = aTB as Trigger;
                    // Check for dups first
                    for (int y = 0; y < style.Triggers.Count; ++y)
                    {
                        trg2 = style.Triggers[y] as Trigger;
                        // Triggers match only on property and value together, compared by
                        // reference through ==.
                        if (trg2 != null && trg2.Property == trg1.Property && trg2.Value == trg1.Value)
                        {
                            // Trick: since aTB is also in mergedStyle, and mergedStyle is added to resource persisted
                            //       in the parser and reused in different places of UI
                            //       we cannot just update existing entry in trigger collection for the style
                            //       so a new trigger object will be used
                            style.Triggers[y] = aTB;
                            isAdded = true;
                            break;
                        }
                    }
                }

                // Non-matching entries and entries other than simple setters or triggers are
                // appended as they are.
                if (!isAdded)
                {
                    style.Triggers.Add(aTB);
                }
            }

            // Merge dictionaries
            style.Resources.MergedDictionaries.Add(mergedStyle.Resources);
        }
    }
}
