/*
 * Static entry point between the host application and the shop dialogs. The host fills the static
 * properties (view, version, user, license, serial, proxy, partner and affiliate ids) and
 * subscribes to CheckLicense, RegisterLicense and ChangeView. ShowBuyNowDialog then builds a query
 * from that shared state, downloads XML, parses it into BuyNowContent, and shows either the native
 * dialog or a web content dialog when the answer holds a redirect. The dialogs' events are
 * forwarded to the host's events through the private On methods. ActiveTormeraView must be set
 * before any dialog is shown, because its setter creates the feature texts used for the fallback
 * reason.
 */
#region Using

using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;
using BuyNow;
using BuyNow.Properties;

#endregion

namespace BelsaTra.License.BuyNow
{
    public class BuyNowInterface
    {
        private static TormeraView activeTormeraView = TormeraView.Undefined;
        private static TormeraView preferredTormeraView = TormeraView.Undefined;
        private static string partnerId = null;
        private static string affiliateId = null;
        private static WebProxy proxy = null;

        /// <summary>
        /// Stays null until ActiveTormeraView is first assigned; FinalizeBuyNowContent dereferences
        /// it whenever the server supplied no reason text.
        /// </summary>
        private static FeatureTexts featureTexts;

        /// <summary>
        /// Write-only from outside; GetBuyNowXML uses it as the base of every shop request, so an
        /// unset or relative value ends in a FormatException that GetBuyNowContent catches.
        /// </summary>
        public static string BuyNowBaseUrl { private get; set; }

        public static TormeraView ActiveTormeraView
        {
            get { return activeTormeraView; }
            set
            {
                activeTormeraView = value;
                // Rebuilt on every assignment, so the restriction texts always follow the current
                // view.
                featureTexts = new FeatureTexts(activeTormeraView);
            }
        }

        public static TormeraView PreferredTormeraView
        {
            get { return preferredTormeraView; }
            set { preferredTormeraView = value; }
        }

        public static string TormeraVersion { private get; set; }
        public static string UserId { private get; set; }
        public static string License { private get; set; }
        public static string LicensedProducts { private get; set; }
        public static uint Serial { private get; set; }
        public static string SystemInfo { private get; set; }
        public static string AppHash { private get; set; }
        public static int Flags { private get; set; }
        public static string Language { private get; set; }

        public static string PartnerId
        {
            // An empty string is stored as null, so GetBuyNowXML leaves the partnerid parameter
            // out entirely.
            set { partnerId = (value != "") ? value : null; }
        }

        public static string AffiliateId
        {
            set
            {
                // The placeholder, "0" and the empty string all mean no affiliate; for example "0"
                // becomes null and no affiliateid parameter is sent.
                affiliateId = (value != "DEFAULT_AFFILIATE_ID_PLACEHOLDER" && value != "0" && value != "") ? value : null;
            }
        }

        public static string Proxy
        {
            set
            {
                // If the address cannot be parsed, proxy falls back to null, which makes the
                // WebClient instances connect without a proxy.
                try
                {
                    proxy = new WebProxy(value);
                }
                catch
                {
                    proxy = null;
                }
            }
        }

        public static string BuyNowButtonCaption
        {
            get { return Resources.BuyNowButtonText; }
        }

        public static string BuyNowButtonTooltip
        {
            get { return Resources.BuyNowButtonTooltip; }
        }

        public static event CheckLicenseEventHandler CheckLicense;
        public static event RegisterLicenseEventHandler RegisterLicense;
        public static event ChangeViewEventHandler ChangeView;

        /// <summary>
        /// Invokes the event directly, so the host must have subscribed before a dialog raises
        /// CheckLicense; the same holds for the two methods below.
        /// </summary>
        private static LicenseError OnCheckLicense(string license)
        {
            return CheckLicense(license);
        }

        private static void OnRegisterLicense(string license)
        {
            RegisterLicense(license);
        }

