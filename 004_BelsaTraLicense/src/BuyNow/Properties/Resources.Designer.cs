namespace BuyNow.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BuyNow.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string BrowserHelper_ErrorOpenBrowserFailed
        {
            get { return ResourceManager.GetString("BrowserHelper_ErrorOpenBrowserFailed", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap btn_buyNow_UP
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_buyNow_UP", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap btn_info_UP
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_info_UP", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap btn_tryNow_UP
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_tryNow_UP", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static string BuyNow_DefaultReasonCaption
        {
            get { return ResourceManager.GetString("BuyNow_DefaultReasonCaption", resourceCulture); }
        }

        public static string BuyNow_DefaultReasonText
        {
            get { return ResourceManager.GetString("BuyNow_DefaultReasonText", resourceCulture); }
        }

        public static string BuyNow_DefaultSubProductPopupText
        {
            get { return ResourceManager.GetString("BuyNow_DefaultSubProductPopupText", resourceCulture); }
        }

        public static string BuyNowButtonText
        {
            get { return ResourceManager.GetString("BuyNowButtonText", resourceCulture); }
        }

        public static string BuyNowButtonTooltip
        {
            get { return ResourceManager.GetString("BuyNowButtonTooltip", resourceCulture); }
        }

        public static string BuyNowCloseButton_Cancel
        {
            get { return ResourceManager.GetString("BuyNowCloseButton_Cancel", resourceCulture); }
        }

        public static string BuyNowCloseButton_Continue
        {
            get { return ResourceManager.GetString("BuyNowCloseButton_Continue", resourceCulture); }
        }

        public static string BuyNowCloseButton_Exit
        {
            get { return ResourceManager.GetString("BuyNowCloseButton_Exit", resourceCulture); }
        }

        public static string ChangeViewConfirmation_stopTesting_btn_confirm
        {
            get { return ResourceManager.GetString("ChangeViewConfirmation_stopTesting_btn_confirm", resourceCulture); }
        }

        public static string ChangeViewConfirmation_stopTesting_lbl
        {
            get { return ResourceManager.GetString("ChangeViewConfirmation_stopTesting_lbl", resourceCulture); }
        }

        public static string ChangeViewConfirmation_testDrive_btn_confirm
        {
            get { return ResourceManager.GetString("ChangeViewConfirmation_testDrive_btn_confirm", resourceCulture); }
        }

        public static string ChangeViewConfirmation_testDrive_lbl
        {
            get { return ResourceManager.GetString("ChangeViewConfirmation_testDrive_lbl", resourceCulture); }
        }

        public static string CodecActivation
        {
            get { return ResourceManager.GetString("CodecActivation", resourceCulture); }
        }

        public static string FeatNameH264
        {
            get { return ResourceManager.GetString("FeatNameH264", resourceCulture); }
        }

        public static string FeatNameMPEG4Audio
        {
            get { return ResourceManager.GetString("FeatNameMPEG4Audio", resourceCulture); }
        }

        public static string FeatNameMPEG4Video
        {
            get { return ResourceManager.GetString("FeatNameMPEG4Video", resourceCulture); }
        }

        public static string FeatNameRadioRipping
        {
            get { return ResourceManager.GetString("FeatNameRadioRipping", resourceCulture); }
        }

        public static string FeatureActivationDlg_CloseButton
        {
            get { return ResourceManager.GetString("FeatureActivationDlg_CloseButton", resourceCulture); }
        }

        public static string LicenseErrorBoxActivationKey
        {
            get { return ResourceManager.GetString("LicenseErrorBoxActivationKey", resourceCulture); }
        }

        public static string LicenseErrorInvalidKey
        {
            get { return ResourceManager.GetString("LicenseErrorInvalidKey", resourceCulture); }
        }

        public static string LicenseErrorKeyTooOld
        {
            get { return ResourceManager.GetString("LicenseErrorKeyTooOld", resourceCulture); }
        }

        public static string LicenseOk
        {
            get { return ResourceManager.GetString("LicenseOk", resourceCulture); }
        }

        public static string MsgBoxCaption_ExcludedFeature
        {
            get { return ResourceManager.GetString("MsgBoxCaption_ExcludedFeature", resourceCulture); }
        }

        public static string MsgBoxCaption_LicenseInformation
        {
            get { return ResourceManager.GetString("MsgBoxCaption_LicenseInformation", resourceCulture); }
        }

        public static string MusicDnsActivation
        {
            get { return ResourceManager.GetString("MusicDnsActivation", resourceCulture); }
        }

        public static string RestrInfo60s
        {
            get { return ResourceManager.GetString("RestrInfo60s", resourceCulture); }
        }

        public static string RestrInfoAOExpired
        {
            get { return ResourceManager.GetString("RestrInfoAOExpired", resourceCulture); }
        }

        public static string RestrInfoBuy
        {
            get { return ResourceManager.GetString("RestrInfoBuy", resourceCulture); }
        }

        public static string RestrInfoCodec
        {
            get { return ResourceManager.GetString("RestrInfoCodec", resourceCulture); }
        }

        public static string RestrInfoDefault
        {
            get { return ResourceManager.GetString("RestrInfoDefault", resourceCulture); }
        }

        public static string RestrInfoDownloadAudio
        {
            get { return ResourceManager.GetString("RestrInfoDownloadAudio", resourceCulture); }
        }

        public static string RestrInfoExit
        {
            get { return ResourceManager.GetString("RestrInfoExit", resourceCulture); }
        }

        public static string RestrInfoFileType
        {
            get { return ResourceManager.GetString("RestrInfoFileType", resourceCulture); }
        }

        public static string RestrInfoMRExpired
        {
            get { return ResourceManager.GetString("RestrInfoMRExpired", resourceCulture); }
        }

        public static string RestrInfoOnly7
        {
            get { return ResourceManager.GetString("RestrInfoOnly7", resourceCulture); }
        }

        public static string RestrInfoPremiumExpired
        {
            get { return ResourceManager.GetString("RestrInfoPremiumExpired", resourceCulture); }
        }

        public static string RestrInfoRTExpired
        {
            get { return ResourceManager.GetString("RestrInfoRTExpired", resourceCulture); }
        }

        public static string RestrInfoSpecialOffer
        {
            get { return ResourceManager.GetString("RestrInfoSpecialOffer", resourceCulture); }
        }

        public static string RestrInfoTBExpired
        {
            get { return ResourceManager.GetString("RestrInfoTBExpired", resourceCulture); }
        }

        public static string RestrInfoWebVideo
        {
            get { return ResourceManager.GetString("RestrInfoWebVideo", resourceCulture); }
        }

        public static string RestrInfoWelcome
        {
            get { return ResourceManager.GetString("RestrInfoWelcome", resourceCulture); }
        }
    }
}
