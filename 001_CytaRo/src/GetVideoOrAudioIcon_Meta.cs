/*
 * Maps a bool to one of two bitmaps looked up in a resource dictionary that Initialize must supply
 * before Convert runs. True gives the video-to-audio bitmap, false the video bitmap.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace CytaRo
{
	public class GetVideoOrAudioIcon_Meta : IValueConverter
	{
		ResourceDictionary res;

		public void Initialize(ResourceDictionary resource)
		{
			res = resource;
		}

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool bIsVideoIcon = (bool)value;

			// The bool cast sits outside the try, so only lookup failures yield null.
			try
			{
				if (bIsVideoIcon)
					return res["bitmap_video2audio"] as BitmapSource;
				else
					return res["bitmap_video"] as BitmapSource;
			}
			catch
			{
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException("GetVideoOrAudio ConvertBack not supported!");

		}

		#endregion
	}
}