        private static void OnChangeTormeraView(TormeraView view)
        {
            ChangeView(view);
        }

        public static void Init()
        {
            FeatureTexts.Init();
        }

        public static void ShowBuyNowDialog(BuyNowParams buyNowParams)
        {
            BuyNowContent content = GetBuyNowContent(buyNowParams);

            // If the server gives a redirect, a web page dialog is shown instead. It supports
            // license checks and registration, not view changes.
            if (content.WebPageRedirectUri == null)
            {
                var dlg = new BuyNowDlg(content);
                // The owner is set before ShowDialog so the modal dialog is tied to the host's
                // window.
                SetWindowParent(dlg, buyNowParams.HwndParent);
                dlg.CheckLicense += OnCheckLicense;
                dlg.RegisterLicense += OnRegisterLicense;
                dlg.ChangeTormeraView += OnChangeTormeraView;
                // The caption depends on the feature that triggered the shop; an unset feature
                // (-1) falls to the default branch.
                dlg.btnClose.Content =
                    GetBuyNowCloseButtonText((eTormeraFeatures) buyNowParams.RestrictedFeature);

                dlg.ShowDialog();
            }
            else
            {
                var dlg = new WebContentDlg(content);
                SetWindowParent(dlg, buyNowParams.HwndParent);
                dlg.CheckLicense += OnCheckLicense;
                dlg.RegisterLicense += OnRegisterLicense;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Fetches and parses the shop's content; on any failure the content keeps an error code
        /// and the local restriction text.
        /// </summary>
        internal static BuyNowContent GetBuyNowContent(BuyNowParams buyNowParams)
        {
            // A fresh content object per call, so an error code or text from an earlier attempt
            // cannot leak into this one.
            var content = new BuyNowContent();

            string xmlString;
            try
            {
                // Exceptions other than the three caught below propagate to the caller of
                // ShowBuyNowDialog.
                xmlString = GetBuyNowXML(buyNowParams);
                content.ParseXML(xmlString);
            }
            catch (XmlException)
            {
                content.ErrorCode = " (ERROR: invalid format)";
            }
            catch (WebException)
            {
                content.ErrorCode = " (ERROR: download failure)";
            }
            catch (FormatException)
            {
                // An unset or relative base URL (UriFormatException) or a malformed number in the
                // answer.
                content.ErrorCode = " (ERROR: invalid format)";
            }

            // Runs after success and failure alike, so the dialog still gets a local restriction
            // text when the download or parsing failed.
            FinalizeBuyNowContent(content, buyNowParams);
            return content;
        }

        public static void ShowExcludeExplanationDialog(BuyNowParams buyNowParams)
        {
            // No download here; the reason text comes from the local fallback in
            // FinalizeBuyNowContent.
            var content = new BuyNowContent();
            FinalizeBuyNowContent(content, buyNowParams);

            MessageBox.Show(content.BuyNowReasonText, Resources.MsgBoxCaption_ExcludedFeature,
                MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ShowLicenseEditDialog(BuyNowParams buyNowParams)
        {
            var dlg = new LicenseEditDlg();
            SetWindowParent(dlg, buyNowParams.HwndParent);
            dlg.CheckLicense += OnCheckLicense;
            dlg.ShowDialog();
            // DialogResult is nullable; only an explicit true registers the entered license, and
            // closing the window any other way does nothing.
            if ((dlg.DialogResult != null) && dlg.DialogResult.Value)
            {
                RegisterLicense(dlg.License);
            }
        }

        //----------------------------------------------------------------------------------
        // check feature activation 
        //----------------------------------------------------------------------------------

        public static bool ActivateFeature(BuyNowParams buyNowParams, uint serial)
        {
            var feature = (eTormeraFeatures) buyNowParams.RestrictedFeature;
            // Copied on every call, so a proxy set after startup also applies to activation
            // requests.
            FeatureActivation.Proxy = proxy;
            return FeatureActivation.ActivateFeature(feature, activeTormeraView, TormeraVersion, UserId, serial,
                buyNowParams.HwndParent);
        }

        private static string GetBuyNowXML(BuyNowParams buyNowParams)
        {
            // The request starts from the base URL, the active view, the version and the user id;
            // the SetParam calls below add to it.
            var request = new BuyNowRequest(BuyNowBaseUrl, activeTormeraView, TormeraVersion, UserId);

            if (partnerId != null)
            {
                request.SetParam("partnerid", partnerId);
            }

            if (affiliateId != null)
            {
                request.SetParam("affiliateid", affiliateId);
            }

            request.SetParam("lang", Language);
            request.SetParam("locale", CultureInfo.CurrentCulture.IetfLanguageTag);
            request.SetParam("system", SystemInfo);
            request.SetParam("session", AppHash);

            if (License != null)
            {
                request.SetParam("license", License);
            }

            // A serial of 0 is treated as absent and not sent.
            if (Serial > 0)
            {
                request.SetParam("serial", Serial);
            }

            if (LicensedProducts != null)
            {
                request.SetParam("licensedproducts", LicensedProducts);
            }

            // Always sent, including -1 when the caller set no feature.
            request.SetParam("restrictedFeature", buyNowParams.RestrictedFeature);

            // Only the first entry is sent; for example ProductId 12 with RegType 3 gives
            // minRegType "12,3". The license string is not sent.
            if (buyNowParams.MinLicensesForRestrictedFeature.Count > 0)
            {
                int productId = buyNowParams.MinLicensesForRestrictedFeature[0].ProductId;
                int regType = buyNowParams.MinLicensesForRestrictedFeature[0].RegType;

                request.SetParam("minRegType", string.Format("{0},{1}", productId, regType));
            }

            request.SetParam("flags", Flags);

            request.SetParam("buynowversion", Assembly.GetExecutingAssembly().GetName().Version.ToString());

            using (var webClient = new WebClient())
            {
                // The header repeats the locale parameter so the server can pick the language
                // either way.
                webClient.Headers.Add(HttpRequestHeader.AcceptLanguage, CultureInfo.CurrentCulture.IetfLanguageTag);
                webClient.Proxy = proxy;
                webClient.Encoding = Encoding.UTF8;
                // Network and HTTP failures surface as WebException, which GetBuyNowContent turns
                // into an error code.
                return webClient.DownloadString(request.Uri);
            }
        }

        private static void SetWindowParent(Window wnd, long hwndParent)
        {
            var wih = new WindowInteropHelper(wnd);
            // A handle of 0 yields IntPtr.Zero, which leaves the window without an owner.
            wih.Owner = new System.IntPtr(hwndParent);
        }

        private static void FinalizeBuyNowContent(BuyNowContent content, BuyNowParams buyNowParams)
        {
            // A reason text from the server wins; only a null value is replaced, so an empty
            // server text is kept.
            if (content.BuyNowReasonText == null)
            {
                string viewName = BuyNowConvert.ToString(ActiveTormeraView);
                var feature = (eTormeraFeatures) buyNowParams.RestrictedFeature;
                content.BuyNowReasonText = featureTexts.GetFeatureRestrictionText(feature,
                    buyNowParams.RegistrationLevelForRestrictedFeature, viewName);
            }
        }

        /// <summary>
        /// AppExit gives the exit caption, BuyButton the cancel caption, and any other value,
        /// including -1, the continue caption.
        /// </summary>
        private static string GetBuyNowCloseButtonText(eTormeraFeatures feature)
        {
            switch (feature)
            {
                case eTormeraFeatures.AppExit:
                    return Resources.BuyNowCloseButton_Exit;
                case eTormeraFeatures.BuyButton:
                    return Resources.BuyNowCloseButton_Cancel;
                default:
                    return Resources.BuyNowCloseButton_Continue;
            }
        }
    }
}
