/*
 * Opens a URL with the user's default handler through the shell. If the shell start fails with a
 * Win32Exception, it retries by launching IExplore.exe with the URL as its argument. Any other
 * failure, or a failure of that fallback, shows a localized error box and is rethrown to the
 * caller.
 */
namespace BelsaTra.License.BuyNow
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;

    public class BrowserHelper
    {
        public static void OpenUrl(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception exception)
            {
                // Only a Win32Exception leads to the fallback. If the fallback also fails,
                // TryOpenUrlWithIE reports and rethrows that failure itself.
                if (exception is Win32Exception)
                {
                    TryOpenUrlWithIE(url);
                }
                else
                {
                    ReportError(url, exception);
                    throw;
                }
            }
        }

        private static void ReportError(string url, Exception ex)
        {
            MessageBox.Show(global::BuyNow.Properties.Resources.BrowserHelper_ErrorOpenBrowserFailed, "Tormera Error");
        }

        private static void TryOpenUrlWithIE(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo("IExplore.exe", url));
            }
            catch (Exception exception)
            {
                ReportError(url, exception);
                throw;
            }
        }
    }
}
