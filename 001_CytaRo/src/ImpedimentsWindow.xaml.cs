namespace CytaRo
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using PluginsManager;

    /// <summary>
    /// Lists the plug-in prompts (captcha, login) of the queue in DataContext; each is solved or cancelled.
    /// </summary>
    public partial class ImpedimentsWindow : Window
    {
        public ImpedimentsWindow(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }

        /// <summary>
        /// Shows the window while prompts wait and hides it when none do.
        /// </summary>
        public void Init()
        {
            IImpedimentQueueDataModel queue = DataContext as IImpedimentQueueDataModel;
            if (queue != null && queue.impediments.Count > 0)
            {
                if (!IsVisible)
                    Show();
            }
            else if (IsVisible)
            {
                Hide();
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as IManagedImpediment).Processed(true);
            Init();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement).DataContext as IManagedImpediment).Processed(false);
            Init();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing only hides, so the timer can show the same window again while prompts wait.
            e.Cancel = true;
            Hide();
        }
    }

    /// <summary>
    /// Picks the row for a prompt by its interface (DataTemplate.DataType does not match interfaces).
    /// </summary>
    public class ImpedimentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CaptchaTemplate { get; set; }
        public DataTemplate LoginTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item is ILoginImpediment ? LoginTemplate : CaptchaTemplate;
        }
    }
}
