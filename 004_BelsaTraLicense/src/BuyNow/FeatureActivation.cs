/*
 * Reports the use of a licensed feature to an activation server and, on success, shows a modal
 * notice. ActivateFeature maps each supported feature to one query flag and a display text, then
 * sends a GET through the static Proxy that the caller sets beforehand. It returns true only when
 * the download succeeds; an unsupported feature returns false without any request.
 */
#region Using

using System;
using System.Net;
using System.Windows.Interop;
using BuyNow;
using BuyNow.Properties;

#endregion

namespace BelsaTra.License.BuyNow
{
    internal class FeatureActivation
    {
        /// <summary>
        /// Base of every activation request; the feature flag and serial are appended as query
        /// parameters.
        /// </summary>
        private static string CodecActivationUrl = "http://activation.vendor.example/codec_usage.php";

        //------------------------------------------------------------------------------
        // FeatureActivation
        //------------------------------------------------------------------------------

        public static WebProxy Proxy = null;

        public static bool ActivateFeature(eTormeraFeatures feature, TormeraView activeTormeraView,
            string tormeraVersion, string userId, uint serial, long hwndParentWindow)
        {
            var request = new BuyNowRequest(CodecActivationUrl, activeTormeraView, tormeraVersion,
                userId);
            // Always sent here, even when it is 0, unlike in the shop request.
            request.SetParam("SerialNumber", serial);

            // The dialog is built only after the request succeeds (ShowActivationDialog).
            string text;
            switch (feature)
            {
                case eTormeraFeatures.CodecUseLicensedH264VideoEncoder:
                    request.SetParam("h264video_encoder", 1);
                    text = string.Format(Resources.CodecActivation,
                        FeatureTexts.GetFeatureName(feature));
                    break;

                case eTormeraFeatures.CodecUseLicensedMPEG4AudioDecoder:
                    request.SetParam("mpeg4audio_decoder", 1);
                    text = string.Format(Resources.CodecActivation,
                        FeatureTexts.GetFeatureName(feature));
                    break;

                case eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder:
                    request.SetParam("mpeg4audio_encoder", 1);
                    text = string.Format(Resources.CodecActivation,
                        FeatureTexts.GetFeatureName(feature));
                    break;

                case eTormeraFeatures.CodecUseLicensedMPEG4VideoEncoder:
                    request.SetParam("mpeg4video_encoder", 1);
                    text = string.Format(Resources.CodecActivation,
                        FeatureTexts.GetFeatureName(feature));
                    break;

                case eTormeraFeatures.WebAudioStreamRecorder:
                    request.SetParam("musicdns", 1);
                    text = Resources.MusicDnsActivation;
                    break;
                case eTormeraFeatures.TestLicenseOnDemand:
                    request.SetParam("test", 1);
                    // Literal text, not localized, used only for the test feature.
                    text = "Test Activation";
                    break;
                default:
                    // unknown feature
                    return false;
            }

            try
            {
                var webClient = new WebClient();
                webClient.Proxy = Proxy;
                // The response body is ignored; only a completed download counts. Exceptions other
                // than WebException propagate.
                webClient.DownloadString(request.Uri);

                ShowActivationDialog(text, hwndParentWindow);

                return true;
            }
            catch (WebException)
            {
            }

            return false;
        }

        private static void ShowActivationDialog(string text, long hwndParentWindow)
        {
            var dlg = new FeatureActivationDlg();
            dlg.FeatureActivationText.Text = text;
            var wih = new WindowInteropHelper(dlg);
            // A parent handle of 0 leaves the dialog without an owner.
            wih.Owner = new IntPtr(hwndParentWindow);
            dlg.ShowDialog();
        }
    }
}
