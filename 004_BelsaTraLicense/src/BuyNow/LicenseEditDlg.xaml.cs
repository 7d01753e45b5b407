/*
 * A dialog for typing a license key. The Register button passes the text to the CheckLicense
 * subscribers, reports the outcome in a message box, and closes the dialog with DialogResult true
 * only for a valid key. The caller can then read License to get the accepted text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelsaTra.License.BuyNow
{
    public partial class LicenseEditDlg : Window
    {
        /// <summary>
        /// This field is invoked directly, so a handler must be attached to CheckLicense before the
        /// Register button is used.
        /// </summary>
        CheckLicenseEventHandler m_OnCheckLicense;

        public event CheckLicenseEventHandler CheckLicense
        {
            // Synchronized accessors lock on the dialog instance while the delegate is combined or
            // removed.
            [MethodImplAttribute(MethodImplOptions.Synchronized)] add { m_OnCheckLicense += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)] remove { m_OnCheckLicense -= value; }
        }

        public String License
        {
            get { return tbLicense.Text; }
        }

        public LicenseEditDlg()
        {
            InitializeComponent();
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            // With several subscribers, the result is the one returned by the last handler
            // invoked.
            LicenseError result = m_OnCheckLicense(License);
            ShowRegisterLicenseResult(result);
            // Any other result leaves the dialog open so the user can correct the key and try
            // again.
            if (result == LicenseError.ValidLicense)
            {
                DialogResult = true;
                Close();
            }
        }

        void ShowRegisterLicenseResult(LicenseError licenseError)
        {
            // Used for LicenseError values that have no case below.
            string message = "unknown license error";
            switch (licenseError)
            {
                // For a key that is too old, the user gets a Yes/No question that offers a web
                // page, and the method returns early so the second message box is skipped.
                case LicenseError.LicenseIsTooOld:
                    {
                        MessageBoxResult result =MessageBox.Show(global::BuyNow.Properties.Resources.LicenseErrorKeyTooOld, "License", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {
                            BrowserHelper.OpenUrl("http://tormera.example/legacyversions");
                        }
                    }
                    return;
                case LicenseError.InvalidLicense:
                    message = global::BuyNow.Properties.Resources.LicenseErrorInvalidKey;
                    break;
                case LicenseError.ValidLicense:
                    message = global::BuyNow.Properties.Resources.LicenseOk;
                    break;
                case LicenseError.BoxActivationKey:
                    message = global::BuyNow.Properties.Resources.LicenseErrorBoxActivationKey;
                    break;
            }

            MessageBox.Show(message, global::BuyNow.Properties.Resources.MsgBoxCaption_LicenseInformation, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

    }
}
