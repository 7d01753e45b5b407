using BelsaTra.License.BuyNow;

namespace BelsaTra.License
{
    public partial class BuyNowWrapper
    {
        /// <summary>
        /// The kernel sets BuyNowInterface's settings (BuyNowBaseUrl, TormeraVersion, UserId,
        /// License, ..., Proxy) first. Init must run before the views are set, because the
        /// ActiveTormeraView setter builds the restriction texts from the tables Init fills. The
        /// three events get their subscriber here, before any dialog can raise them.
        /// </summary>
        public unsafe BuyNowWrapper(IBuyNowCallbacks* pCallbacks, TormeraView activeView, TormeraView preferredView)
        {
            m_pCallbacks = pCallbacks;
            BuyNowInterface.Init();
            BuyNowInterface.ActiveTormeraView = activeView;
            BuyNowInterface.PreferredTormeraView = preferredView;
            BuyNowInterface.CheckLicense += new CheckLicenseEventHandler(BuyNowInterface_CheckLicense);
            BuyNowInterface.RegisterLicense += new RegisterLicenseEventHandler(BuyNowInterface_RegisterLicense);
            BuyNowInterface.ChangeView += new ChangeViewEventHandler(BuyNowInterface_ChangeView);
        }

        private unsafe LicenseError BuyNowInterface_CheckLicense(string license)
        {
            return m_pCallbacks->CheckLicense(license);
        }

        private unsafe void BuyNowInterface_RegisterLicense(string license)
        {
            m_pCallbacks->RegisterLicense(license);
        }

        private unsafe void BuyNowInterface_ChangeView(TormeraView newView)
        {
            m_pCallbacks->ChangeView(newView);
        }
    }
}
