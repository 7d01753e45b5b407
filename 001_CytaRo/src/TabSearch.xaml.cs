/*
 * Joins the search data model to the search tab's two views and to the shared player. SetDataModel
 * binds the model, sorts its albums, wires the filter and search events, and pushes the filter
 * controls into the model's filter once. A search that returns true switches to the results view.
 * When the search ends, the first album is selected, and that selection gives the results list the
 * album's filtered default view. The player works over the results list's items, so selection and
 * the playing mark are kept in step by list index in both directions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelsaTra.RSControls;
using BelsaTra.SkinParser;
using GlobalPlayer;
using ManagedInterfaces;
using PostProcessing;
using SearchMusic;

namespace CytaRo
{
    /// <summary>
    /// The search tab: the simple view (search text and buttons) and the results view, which lists
    /// the albums found, newest first, and the selected album's tracks, each followed by its
    /// results, as the filter lets them through; the player plays the selected result.
    /// </summary>
    public partial class TabSearch : Grid, ITormeraTab
    {
        private const double STATUS_HEIGHT = 24;
        private const string SKIN_NAME = "SearchMusic";
        public TabSearchSimpleView simpleView;
        private readonly StackPanel statusView = new StackPanel();
        private readonly RSButton buttonShowPPQ = new RSButton();
        private readonly ISharedControls controls;
        private ISearchMusicDataModel dataModel;

        public TabSearch(Grid mainTabs, Grid statusTabs, RoutedEventHandler showPPQ, ISharedControlsFactory gpFactory)
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
            mainTabs.Children.Add(this);

            // The simple view gets its skin element names at creation; its buttons are wired here
            // because it is built in code, not in XAML.
            simpleView = new TabSearchSimpleView(SKIN_NAME, SKIN_NAME);
            simpleViewHost.Content = simpleView;
            simpleView.buttonSearch.Click += buttonSearch_Click;
            // The switch button toggles: it shows the results view when that view is hidden, and
            // hides it otherwise.
            simpleView.buttonSwitchView.Click += (sender, e) => ShowResults(resultsView.Visibility != Visibility.Visible);
            simpleView.buttonArtists.Click += (sender, e) => OpenArtistBrowser();

            TextBlock searching = new TextBlock();
            searching.Text = "Searching...";
            searching.VerticalAlignment = VerticalAlignment.Center;
            // The text is shown only while the bound IsSearching is true; otherwise it is
            // collapsed.
            searching.SetBinding(TextBlock.VisibilityProperty, new Binding("IsSearching") { Converter = new BooleanToVisibilityConverter() });
            buttonShowPPQ.Content = "Queue";
            buttonShowPPQ.Padding = new Thickness(8, 0, 8, 0);
            buttonShowPPQ.Click += showPPQ;
            statusView.Orientation = Orientation.Horizontal;
            statusView.Visibility = Visibility.Collapsed;
            statusView.Children.Add(searching);
            statusView.Children.Add(buttonShowPPQ);
            statusTabs.Children.Add(statusView);

            // The player plays the results of the list as it stands; it marks the one playing.
            controls = gpFactory.CreateSharedControls(listResults.Items, item => item is ISearchResult);
            controls.Playlist.PropertyChanged += playlist_PropertyChanged;
            gpControl.DataContext = controls;
            gpControl.setPlayList(controls.Playlist);
        }

        public void SetDataModel(ISearchMusicDataModel model)
        {
            dataModel = model;
            DataContext = model;
            statusView.DataContext = model;
            simpleView.SetDataModel(model);
            ((ListCollectionView)CollectionViewSource.GetDefaultView(model.Albums)).CustomSort = new SortAlbumsByYear();
            // Any change on the filter object re-runs the filter over the results view that is
            // shown.
            model.Filter.PropertyChanged += (sender, e) => RefreshResults();
            model.PropertyChanged += model_PropertyChanged;
            // The filter controls may have been set before any model existed. This call copies
            // their current state into the new model's filter.
            filter_Changed(null, null);
        }

        public void searchForArtist(string artist)
        {
            // The results view opens only when the model reports that the search started.
            if (dataModel != null && dataModel.SearchForArtist(artist))
                ShowResults(true);
        }

        public void searchForTracks(string track)
        {
            if (dataModel != null && dataModel.Search(track))
                ShowResults(true);
        }

        /// <summary>
        /// Opens the artist browser of the main window; done where the main window is known.
        /// </summary>
        partial void OpenArtistBrowser();

        private void buttonSearch_Click(object sender, RoutedEventArgs e)
        {
            if (dataModel != null && dataModel.Search(simpleView.searchProposalControl.Text))
                ShowResults(true);
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            ShowResults(false);
        }

        private void ShowResults(bool show)
        {
            // The results view and the simple view are never visible together.
            resultsView.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            simpleViewHost.Visibility = show ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// When a search ends, its first album is shown.
        /// </summary>
        private void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The selection is made only when IsSearching turns false and at least one album
            // exists. Setting it raises listAlbums_SelectionChanged, which fills the results list.
            if (e.PropertyName == "IsSearching" && !dataModel.IsSearching && listAlbums.Items.Count > 0)
                listAlbums.SelectedIndex = 0;
        }

        private void listAlbums_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IAlbum album = listAlbums.SelectedItem as IAlbum;
            if (album == null)
            {
                // With no album selected, the results list is emptied rather than left showing the
                // previous album.
                listResults.ItemsSource = null;
                return;
            }
            ICollectionView view = CollectionViewSource.GetDefaultView(album.SearchResults);
            // The filter is set on the default view of the album's results, so it reads the
            // model's current Filter settings. Later filter changes take effect through
            // RefreshResults.
            view.Filter = new Predicate<object>(dataModel.Filter.FilterItem);
            listResults.ItemsSource = view;
        }

        private void listResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is the list's own, which counts track rows too; that is the same Items
            // collection the playlist was built over.
            controls.Playlist.SetCurrentSelectedItem(listResults.SelectedIndex);
            gpControl.UpdateButtonsStates();
        }

        private void playlist_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            gpControl.UpdateButtonsStates();
            // Every playlist property change updates the player buttons, but only PlayingItem
            // moves the playing mark.
            if (e.PropertyName != "PlayingItem")
                return;
            int playing = controls.Playlist.GetCurrentPlayingItem();
            // Each result's IsPlaying is set by comparing its list index with the playing index. A
            // playing index of -1 clears every mark, and track rows are skipped by the as-cast.
            for (int i = 0; i < listResults.Items.Count; i++)
            {
                ISearchResult result = listResults.Items[i] as ISearchResult;
                if (result != null)
                    result.IsPlaying = i == playing;
            }
        }

        /// <summary>
        /// Copies the filter controls into the model's filter and filters the list anew.
        /// </summary>
        private void filter_Changed(object sender, RoutedEventArgs e)
        {
            if (dataModel == null)
                return;
            SearchResultFilter filter = dataModel.Filter;
            filter.Text = textFilter.Text;
            filter.MatchOnlyTitle = checkMatchOnlyTitle.IsChecked == true;
            filter.ExactText = textExactWords.Text;
            filter.ExactMatch = checkExactMatch.IsChecked == true;
            // The media filter is the combo's selected position, not its text.
            filter.Media = (ushort)comboMedia.SelectedIndex;
            // Each minimum-bitrate item must carry its number as string content. An item "128"
            // gives MinBitrate 128.
            filter.MinBitrate = ushort.Parse((string)((ComboBoxItem)comboMinBitrate.SelectedItem).Content);
            filter.ShowTracksFromMusicCollection = checkCollection.IsChecked == true;
            filter.ShowNotAvailableTracks = checkNotAvailable.IsChecked == true;
            filter.ShowTracksWithoutSearchResults = checkWithoutResults.IsChecked == true;
            RefreshResults();
        }

        private void RefreshResults()
        {
            ICollectionView view = listResults.ItemsSource as ICollectionView;
            if (view != null)
                view.Refresh();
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
            // Album retrieval is cancelled only when a model was set.
            if (dataModel != null)
                foreach (IAlbum album in dataModel.Albums)
                    album.CancelTracksRetrieving();
        }

        public TabTypes TabType()
        {
            return TabTypes.TT_SEARCH;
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
            // The simple view takes the skin first, then the player takes its GlobalPlayer
            // section.
            simpleView.LoadSkin(skin);
            gpControl.LoadSkin(skin, "GlobalPlayer", "GlobalPlayer", null);
        }
    }

    /// <summary>
    /// Shows a track of the results list with TrackTemplate and a result with ResultTemplate.
    /// </summary>
    public class SearchResultTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TrackTemplate { get; set; }
        public DataTemplate ResultTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any item that is not an ITrack, including null, gets ResultTemplate.
            return item is ITrack ? TrackTemplate : ResultTemplate;
        }
    }
}
