/*
 * Skins a grid panel whose toggle button shows the selected meta profile and opens a popup menu of
 * meta profiles above itself. A skin load sizes and paints the grid through CommonTabStatusHelper
 * and skins the controls. It also caches three bitmaps in the button's resources and three image
 * brushes in the grid's resources, then binds the button content through
 * MetaProfileToDisplayValueConverter, which reads those bitmaps back from the button. The menu is
 * built on the first press from the stored data model, the last skin and copies of the cached
 * images, so setDataModel and a skin load should come before that press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.SkinParser;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using BelsaTra.Utils;
using System.Windows.Controls;
using BelsaTra.Types;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BelsaTra.RSControls;

namespace CytaRo
{
    /// <summary>
    /// Interaction logic for BasicEncodingProfilesDialog.xaml
    /// </summary>
    public partial class BasicEncodingProfilesDialog : Grid, ISkinnable
    {
        /// <summary>
        /// Sizes this grid and paints its background from the "dlg_basic_profiles" section on every
        /// skin load.
        /// </summary>
        private CommonTabStatusHelper statusHelper;
        /// <summary>
        /// Null until the first press of the meta profiles button, then reused; skin loading and
        /// mouse-up check for null because of this.
        /// </summary>
        private MetaProfilesMenu metaMenu = null;
        private string sdfName = "EncodingProfiles";
        private string cmpName = "EncodingProfiles";
        /// <summary>
        /// Kept so the lazily built menu gets the latest skin; it is still null if the button is
        /// pressed before any skin load.
        /// </summary>
        private CSkin localSkin;
        /// <summary>
        /// Handed to the menu only when the menu is built, so a model set after the first press
        /// does not reach an existing menu.
        /// </summary>
        private EncodingProfiles.IEncodingProfilesDataModel epDataModel = null;

        public BasicEncodingProfilesDialog()
        {
            this.InitializeComponent();

            statusHelper = new CommonTabStatusHelper(this, sdfName, "dlg_basic_profiles", cmpName);
            
            // The preview mouse-down opens the menu while the button is still held; the mouse-up
            // handler below completes the pair.
            this.buttonMetaProfiles.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(buttonMetaProfiles_Click);
            this.buttonMetaProfiles.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(buttonMetaProfiles_PreviewMouseLeftButtonUp);
            // Starts with the checkbox shown, which hides its text label.
            showConvertCheckBox(true);
        }

        void buttonMetaProfiles_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.buttonMetaProfiles.ReleaseMouseCapture();
            // Once the press ends, StaysOpen is cleared so that a later click outside the menu can
            // close it; buttonMetaProfiles_Click set it to true for the duration of the press.
            if (this.metaMenu != null)
            {
                this.metaMenu.StaysOpen = false;
            }
        }

        void metaMenu_Closed(object sender, EventArgs e)
        {
            // Unchecks the toggle when the menu closes, undoing the IsChecked = true set when the
            // menu was opened.
            this.buttonMetaProfiles.IsChecked = false;
        }

        #region ISkinnable Members

        void ISkinnable.LoadSkin(CSkin skin)
        {
            // Supplies the element names for the two buttons used by this dialog; other callers of
            // skinControls can pass different names.
            skinControls(skin, "cb_basic_meta_profiles", "btn_basic_switch_mode");
        }

        public void skinControls(CSkin skin, string profilesButtonSdfName, string switchModeButtonSdfName)
        {
            // Stored for buttonMetaProfiles_Click, which skins the menu when it is first built.
            localSkin = skin;

            statusHelper.LoadSkin(skin);

            skin.MakeOnOffButton(this.checkBoxConvert, sdfName, this.cmpName, "btn_convert", null);
            skin.MakeTextBlock(this.textConvert, sdfName, this.cmpName, "lbl_convert_text", null, false);

            skin.MakeToggleButton(this.buttonMetaProfiles, sdfName, this.cmpName, profilesButtonSdfName, null);
            skin.MakeSimpleButton(this.buttonSwitchMode, sdfName, this.cmpName, switchModeButtonSdfName, null);

            // Creates a dictionary when none is present before the bitmap keys are written into
            // it.
            if (this.buttonMetaProfiles.Resources == null)
            {
                this.buttonMetaProfiles.Resources = new ResourceDictionary();
            }

            // The indexer replaces the bitmaps of an earlier skin, so the skin can be reloaded.
            this.buttonMetaProfiles.Resources["bitmap_audio"] = (ImageUtils.GetImageWithTransparentBackground(
                (BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "cb_basic_meta_profiles", "bitmap_audio"), Colors.White));
            // MetaProfileToDisplayValueConverter later chooses per profile between this bitmap and
            // the video2audio one.
            this.buttonMetaProfiles.Resources["bitmap_video"] = (ImageUtils.GetImageWithTransparentBackground(
                (BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "cb_basic_meta_profiles", "bitmap_video"), Colors.White));
            this.buttonMetaProfiles.Resources["bitmap_video2audio"] = (ImageUtils.GetImageWithTransparentBackground(
                (BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "cb_basic_meta_profiles", "bitmap_video2audio"), Colors.White));

            // Each brush is removed before it is added because ResourceDictionary.Add throws on an
            // existing key, so a second skin load would fail without the Remove; removing a key
            // that is absent does nothing.
            this.Resources.Remove("btn_more_small_up");
            this.Resources.Add("btn_more_small_up", new ImageBrush((BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "dlg_basic_profiles", "btn_more_small_up")));
                
            this.Resources.Remove("btn_more_small_do");
            this.Resources.Add("btn_more_small_do", new ImageBrush((BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "dlg_basic_profiles", "btn_more_small_do")));
                
            this.Resources.Remove("btn_more_small_mo");
            this.Resources.Add("btn_more_small_mo", new ImageBrush((BitmapImage)skin.GetSkinImage(sdfName, this.cmpName, "dlg_basic_profiles", "btn_more_small_mo")));
            
            // An existing menu gets the new images and skin here; a menu built later receives them
            // in buttonMetaProfiles_Click.
            if (this.metaMenu != null)
            {
                AddResourcesToMetaMenu();
                this.metaMenu.LoadSkin(skin);
            }

            // Rebinding on every load makes the converter run again, so the button content picks
            // up the new bitmaps.
            BindContent();
        }

        private void BindContent() 
        {
            // The path resolves against the DataContext, which setDataModel sets to the data
            // model.
            Binding textBinding = new Binding("SelectedMetaProfile");
            textBinding.Converter = new MetaProfileToDisplayValueConverter();
            // The button is passed so the converter can read its width and its cached bitmaps.
            textBinding.ConverterParameter = this.buttonMetaProfiles;
            this.buttonMetaProfiles.SetBinding(ContentControl.ContentProperty, textBinding);


        }
        #endregion

        /// <summary>
        /// Show or hide checkBoxConvert
        /// </summary>
        /// <param name="show">Show this checkbox or not</param>
        public void showConvertCheckBox(bool show)
        {
            // Hidden rather than Collapsed, so both elements keep their layout space when they
            // swap.
            this.checkBoxConvert.Visibility = (show ? Visibility.Visible : Visibility.Hidden);
            this.textConvert.Visibility = (!show ? Visibility.Visible : Visibility.Hidden); // always the opposite
        }

        /// <summary>
        /// Set the DataContext of the dialog
        /// </summary>
        /// <param name="model">The data model</param>
        public void setDataModel(EncodingProfiles.IEncodingProfilesDataModel model)
        {
            this.epDataModel = model;
            // The model serves as DataContext for the bindings and is also stored for the menu
            // built later.
            this.DataContext = model;
        }

        /// <summary>
        /// Enables or disables the buttons of the dialog. !!Only to change the display color of the dialog also the content is editable!!
        /// </summary>
        public void enableProfileEditing(bool enable)
        {
            // Only the two buttons are switched; nothing else in the dialog changes.
            this.buttonSwitchMode.IsEnabled = enable;
            this.buttonMetaProfiles.IsEnabled = enable;
        }

        void buttonMetaProfiles_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
            // The first press builds the menu. The resources are added before LoadSkin so the skin
            // step finds the images already in place.
            if (this.metaMenu == null)
            {
                this.metaMenu = new MetaProfilesMenu();
                this.metaMenu.PlacementTarget = this.buttonMetaProfiles;
                this.metaMenu.Placement = PlacementMode.Top;
                this.metaMenu.Closed += new EventHandler(metaMenu_Closed);
                this.metaMenu.setDataModel(this.epDataModel);
                AddResourcesToMetaMenu();
                this.metaMenu.LoadSkin(this.localSkin);
            }
            
            // Kept open while the button is held so the release does not close it at once; the
            // mouse-up handler clears this.
            this.metaMenu.StaysOpen = true;
            this.metaMenu.OpenMetaProfilesMenu();
            
            this.buttonMetaProfiles.IsChecked = true;
        }

        /// <summary>
        /// Pass the skinned bitmaps to the MetaProfilesMenu.
        /// </summary>
        private void AddResourcesToMetaMenu()
        { 
            try
            {
                // Old entries are removed first so that repeated calls do not throw on existing
                // keys during Add.
                this.metaMenu.Resources.Remove("bitmap_audio");
                this.metaMenu.Resources.Remove("bitmap_video");
                this.metaMenu.Resources.Remove("bitmap_video2audio");
                this.metaMenu.Resources.Remove("btn_more_small_up");
                this.metaMenu.Resources.Remove("btn_more_small_do");
                this.metaMenu.Resources.Remove("btn_more_small_mo");

                // Copies references from the button's and the grid's dictionaries; a key that was
                // never filled reads as null and is stored as null.
                this.metaMenu.Resources.Add("bitmap_audio", this.buttonMetaProfiles.Resources["bitmap_audio"]);
                this.metaMenu.Resources.Add("bitmap_video", this.buttonMetaProfiles.Resources["bitmap_video"]);
                this.metaMenu.Resources.Add("bitmap_video2audio", this.buttonMetaProfiles.Resources["bitmap_video2audio"]);

                this.metaMenu.Resources.Add("btn_more_small_up", this.Resources["btn_more_small_up"]);
                this.metaMenu.Resources.Add("btn_more_small_do", this.Resources["btn_more_small_do"]);
                this.metaMenu.Resources.Add("btn_more_small_mo", this.Resources["btn_more_small_mo"]);
            }
            catch (Exception ex)
            {
                // On failure the menu keeps whichever entries were added before the exception, and
                // nothing is rethrown.
                Logger.Instance().WriteLog(LogLevels.llError, "Error on passing the bitmaps from BasicEncodingProfiles to MetaProfilesMenu: " + ex.Message);
            }
           
        }

        
    }


    /// <summary>
    /// Builds the button content for a meta profile as a six-column grid: the name, an audio icon
    /// and name, a video icon and name, and a blank right margin.
    /// </summary>
    public class MetaProfileToDisplayValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than a meta profile with a ToggleButton parameter, including no
            // selection, gives an empty string, so the button then shows no text.
            if (value != null && value is EncodingProfiles.IMetaProfile && parameter is ToggleButton)
            {
                EncodingProfiles.IMetaProfile profile = (EncodingProfiles.IMetaProfile) value;
                ToggleButton button = (ToggleButton)parameter;

                Grid resultGrid = new Grid();
                // For a button 150 wide the grid is 143 wide; the fixed columns take
                // 16+35+16+46+15 = 128, leaving 15 for the star-sized profile name column.
                resultGrid.Width = button.Width - 7;

                ColumnDefinition columnProfileName = new ColumnDefinition();
                ColumnDefinition columnAudioImage = new ColumnDefinition();
                ColumnDefinition columnAudioName = new ColumnDefinition();
                ColumnDefinition columnVideoImage = new ColumnDefinition();
                ColumnDefinition columnVideoName = new ColumnDefinition();
                ColumnDefinition columnLast = new ColumnDefinition();

                columnProfileName.Width = new GridLength(1, GridUnitType.Star);
                columnAudioImage.Width = new GridLength(16, GridUnitType.Pixel);
                columnAudioName.Width = new GridLength(35, GridUnitType.Pixel);
                columnVideoImage.Width = new GridLength(16, GridUnitType.Pixel);
                columnVideoName.Width = new GridLength(46, GridUnitType.Pixel);
                // No child is placed in this column, so it only reserves 15 px at the right edge.
                columnLast.Width = new GridLength(15, GridUnitType.Pixel);

                resultGrid.ColumnDefinitions.Add(columnProfileName);
                resultGrid.ColumnDefinitions.Add(columnAudioImage);
                resultGrid.ColumnDefinitions.Add(columnAudioName);
                resultGrid.ColumnDefinitions.Add(columnVideoImage);
                resultGrid.ColumnDefinitions.Add(columnVideoName);
                resultGrid.ColumnDefinitions.Add(columnLast);
                
                TextBlock profileName = new TextBlock();
                profileName.Text = profile.Description;
                profileName.TextTrimming = TextTrimming.CharacterEllipsis;
                Grid.SetColumn(profileName, 0);
                resultGrid.Children.Add(profileName);

                Image audioimage = new Image();
                audioimage.HorizontalAlignment = HorizontalAlignment.Left;
                // The bitmap comes from the button's resources as set by skinControls; a missing
                // key leaves the image without a source.
                audioimage.Source = (BitmapSource)button.Resources["bitmap_audio"];
                Grid.SetColumn(audioimage, 1);
                resultGrid.Children.Add(audioimage);

                TextBlock audioprofile = new TextBlock();
                audioprofile.Text = profile.AudioProfileName;
                audioprofile.TextTrimming = TextTrimming.CharacterEllipsis;
                audioprofile.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetColumn(audioprofile, 2);
                resultGrid.Children.Add(audioprofile);

                Image videoimage = new Image();
                videoimage.HorizontalAlignment = HorizontalAlignment.Left;
                // Profiles that turn video into audio only get the video2audio icon instead of the
                // plain video icon.
                if (profile.IsVideoToAudioOnly)
                {
                    videoimage.Source = (BitmapSource)button.Resources["bitmap_video2audio"];
                }
                else
                {
                    videoimage.Source = (BitmapSource)button.Resources["bitmap_video"];
                }
                Grid.SetColumn(videoimage, 3);
                resultGrid.Children.Add(videoimage);

                TextBlock videoprofile = new TextBlock();
                videoprofile.Text = profile.VideoProfileName;
                videoprofile.TextTrimming = TextTrimming.CharacterEllipsis;
                videoprofile.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetColumn(videoprofile, 4);
                resultGrid.Children.Add(videoprofile);

                return resultGrid;
            }
            else
            {
                return string.Empty;
            }
        }
       
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way, so there is no conversion back from the content to a
            // profile.
            throw new NotSupportedException("Not supported!");
        }

        #endregion
    }

    

    /// <summary>
    /// Reads one skin section to size a grid and to paint its background image.
    /// </summary>
    public class CommonTabStatusHelper
    {

        private Grid tabStatusGrid;
        private String sdfFile, sdfSection, cmpFile;
        /// <summary>
        /// Key names read within the section.
        /// </summary>
        private String SIZE_SECTION = "size", BITMAP_SECTION = "bitmap";

        /// <summary>
        /// Helper class to load the skin for common tabs
        /// </summary>
        public CommonTabStatusHelper(Grid grid, String sdf, String section, String cmp)
        {
            tabStatusGrid = grid;
            sdfFile = sdf;
            sdfSection = section;
            cmpFile = cmp;
        }


        public void LoadSkin(CSkin skin)
        {
            try
            {
                // The section is looked up in the sdf file given at construction; a missing
                // section is reported through the catch below.
                CMeaningBuilder cmb = skin.GetSkinParser().GetMeaningfulSection(sdfFile, sdfSection);

                if (cmb == null) throw new Exception("couldn't get valid CMeaningBuilder");

                // The size is optional; without it the grid keeps its current size.
                var sizeResult = cmb.GetXY(SIZE_SECTION);
                if (sizeResult != null)
                {
                    tabStatusGrid.Width = sizeResult.intX();
                    tabStatusGrid.Height = sizeResult.intY();
                }

                var bgResult = cmb.GetText(BITMAP_SECTION);
                // The bitmap entry is required. If it is missing, an exception is thrown after the
                // size may already have been applied.
                if (bgResult == null) throw new Exception("mising " + BITMAP_SECTION + " section");

                // The bitmap name is resolved relative to the cmp file name passed at
                // construction.
                var bg = skin.GetSkinResources().GetImage(CFileLocator.MakeFileLocator(cmpFile, bgResult));

                if (bg == null) throw new Exception("the file for the " + BITMAP_SECTION + " section is missing");

                tabStatusGrid.Background = new ImageBrush(bg);

            }
            catch (Exception e)
            {
                // Every failure is logged here and nothing escapes, so a bad skin leaves the grid
                // with its earlier background.
                Logger.Instance().WriteLog(LogLevels.llError, "Status dialog for " + sdfFile + " : " + e.Message);
            }
        }
    }
}
