/*
 * Asks the user to confirm a switch between two views, either to start a test drive (Try) or to
 * stop one (Reset). Loaded chooses the localized label and button text by reason and fills in both
 * view names, and the confirm button sets DialogResult to true before closing.
 */
#region Using

using System.Windows;
using BuyNow;
using BuyNow.Properties;

#endregion

namespace BelsaTra.License.BuyNow
{
    public partial class ChangeViewConfirmationDlg
    {
        private readonly TormeraView newView;
        private readonly TormeraView oldView;
        private readonly ChangeViewReason reason;

        public ChangeViewConfirmationDlg(ChangeViewReason reason, TormeraView oldView, TormeraView newView)
        {
            InitializeComponent();
            this.oldView = oldView;
            this.newView = newView;
            this.reason = reason;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both texts stay empty for a reason outside the two cases, which leaves the label and
            // button blank.
            string localizedText = "";
            string localizedButton = "";
            switch (reason)
            {
                case ChangeViewReason.Try:
                    localizedText = global::BuyNow.Properties.Resources.ChangeViewConfirmation_testDrive_lbl;
                    localizedButton = global::BuyNow.Properties.Resources.ChangeViewConfirmation_testDrive_btn_confirm;
                    break;
                case ChangeViewReason.Reset:
                    localizedText = global::BuyNow.Properties.Resources.ChangeViewConfirmation_stopTesting_lbl;
                    localizedButton = global::BuyNow.Properties.Resources.ChangeViewConfirmation_stopTesting_btn_confirm;
                    break;
            }
            // The localized text receives the old view name as {0} and the new view name as {1}.
            tbChangeViewInfo.Text = string.Format(localizedText, BuyNowConvert.ToString(oldView),
                BuyNowConvert.ToString(newView));
            ChangeViewConfirmation_btn_confirm.Content = localizedButton;
        }

        private void ChangeView_Click(object sender, RoutedEventArgs e)
        {
            // Only this path sets true; the caller treats anything else as a decline.
            DialogResult = true;
            Close();
        }

        public enum ChangeViewReason
        {
            Try,
            Reset
        }
    }
}
