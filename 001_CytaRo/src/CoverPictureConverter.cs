/*
 * Turns a bound string into a cover image for WPF bindings. Three shared static images are built
 * once from embedded bitmaps by the first constructor call. They serve the keywords "all" and
 * "loading..." (matched case-insensitively) and the fallback, while any other non-empty string
 * passes through unchanged for the binding to resolve. Conversion is one-way.
 */
using System;
using System.Drawing;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;

namespace CytaRo
{
  /// <summary>
  /// Converts a cover path or keyword to the corresponding cover image
  /// </summary>
  public class CoverPictureConverter : IValueConverter
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
	public CoverPictureConverter()
	{
 	  if (albumAllCover == null)
		  albumAllCover = CreateBitmapImage(CytaRo.Properties.Resources.albums);

 	  if (loadingCover == null)
		  loadingCover = CreateBitmapImage(CytaRo.Properties.Resources.cover_loading);

 	  if (noCover == null)
		  noCover = CreateBitmapImage(CytaRo.Properties.Resources.no_cover);
	 }
	  
    #endregion

     #region Private Members


	private BitmapImage CreateBitmapImage(Bitmap bitmap)
	{
		  BitmapImage result;

		  Bitmap cover = bitmap as Bitmap;
		  MemoryStream ms = new MemoryStream();
		  // The bitmap is written in its own format and the stream rewound, since BitmapImage
		  // would otherwise start reading at the end and find no data.
		  cover.Save(ms, cover.RawFormat);
		  ms.Position = 0;
  
		  result = new BitmapImage();
		  result.BeginInit();
		  result.StreamSource = ms;
		  result.EndInit();

		  return result;
	}
	
	static BitmapImage albumAllCover;
	static BitmapImage loadingCover;
	static BitmapImage noCover;

    #endregion
	#region IValueConverter Members


	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value is String)
		{
			string s = value as String;

			if (!String.IsNullOrEmpty(s))
			{
				if (String.Compare(s, "all", true) == 0)
				{
					return albumAllCover;
				}
				else if (String.Compare(s, "loading...", true) == 0)
				{
					return loadingCover;
				}
				return s;
			}
		}

		// Null, empty and non-string values all get the no-cover image.
		return noCover;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
 	  throw new NotSupportedException("Not supported!");
	}

	#endregion
  }
}
