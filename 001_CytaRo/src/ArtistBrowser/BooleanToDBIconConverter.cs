/*
 * Turns a bool binding value into a shared bitmap icon. True gives the image that is built once
 * from an embedded resource bitmap, and any other value gives null. Converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace CytaRo.ArtistBrowser
{


    internal class BooleanToDBIconConverter : IValueConverter
    {
        static System.Windows.Media.Imaging.BitmapImage image;

        public BooleanToDBIconConverter()
		{
			// The image is static, so it is built only on the first construction, by saving the
			// resource bitmap into a memory stream in its own format.
			if(image == null) 
			{
				System.Drawing.Bitmap bmp = Resources.TrackInDbIcon;
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				bmp.Save(ms, bmp.RawFormat);
				// Rewinds the stream so the BitmapImage reads it from the start.
				ms.Position = 0;
                
                image = new System.Windows.Media.Imaging.BitmapImage();
                image.BeginInit();
                image.StreamSource = ms;
                image.EndInit();
			}
		}

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            System.Windows.Media.Imaging.BitmapImage returnValue = null;
			if(value is bool) 
			{
				bool v = (bool)value;
				if(v == true)
					returnValue = image;
			}
			return returnValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Not supported!");
		}

		#endregion
	}
}
