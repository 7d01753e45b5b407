/*
 * Records the chosen close-button action and the state of the "don't ask again" box in public
 * fields, then closes itself. The main window owns it. A caller reads selectedAction after it
 * closes, and ECBA_NOT_SET there means no button was pressed.
 */
using System.Windows;
using ManagedInterfaces;

namespace CytaRo.UserConfirmationDialogs
{
    /// <summary>
    /// Asks whether the close button exits or minimizes; closing the dialog otherwise does nothing.
    /// </summary>
    public partial class AppExitOrMinimizeDlg : Window
    {
        public ECloseButtonAction selectedAction = ECloseButtonAction.ECBA_NOT_SET;
        public bool dontAskAgain = false;

        public AppExitOrMinimizeDlg(string title)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Title = title;
        }

        private void Choose(ECloseButtonAction action)
        {
            selectedAction = action;
            // IsChecked is nullable, so an indeterminate box counts as false.
            dontAskAgain = checkDontAskAgain.IsChecked == true;
            Close();
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e) { Choose(ECloseButtonAction.ECBA_EXIT); }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e) { Choose(ECloseButtonAction.ECBA_MINIMIZE); }
    }
}
