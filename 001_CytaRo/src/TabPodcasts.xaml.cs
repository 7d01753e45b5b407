using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelsaTra.RSControls;
using BelsaTra.SkinParser;
using GlobalPlayer;
using ManagedInterfaces;
using Podcasts;
using PostProcessing;

namespace CytaRo
{
    /// <summary>
    /// The podcasts tab: the subscribed podcasts, the selected one's episodes with their status,
    /// a download button and the player over the downloaded episodes; its status strip shows how
    /// many episodes are being processed and the button that shows the queue.
    /// </summary>
    public partial class TabPodcasts : Grid, ITormeraTab
    {
        private const double STATUS_HEIGHT = 24;
        private readonly StackPanel statusView = new StackPanel();
        private readonly RSButton buttonShowPPQ = new RSButton();
        private readonly ISharedControls controls;
        private IPodcastsDataModel dataModel;

        public TabPodcasts(Grid mainTabs, Grid statusTabs, RoutedEventHandler showPPQ, ISharedControlsFactory gpFactory)
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
            mainTabs.Children.Add(this);

            TextBlock processing = new TextBlock();
            processing.VerticalAlignment = VerticalAlignment.Center;
            processing.SetBinding(TextBlock.TextProperty, new Binding("ProcessingCount") { StringFormat = "Episodes in progress: {0}" });
            buttonShowPPQ.Content = "Queue";
            buttonShowPPQ.Padding = new Thickness(8, 0, 8, 0);
            buttonShowPPQ.Click += showPPQ;
            statusView.Orientation = Orientation.Horizontal;
            statusView.Visibility = Visibility.Collapsed;
            statusView.Children.Add(processing);
            statusView.Children.Add(buttonShowPPQ);
            statusTabs.Children.Add(statusView);

            // The player plays the downloaded episodes of the list as it stands.
            controls = gpFactory.CreateSharedControls(listEpisodes.Items,
                item => StatusFlags.HasAllFlags(((Episode)item).Status, StatusFlags.Downloaded));
            gpControl.DataContext = controls;
            gpControl.setPlayList(controls.Playlist);
            controls.Playlist.PropertyChanged += playlist_PropertyChanged;
        }

        public void SetDataModel(IPodcastsDataModel model)
        {
            dataModel = model;
            DataContext = model;
            statusView.DataContext = model;
            // A download ending changes whether the selected episode can play.
            model.PropertyChanged += (sender, e) => listEpisodes_SelectionChanged(null, null);
        }

        private void listEpisodes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            controls.Playlist.SetCurrentSelectedItem(listEpisodes.SelectedIndex);
            gpControl.UpdateButtonsStates();
        }

        /// <summary>
        /// The episode the player moves to (Next, Previous) becomes the list's selection.
        /// </summary>
        private void playlist_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            gpControl.UpdateButtonsStates();
            if (e.PropertyName != "PlayingItem")
                return;
            int playing = controls.Playlist.GetCurrentPlayingItem();
            if (playing >= 0)
                listEpisodes.SelectedIndex = playing;
        }

        private void buttonDownload_Click(object sender, RoutedEventArgs e)
        {
            Episode episode = listEpisodes.SelectedItem as Episode;
            if (dataModel != null && episode != null)
                dataModel.DownloadEpisode(episode);
        }

        public void OnActivated(bool active)
        {
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
            statusView.Visibility = Visibility;
        }

        public void OnStopBeforeClosing()
        {
            if (controls.ActiveControl)
                controls.Stop();
        }

        public TabTypes TabType()
        {
            return TabTypes.TT_PODCASTS;
        }

        /// <summary>
        /// IPPQCountersStatus names no member to show here.
        /// </summary>
        public void SetPPQCounters(IPPQCountersStatus countersStatus)
        {
        }

        public void SetPPQButtonState(Visibility state)
        {
            buttonShowPPQ.Visibility = state;
        }

        public double StatusDialogHeight()
        {
            return STATUS_HEIGHT;
        }

        public void LoadSkin(CSkin skin)
        {
            gpControl.LoadSkin(skin, "GlobalPlayer", "GlobalPlayer", null);
        }
    }
}
