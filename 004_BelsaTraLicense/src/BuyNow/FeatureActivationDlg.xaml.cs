/*
 * A window that counts down on its close button and then closes itself. On load it writes the
 * starting count of 5 and starts a one-second DispatcherTimer. Each tick decrements the counter
 * and rewrites the button text from a resource format string. When the counter reaches zero, the
 * tick stops the timer and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BelsaTra.License.BuyNow
{
    /// <summary>
    /// Interaction logic for FeatureActivationDlg.xaml
    /// </summary>
    public partial class FeatureActivationDlg : Window
    {
        private int autoCloseCounter = 5;

        #region Constructors

        public FeatureActivationDlg()
        {
            InitializeComponent();
        }

        #endregion


        #region Methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateCloseButton();

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start(); 
        } 

        private void timer_Tick(object sender, EventArgs e)
        {
            this.autoCloseCounter--;
            UpdateCloseButton();

            // The counter starts at 5, so the fifth tick brings it to 0 and closes the window.
            if (this.autoCloseCounter == 0)
            {
                DispatcherTimer timer = sender as DispatcherTimer;
                timer.Stop();
                this.Close();
            }
        }

        private void UpdateCloseButton()
        {
            btnClose.Content = string.Format(global::BuyNow.Properties.Resources.FeatureActivationDlg_CloseButton, this.autoCloseCounter);
        }

        #endregion
    }
}
