/*
 * Edits the auto-rip model's recording timers. The constructor binds the timer list through its
 * default collection view with a SortRecTimerByStartDate sort, fills the station choice and
 * proposes a one-hour slot. Add checks the inputs, makes the chosen station the model's current
 * one and asks the model to add a timer, turning a refusal code into text. Remove drops the
 * selected timer, and a converter shows a timer's numeric state as a name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AutoRip;

namespace CytaRo
{
    /// <summary>
    /// The recording jobs sorted by start date; adds a job for the selected station and removes one.
    /// </summary>
    public partial class DlgRecTimerList : Window
    {
        private IAutoRipDataModel autoRipData;

        public DlgRecTimerList(IAutoRipDataModel autoRipData)
        {
            InitializeComponent();
            this.autoRipData = autoRipData;
            // Sorting the shared default view orders the list as shown without copying the
            // collection; for an IList source that view is a ListCollectionView, which the cast
            // relies on.
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(autoRipData.RecordingTimers);
            view.CustomSort = new SortRecTimerByStartDate();
            listJobs.ItemsSource = view;

            // Proposes the next full hour: at 14:35 the start is today 15:00 and the end 16:00; at
            // 23:10 AddHours(24) gives midnight of the next day.
            DateTime start = DateTime.Today.AddHours(DateTime.Now.Hour + 1);
            comboStation.ItemsSource = autoRipData.Stations;
            comboStation.SelectedValue = autoRipData.CurrentSelectedServerID;
            textStart.Text = start.ToString("g", CultureInfo.CurrentCulture);
            textEnd.Text = start.AddHours(1).ToString("g", CultureInfo.CurrentCulture);
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            DateTime start, end;
            // Both times are parsed in the current culture, the same one the default texts were
            // written in; the end is parsed only once the station and start pass.
            if (comboStation.SelectedValue == null
                || !DateTime.TryParse(textStart.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out start)
                || !DateTime.TryParse(textEnd.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out end))
            {
                MessageBox.Show(this, "Choose a station and enter the start and end as date and time.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // AddRecordingTimer takes only the times, so the station must be made current on the
            // model first.
            autoRipData.CurrentSelectedServerID = (int)comboStation.SelectedValue;
            int code = autoRipData.AddRecordingTimer(start, end);
            // Zero means the model accepted the timer; any other code is shown through
            // RefusalText.
            if (code != 0)
                MessageBox.Show(this, RefusalText(code), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            IRecordingTimer timer = listJobs.SelectedItem as IRecordingTimer;
            if (timer != null)
                autoRipData.RemoveRecordingTimer(timer);
        }

        private static string RefusalText(int code)
        {
            switch (code)
            {
                case 1: return "The start time has already passed.";
                case 2: return "The end time must be after the start time.";
                case 3: return "The station is unknown.";
                case 4: return "The time range is not allowed.";
                default: return "The job was refused (code " + code + ").";
            }
        }
    }

    /// <summary>
    /// A job's state word as text.
    /// </summary>
    public class RecTimerStatusConverter : IValueConverter
    {
        private static readonly string[] names = { "Idle", "Starting", "Recording", "Finished" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int status = (int)value;
            // States 0 to 3 map to names; any other, such as 7, is shown as its number "7".
            return (status >= 0 && status < names.Length) ? names[status] : status.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not supported!");
        }
    }
}
