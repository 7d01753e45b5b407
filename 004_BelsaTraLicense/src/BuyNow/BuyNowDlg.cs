/*
 * A window that presents BuyNowContent through data binding and relays the user's choices to
 * subscribers through three events. Trying a product or resetting the view goes through
 * ChangeView. ChangeView asks for confirmation in a modal dialog, and only on a confirmed result
 * raises ChangeTormeraView and closes. Entering a license opens an editor wired to the
 * CheckLicense subscribers, and on success closes this window and raises RegisterLicense with the
 * license.
 */
namespace BelsaTra.License.BuyNow
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class BuyNowDlg : Window
    {
        /// <summary>
        /// Backing delegates for the three events, invoked directly by the handlers below.
        /// </summary>
        private CheckLicenseEventHandler checkLicenseHandler;
        private RegisterLicenseEventHandler registerLicenseHandler;
        private ChangeViewEventHandler changeViewHandler;
        public event ChangeViewEventHandler ChangeTormeraView
        {
            // The synchronized accessors lock on the instance while combining or removing, so
            // concurrent subscriptions don't overwrite each other.
            [MethodImpl(MethodImplOptions.Synchronized)] add
            {
                this.changeViewHandler = (ChangeViewEventHandler) Delegate.Combine(this.changeViewHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove
            {
                this.changeViewHandler = (ChangeViewEventHandler) Delegate.Remove(this.changeViewHandler, value);
            }
        }

        public event CheckLicenseEventHandler CheckLicense
        {
            [MethodImpl(MethodImplOptions.Synchronized)] add
            {
                this.checkLicenseHandler = (CheckLicenseEventHandler) Delegate.Combine(this.checkLicenseHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove
            {
                this.checkLicenseHandler = (CheckLicenseEventHandler) Delegate.Remove(this.checkLicenseHandler, value);
            }
        }

        public event RegisterLicenseEventHandler RegisterLicense
        {
            [MethodImpl(MethodImplOptions.Synchronized)] add
            {
                this.registerLicenseHandler = (RegisterLicenseEventHandler) Delegate.Combine(this.registerLicenseHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove
            {
                this.registerLicenseHandler = (RegisterLicenseEventHandler) Delegate.Remove(this.registerLicenseHandler, value);
            }
        }

        internal BuyNowDlg(BuyNowContent content)
        {
            this.InitializeComponent();
            this.productPanel.TryButtonClicked += new RoutedEventHandler(this.productPanel_TryButtonClicked);
            base.DataContext = content;
            // The reset button is visible only while the active view differs from the preferred
            // one.
            this.btnResetView.Visibility = (BuyNowInterface.PreferredTormeraView == BuyNowInterface.ActiveTormeraView) ? Visibility.Hidden : Visibility.Visible;
        }

        private void ChangeView(TormeraView view, ChangeViewConfirmationDlg.ChangeViewReason reason)
        {
            bool? nullable;
            ChangeViewConfirmationDlg dlg = new ChangeViewConfirmationDlg(reason, BuyNowInterface.ActiveTormeraView, view);
            dlg.Owner = this;
            dlg.ShowDialog();
            nullable = dlg.DialogResult;
            // DialogResult is null when the confirmation closes without a result. That counts as a
            // refusal, just like false.
            if (nullable.HasValue && nullable.GetValueOrDefault())
            {
                this.changeViewHandler(view);
                this.Close();
            }
        }

        private void btnEnterLicense_Click(object sender, RoutedEventArgs e)
        {
            bool? nullable;
            LicenseEditDlg licenseEditDlg = new LicenseEditDlg();
            licenseEditDlg.Owner = this;
            // The editor's CheckLicense gets this dialog's own subscribers, so its license checks
            // reach them.
            licenseEditDlg.CheckLicense += this.checkLicenseHandler;
            licenseEditDlg.ShowDialog();
            nullable = licenseEditDlg.DialogResult;
            if (nullable.HasValue && nullable.GetValueOrDefault())
            {
                // This dialog closes before RegisterLicense is raised with the license taken from
                // the editor.
                this.Close();
                this.registerLicenseHandler(licenseEditDlg.License);
            }
        }

        private void btnResetView_Click(object sender, RoutedEventArgs e)
        {
            this.ChangeView(BuyNowInterface.PreferredTormeraView, ChangeViewConfirmationDlg.ChangeViewReason.Reset);
        }

        private void productPanel_TryButtonClicked(object sender, RoutedEventArgs e)
        {
            // The panel raises TryButtonClicked with the clicked BuyNowProduct as the original
            // source. Its product id is mapped to the view to switch to.
            BuyNowProduct originalSource = e.OriginalSource as BuyNowProduct;
            TormeraView view = BuyNowConvert.ToTormeraView(originalSource.ProductId);
            this.ChangeView(view, ChangeViewConfirmationDlg.ChangeViewReason.Try);
        }
    }
}
