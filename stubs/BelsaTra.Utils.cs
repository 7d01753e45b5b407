// Stand-in for the maker's BelsaTra.Utils library (not available): logger, stop watch, UI-thread
// ping monitor, image strip and image helpers, and the window-region/GUI helpers the views call.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelsaTra.Utils
{
	public enum LogLevels { llDebug, llInfo, llError, llCritical }

	/// <summary>
	/// Writes time-stamped log lines to the trace listeners.
	/// </summary>
	public class Logger
	{
		private static readonly Logger instance = new Logger();

		public static Logger Instance()
		{
			return instance;
		}

		public void WriteLog(LogLevels level, string message)
		{
			Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message);
		}
	}

	/// <summary>
	/// Logs the time spent between its creation and Dispose.
	/// </summary>
	public class StopWatchNET : IDisposable
	{
		private readonly string name;
		private readonly Stopwatch watch = Stopwatch.StartNew();

		public StopWatchNET(string name)
		{
			this.name = name;
		}

		public void Dispose()
		{
			watch.Stop();
			Logger.Instance().WriteLog(LogLevels.llDebug, "[StopWatch] " + name + ": " + watch.ElapsedMilliseconds + " ms");
		}
	}

	public delegate void PingRequestedHandler();

	/// <summary>
	/// Watches that a thread stays responsive: a worker raises PingRequested every period and logs
	/// when no Ping() came back within timeoutSeconds.
	/// </summary>
	public class ThreadPingMonitor
	{
		private readonly string name;
		private readonly int timeoutSeconds;
		private Thread worker;
		private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
		private int pinged;

		public event PingRequestedHandler PingRequested;

		public ThreadPingMonitor(string name, int timeoutSeconds)
		{
			this.name = name;
			this.timeoutSeconds = timeoutSeconds;
		}

		public void Ping()
		{
			Interlocked.Exchange(ref pinged, 1);
		}

		public void Start()
		{
			if (worker != null) return;
			stopEvent.Reset();
			worker = new Thread(Run);
			worker.IsBackground = true;
			worker.Name = "ThreadPingMonitor " + name;
			worker.Start();
		}

		public void Stop()
		{
			if (worker == null) return;
			stopEvent.Set();
			worker.Join();
			worker = null;
		}

		private void Run()
		{
			do
			{
				Interlocked.Exchange(ref pinged, 0);
				PingRequestedHandler handler = PingRequested;
				if (handler != null) handler();
				if (stopEvent.WaitOne(timeoutSeconds * 1000)) return;
				if (Interlocked.CompareExchange(ref pinged, 0, 0) == 0)
					Logger.Instance().WriteLog(LogLevels.llCritical, "Thread '" + name + "' did not answer a ping within " + timeoutSeconds + " s");
			}
			while (true);
		}
	}

	/// <summary>
	/// A horizontal strip of equally wide icons.
	/// </summary>
	public class ImageList
	{
		private readonly BitmapSource strip;
		private readonly int iconWidth;

		public ImageList(BitmapImage strip, int iconWidth)
		{
			this.strip = strip;
			this.iconWidth = iconWidth;
		}

		public int IconCount()
		{
			return strip.PixelWidth / iconWidth;
		}

		public BitmapSource GetIcon(int index)
		{
			return new CroppedBitmap(strip, new Int32Rect(index * iconWidth, 0, iconWidth, strip.PixelHeight));
		}
	}

	public static class ImageUtils
	{
		/// <summary>
		/// Returns a copy of the image where every pixel of the given colour is transparent.
		/// </summary>
		public static BitmapSource GetImageWithTransparentBackground(BitmapSource source, Color transparent)
		{
			if (source == null) return null;
			FormatConvertedBitmap bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
			int stride = bgra.PixelWidth * 4;
			byte[] pixels = new byte[stride * bgra.PixelHeight];
			bgra.CopyPixels(pixels, stride, 0);
			for (int i = 0; i < pixels.Length; i += 4)
			{
				if (pixels[i] == transparent.B && pixels[i + 1] == transparent.G && pixels[i + 2] == transparent.R)
					pixels[i + 3] = 0;
			}
			BitmapSource result = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, source.DpiX, source.DpiY, PixelFormats.Bgra32, null, pixels, stride);
			result.Freeze();
			return result;
		}
	}

	public static class PInvoke
	{
		public const int WM_SIZE = 0x0005;
	}

	/// <summary>
	/// Window regions (gdi32/user32) and small visual-tree helpers.
	/// </summary>
	public static class GUIUtils
	{
		private const int RGN_OR = 2, RGN_COPY = 5;

		[DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
		private static extern IntPtr NativeCreateRectRgn(int left, int top, int right, int bottom);
		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool NativeDeleteObject(IntPtr hObject);
		[DllImport("gdi32.dll")]
		private static extern int CombineRgn(IntPtr dst, IntPtr src1, IntPtr src2, int mode);
		[DllImport("gdi32.dll")]
		private static extern int OffsetRgn(IntPtr rgn, int x, int y);
		[DllImport("gdi32.dll")]
		private static extern IntPtr ExtCreateRegion(IntPtr xform, int count, byte[] rgnData);
		[DllImport("user32.dll")]
		private static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool redraw);

		public static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
		{
			return NativeCreateRectRgn(left, top, right, bottom);
		}

		/// <summary>Deletes a GDI object; IntPtr.Zero is ignored.</summary>
		public static void deleteObject(IntPtr hObject)
		{
			if (hObject != IntPtr.Zero)
				NativeDeleteObject(hObject);
		}

		/// <summary>Creates a region from RGNDATA bytes; false if they don't make one.</summary>
		public static bool createRegion(byte[] rgndata, int size, ref IntPtr region)
		{
			region = ExtCreateRegion(IntPtr.Zero, size, rgndata);
			return region != IntPtr.Zero;
		}

		/// <summary>ORs a copy of src, moved by x,y, into dst.</summary>
		public static void copyCombineRgn(IntPtr src, int x, int y, IntPtr dst)
		{
			IntPtr tmp = NativeCreateRectRgn(0, 0, 0, 0);
			CombineRgn(tmp, src, IntPtr.Zero, RGN_COPY);
			OffsetRgn(tmp, x, y);
			CombineRgn(dst, dst, tmp, RGN_OR);
			NativeDeleteObject(tmp);
		}

		/// <summary>ORs the rectangle into dst.</summary>
		public static void createCombineRectRgn(int left, int top, int right, int bottom, IntPtr dst)
		{
			IntPtr tmp = NativeCreateRectRgn(left, top, right, bottom);
			CombineRgn(dst, dst, tmp, RGN_OR);
			NativeDeleteObject(tmp);
		}

		/// <summary>
		/// Shapes the window with a copy of the region (the system owns the copy, the caller keeps
		/// and deletes its own handle).
		/// </summary>
		public static void setWindowRgn(Window window, IntPtr region, int redraw)
		{
			IntPtr hwnd = new WindowInteropHelper(window).Handle;
			if (hwnd == IntPtr.Zero) return;
			IntPtr copy = NativeCreateRectRgn(0, 0, 0, 0);
			CombineRgn(copy, region, IntPtr.Zero, RGN_COPY);
			if (SetWindowRgn(hwnd, copy, redraw != 0) == 0)
				NativeDeleteObject(copy);
		}

		public static void SetToolTip(FrameworkElement element, object toolTip)
		{
			element.ToolTip = toolTip;
		}

		/// <summary>First descendant of type T, depth first; null if none.</summary>
		public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				T found = (child as T) ?? FindVisualChild<T>(child);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Clears the local Style of every descendant.</summary>
		public static void RemoveAllStylesFromChildren(this DependencyObject parent)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				child.ClearValue(FrameworkElement.StyleProperty);
				RemoveAllStylesFromChildren(child);
			}
		}
	}
}
