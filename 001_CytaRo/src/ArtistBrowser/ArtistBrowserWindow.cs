/*
 * Lets the user look up artists, albums and tracks through the data model held in DataContext, and
 * turns what they select into wish or search requests. Text typed into the proposal control asks
 * the model for proposals. Finishing a proposal leads to an album lookup, a title filter, a
 * full-text filter or a reset. Selection and focus handlers of the album, title, track and
 * artist-view lists all write the same fields: the wish candidates, the single search candidate
 * and the names of the lists they came from. The Wish and Search buttons read those fields later,
 * so whichever handler ran last decides what a click acts on. Context menus offer the same actions
 * for the list they were opened on, sorting goes through one generic helper on the list's default
 * collection view, and closing only hides the window so PopUp can show the same instance again.
 */
namespace CytaRo.ArtistBrowser {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Collections;
    using System.Windows.Media.Animation;
    using BelsaTra.ArtistBrowser;
    using BelsaTra.RSControls;
    using BelsaTra.Wishlist;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Reflection;
    using ManagedInterfaces;

    public partial class ArtistBrowserWindow : Window {

        /// <summary>
        /// Single item that the Search button passes to TriggerSearch; the handlers below set it
        /// from the first selected item of the list last touched, or null when nothing fitting is
        /// selected.
        /// </summary>
        private object searchCandidate;
        /// <summary>
        /// Name of the list the search candidate came from; buttonSearch_Click counts a usage
        /// statistic only when it equals "listSimilarArtists" and then clears it, so each recorded
        /// selection is counted once.
        /// </summary>
        private string searchCandidateListName;
        /// <summary>
        /// Name of the list the wish candidates came from, used like searchCandidateListName but
        /// for the "SimilarArtistsWishes" statistic; it is empty whenever the candidates came from
        /// albums, titles or tracks.
        /// </summary>
        private string wishCandidateListName;
        /// <summary>
        /// Items the Wish button passes to TriggerWishes when it is not wishing the proposal text;
        /// every handler replaces it with a new ArrayList instead of adding to it.
        /// </summary>
        private ArrayList wishCandidateList;
        /// <summary>
        /// Proposal picked in the proposal control; buttonWish_Click uses it to choose between an
        /// artist wish and a single-track wish. It is cleared when new proposals are requested and
        /// after it has been wished.
        /// </summary>
        private SearchProposalItemInterface proposedWishCandidate;
        /// <summary>
        /// Set when focus leaves the proposal control straight for the Wish button, because by the
        /// time the click runs the text box no longer holds focus and the focus test in
        /// buttonWish_Click alone would not see it; reset after that wish.
        /// </summary>
        private bool proposalWish;

        /// <summary>
        /// Shows, restores and activates the window, then puts the caret into the proposal text box
        /// so the user can type at once.
        /// </summary>
        public void PopUp() {
            Show();
            WindowState = WindowState.Normal;
            Focus();
            Activate();
            // Switching Topmost on and then off raises the window above others without leaving it
            // pinned on top.
            Topmost = true;
            Topmost = false;
            artistSearchProposal.Focus();
            // The inner text box is found by the name "infoText" inside the proposal control; if
            // it is not found, only the control itself keeps focus.
            InfoTextBox tb = artistSearchProposal.FindName("infoText") as InfoTextBox;
            if (tb != null) {
                tb.TextBoxControl.Focus();
            }
        }

        /// <summary>
        /// Makes Enter trigger Wish on the recorded-artists tab and Search on the discovery tab;
        /// any other tab value leaves both IsDefault flags as they were. Each branch clears the old
        /// default before setting the new one, so at most one of the two is default.
        /// </summary>
        public void SetDefaultActionBasedOnTab(TabTypes tab) {
            if (tab == TabTypes.RecordedArtists) {
                buttonSearch.IsDefault = false;
                buttonWish.IsDefault = true;
                return;
            }
            if (tab == TabTypes.Discovery) {
                buttonWish.IsDefault = false;
                buttonSearch.IsDefault = true;
            }
        }

        /// <summary>
        /// Artist part of the window title; RetrieveAlbums builds it, and
        /// TabControl_SelectionChanged appends it only while the albums tab is selected. It stays
        /// empty until an artist has been retrieved.
        /// </summary>
        private string m_strSelectedArtistTitle = string.Empty;
        /// <summary>
        /// Wires the window to the data model: the window binds to the whole model and the artist
        /// view binds to its sub-model. The constructor also initialises the likelihood icon
        /// converter from the model's maximum artist appearance and hooks collection and
        /// ItemsSource changes.
        /// </summary>
        public ArtistBrowserWindow(DataModelInterface dataModelInterface) {
            this.InitializeComponent();

            wishCandidateList = new ArrayList();

            DataContext = dataModelInterface;
            artistViewControl.DataContext = dataModelInterface.ArtistViewControlModel;

            (Resources["appearanceCountToLikelihoodIconConverter"] as AppearanceCountToLikelihoodIconConverter).Initialize(dataModelInterface.GetArtistMaxAppearance(), 10);

            // Lets the "all" album be preselected each time the model adds it to the album list.
            dataModelInterface.AlbumList.CollectionChanged += new NotifyCollectionChangedEventHandler(albumList_CollectionChanged);

            // ListView offers no public event for a new ItemsSource, so the property descriptor's
            // value-changed callback is used to re-sort the titles every time a new source is
            // assigned.
            TypeDescriptor.GetProperties(titleListView)["ItemsSource"].AddValueChanged(titleListView, titleListView_ItemsSourceChanged);

        }

        /// <summary>
        /// Only Add actions are examined; removals, moves, replaces and resets change nothing here.
        /// If one batch adds several items, each "all" item found in turn becomes the selection.
        /// </summary>
        private void albumList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (AlbumItemInterface album in e.NewItems) {
                        if (album.Album == "all") {
                            // preselect 'all [albums...]' as soon as it is added
                            albumListView.SelectedItem = album;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Asks the model for at most MaxProposalCount proposals for the current text, then binds
        /// the control to the model's ProposalList. Wish is enabled exactly when there is text:
        /// typing "a" enables it and clearing the box disables it again.
        /// </summary>
        private void artistSearchProposal_NeedProposals(object sender, System.Windows.RoutedEventArgs e) {
            SearchProposalUserControl control = sender as SearchProposalUserControl;
            DataModelInterface artistBrowserDataModelInterface = this.DataContext as DataModelInterface;
            artistBrowserDataModelInterface.RetrieveProposals(control.Text, control.MaxProposalCount);
            control.ItemsSource = artistBrowserDataModelInterface.ProposalList;
            // the text was edited, so an earlier picked proposal no longer stands for it
            proposedWishCandidate = null;

            buttonWish.IsEnabled = !string.IsNullOrEmpty(control.Text);
        }

        /// <summary>
        /// Acts on a finished proposal in this order. If a picked artist matches the typed text
        /// under the fuzzy comparer, its albums and similar artists are loaded. If a picked title
        /// matches, tracks are filtered by that title. With nothing picked but proposals listed, a
        /// full-text filter runs, and with nothing picked and empty text the model is reset. Every
        /// other case, such as a picked artist that does not match or typed text with no proposals,
        /// falls through to an album lookup with the raw text.
        /// </summary>
        private void artistSearchProposal_SelectionDone(object sender, System.Windows.RoutedEventArgs e) {
            DataModelInterface dm = this.DataContext as DataModelInterface;
            SearchProposalUserControl control = sender as SearchProposalUserControl;
            SearchProposalItemInterface item = control.SelectedItem as SearchProposalItemInterface;

            if (item != null) {
                // Stored before any branch, so buttonWish_Click can wish this proposal even when
                // the code falls through to the raw-text album lookup.
                proposedWishCandidate = item;

                if (item.IsArtist) {
                    // item is a specific artist...
                    if (dm.FuzzyComparer.Compare(item.Artist, control.Text) == 0) {
                        // ...and the text inside artistSearchProposal-control and the artist are synonyms
                        // select Albums Tab, retrieve albums...
                        tabAlbums.IsSelected = true;
                        // Albums are fetched under the proposal's spelling of the artist, while
                        // the keyword history and the similar-artist lookup use the typed text.
                        RetrieveAlbums(item.Artist);
                        dm.ArtistViewControlModel.AddArtistSearchKeyword(control.Text);
                        artistViewControl.OnSimilarArtists(control.Text);
                        return;
                    }
                } else if (dm.FuzzyComparer.Compare(item.Title, control.Text) == 0) {
                    // item is a specific title, let's do the same...
                    tabArtistsAndTracks.IsSelected = true;
                    dm.FilterTitles(item.Title);
                    // The filtered tracks are sorted by the MO icon without flipping the
                    // direction, so an existing MO icon sort keeps its current order.
                    this.SortListView<SortTracksByMOIcon>(trackListView, false);
                    return;
                }
            } else {
                // ItemsSource was set by the last NeedProposals call, and MoveNext returning true
                // means at least one proposal is listed.
                if (control.ItemsSource.GetEnumerator().MoveNext()) {
                    // nothing but trigger searchProposal --> full-text-search
                    tabArtistsAndTracks.IsSelected = true;
                    dm.Filter(control.Text);
                    SortListView<SortTracksByMOIcon>(trackListView, false);
                    return;
                } else if (string.IsNullOrEmpty(control.Text)) {
                    // done with an empty proposal line --> reset filter
                    dm.Reset();
                    return;
                }
            }
            // if triggered done otherwise no action would have been started 
            tabAlbums.IsSelected = true;
            // Reached with non-empty text that has no proposals, or with a picked proposal that
            // did not match the text; the text is then treated as an artist name.
            RetrieveAlbums(control.Text);
            dm.ArtistViewControlModel.AddArtistSearchKeyword(control.Text);
            artistViewControl.OnSimilarArtists(control.Text);
        }

        /// <summary>
        /// Only SelectedItem, the first selected album, is tested for "all" when choosing between
        /// the all-albums track view and the single-album view.
        /// </summary>
        private void albumListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // attach different views, if 'all [albums...]' item was selected...
            if (albumListView.SelectedItem != null && (albumListView.SelectedItem as AlbumItemInterface).Album == "all") {
                titleListView.View = FindResource("viewTracksOfAllAlbums") as ViewBase;
            } else {
                titleListView.View = FindResource("viewTracksOfAlbum") as ViewBase;
            }

            // in both cases on unselection of all albums watch again, if any title is selected
            UpdateAfterAlbumsSelectionChaned();
        }

        /// <summary>
        /// Rebuilds the wish and search state after album selection or focus changes. Real albums
        /// win: if any album other than "all" is selected, they become the wish candidates and
        /// Search is disabled. Otherwise the currently active list of the artist view supplies the
        /// candidates, so selecting only "all" falls through to that list.
        /// </summary>
        private void UpdateAfterAlbumsSelectionChaned() {

            // Both names are cleared first, so the similar-artist statistics count only candidates
            // that the fallback below takes from a list with that name.
            wishCandidateListName = string.Empty;
            searchCandidateListName = string.Empty;
            // trigger either to 'add wish', iff albums are selected...
            List<AlbumItemInterface> albumsSelected = new List<AlbumItemInterface>();
            foreach (AlbumItemInterface curAlbum in albumListView.SelectedItems) {
                if (curAlbum.Album != "all") {
                    albumsSelected.Add(curAlbum);
                }
            }
            if (albumsSelected.Count > 0) {
                buttonWish.IsEnabled = true;
                // Search is turned off for albums because a search needs exactly one title or
                // artist, and the album branch returns before that test.
                wishCandidateList = new ArrayList(albumsSelected);

                buttonSearch.IsEnabled = false;
                searchCandidate = null;
                return;
            }

            // No real album is selected, so the candidates come from whichever list of the artist
            // view is active.
            IList wishCandidateListLocal = artistViewControl.GetCurrentlyActiveList().SelectedItems;

            // Text in the proposal control also keeps Wish available even when the active list has
            // no selection.
            bool enableWishButton = wishCandidateListLocal.Count > 0 || !string.IsNullOrEmpty(artistSearchProposal.Text);
            buttonWish.IsEnabled = enableWishButton;
            // ArrayList copies the selected items, so later selection changes do not alter the
            // list already held for TriggerWishes.
            wishCandidateList = new ArrayList(wishCandidateListLocal);

            if (wishCandidateList.Count > 0) {
                wishCandidateListName = artistViewControl.GetCurrentlyActiveList().Name;
            }

            // ...or to 'start search', iff exactly one title is selected
            buttonSearch.IsEnabled = wishCandidateListLocal.Count == 1;
            // For example, one selected artist makes it the search candidate and records its list
            // name; with two selected, Search is disabled and the candidate is null.
            if (wishCandidateListLocal.Count == 1) {
                searchCandidateListName = artistViewControl.GetCurrentlyActiveList().Name;
                searchCandidate = wishCandidateListLocal[0];
            } else {
                searchCandidate = null;
            }
        }

        /// <summary>
        /// Switches the album list to cover pictures by dropping the grid view and setting
        /// template, container style and items panel.
        /// </summary>
        private void switchToAlbumPictureView_Click(object sender, RoutedEventArgs e) {

            DataTemplate albumCoverItemTemplate = FindResource("AlbumItemCoverDataTemplate") as DataTemplate;
            // The picture view is recognised by having no View and the cover template; clicking
            // its button again re-checks it and returns, so the active mode stays checked and the
            // list is not rebuilt.
            if (albumListView.View == null && albumListView.ItemTemplate == albumCoverItemTemplate) {
                // picture view is already activ,
                // do not reinit the list view
                switchToAlbumPictureView.IsChecked = true;
                return;
            }

            switchToAlbumNameView.IsChecked = false;
            // With View cleared, the ListView lays out items through ItemTemplate and ItemsPanel,
            // as a plain list box does.
            albumListView.View = null;
            // apply album item template...
            albumListView.ItemTemplate = albumCoverItemTemplate;
            // ...and item container style to remove highlighting when selecting items (done in list view control for name)
            albumListView.ItemContainerStyle = FindResource("TormeraStyleListOrTreeItem") as Style;
            // ...and items panel
            albumListView.ItemsPanel = FindResource("AlbumCoverViewItemsPanelTemplate") as ItemsPanelTemplate;
        }

        /// <summary>
        /// Switches the album list back to the named grid view from resources; the current mode is
        /// detected by comparing with that same shared resource.
        /// </summary>
        private void switchToAlbumNameView_Click(object sender, RoutedEventArgs e) {
            ViewBase albumNameView = FindResource("viewAlbumNames") as ViewBase;
            if (albumListView.View == albumNameView) {
                // name view is already activ,
                // do not reinit the list view
                switchToAlbumNameView.IsChecked = true;
                return;
            }

            // remove item template...
            albumListView.ItemTemplate = null;
            // ...and use explicit view
            albumListView.View = albumNameView;
            switchToAlbumPictureView.IsChecked = false;
            // ...and item container style for highlighting items (explicit done in list view control to background color)
            albumListView.ItemContainerStyle = FindResource("TormeraStyleOneLineListItemWithMO") as Style;
            // ...and items panel
            albumListView.ItemsPanel = FindResource("AlbumListViewItemsPanelTemplate") as ItemsPanelTemplate;
        }

        /// <summary>
        /// Wishes either the proposal text or the list candidates. The text path runs when the text
        /// box still holds focus, which happens when Enter fires the default Wish button without
        /// moving focus. It also runs when artistSearchProposal_LostFocus recorded that focus went
        /// from the proposal control to this button. Otherwise the candidates gathered by the
        /// selection handlers are wished.
        /// </summary>
        private void buttonWish_Click(object sender, RoutedEventArgs e) {
            DependencyObject scope = FocusManager.GetFocusScope(this);
            IInputElement focusedElement = FocusManager.GetFocusedElement(scope);
            DataModelInterface dataModel = this.DataContext as DataModelInterface;
            InfoTextBox tb = artistSearchProposal.FindName("infoText") as InfoTextBox;

            // explicitly an artist to wish...
            if (focusedElement == tb.TextBoxControl || proposalWish) {
                // proposedWishCandidate is only set by a completed proposal selection and cleared
                // when the text is edited; without one, the raw text is wished as an artist name.
                if (proposedWishCandidate != null) {
                    // An artist proposal wishes all of the artist's tracks, and a title proposal
                    // wishes only that one track.
                    if (proposedWishCandidate.IsArtist) {
                        // by an artist --> have all his tracks wished
                        dataModel.TriggerArtistWish(proposedWishCandidate.Artist);
                    } else {
                        // by an title --> have only one track wished
                        dataModel.TriggerTrackWish(proposedWishCandidate.Artist, proposedWishCandidate.Title);
                    }
                    // Cleared so a later click without a new pick wishes the raw text instead of
                    // repeating this proposal.
                    proposedWishCandidate = null;
                } else {
                    // No proposal was picked, so the typed text itself is wished as an artist
                    // name; typing "Abc" and clicking wishes the artist "Abc".
                    dataModel.TriggerArtistWish(artistSearchProposal.Text);
                }
                // Reset so the next click is routed by focus again and does not stay on the
                // proposal path.
                proposalWish = false;
                return;
            } 

            // count wishes taken from the similar artists list
            if (wishCandidateListName == "listSimilarArtists") {
                // Counts only candidates not yet wished, and the name is cleared so clicking again
                // on the same selection does not count them twice.
                IncrementUsageStatisticsForWishes(wishCandidateList);
                wishCandidateListName = string.Empty;
            }

            // ...or to trigger in dataModel
            dataModel.TriggerWishes(wishCandidateList);
        }

        /// <summary>
        /// Refreshes the shared wish and search state from the track list on focus, because the
        /// fields may still hold another list's selection. With several tracks selected,
        /// searchCandidate holds the first, but Search stays disabled.
        /// </summary>
        private void trackListView_GotFocus(object sender, RoutedEventArgs e) {
            // simple Enabled, iff really something is selected
            buttonWish.IsEnabled = trackListView.SelectedItems.Count > 0;
            wishCandidateList = new ArrayList(trackListView.SelectedItems);

            // just simple Enabled, if exact one title is selected
            buttonSearch.IsEnabled = trackListView.SelectedItems.Count == 1;
            if (trackListView.SelectedItem != null)
                searchCandidate = trackListView.SelectedItem;
            else
                searchCandidate = null;

            // Track selections never come from the similar-artists list, so both names are cleared
            // to keep them out of the statistics.
            wishCandidateListName = searchCandidateListName = string.Empty;
        }

        /// <summary>
        /// Applies the same update as trackListView_GotFocus each time the track selection changes.
        /// </summary>
        private void trackListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // simple Enabled, iff really something is selected
            buttonWish.IsEnabled = trackListView.SelectedItems.Count > 0;
            wishCandidateList = new ArrayList(trackListView.SelectedItems);

            // just simple Enabled, if exact one title is selected
            buttonSearch.IsEnabled = trackListView.SelectedItems.Count == 1;
            if (trackListView.SelectedItem != null)
                searchCandidate = trackListView.SelectedItem;
            else
                searchCandidate = null;

            wishCandidateListName = searchCandidateListName = string.Empty;
        }

        /// <summary>
        /// Focusing the album list rebuilds the state from its selection, or from the artist view
        /// when no real album is selected.
        /// </summary>
        private void albumListView_GotFocus(object sender, RoutedEventArgs e) {
            UpdateAfterAlbumsSelectionChaned();
        }

        /// <summary>
        /// Selected titles become the candidates, with Search enabled only for exactly one title.
        /// With none selected, the state falls back to the album and artist-view rules.
        /// </summary>
        private void titleListView_GotFocus(object sender, RoutedEventArgs e) {
            if (titleListView.SelectedItems.Count > 0) {
                // simple Enabled, iff really something is selected
                buttonWish.IsEnabled = true;
                wishCandidateList = new ArrayList(titleListView.SelectedItems);

                // just simple Enabled, if exact one title is selected
                buttonSearch.IsEnabled = titleListView.SelectedItems.Count == 1;
                if (titleListView.SelectedItem != null)
                    searchCandidate = titleListView.SelectedItem;
                else
                    searchCandidate = null;

                wishCandidateListName = searchCandidateListName = string.Empty;
            } else {
                UpdateAfterAlbumsSelectionChaned();
            }
        }

        /// <summary>
        /// Applies the same update as titleListView_GotFocus each time the title selection changes.
        /// </summary>
        private void titleListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (titleListView.SelectedItems.Count > 0) {
                // simple Enabled, iff really something is selected
                buttonWish.IsEnabled = true;
                wishCandidateList = new ArrayList(titleListView.SelectedItems);

                // just simple Enabled, if exact one title is selected
                buttonSearch.IsEnabled = titleListView.SelectedItems.Count == 1;
                if (titleListView.SelectedItem != null)
                    searchCandidate = titleListView.SelectedItem;
                else
                    searchCandidate = null;

                wishCandidateListName = searchCandidateListName = string.Empty;
            } else {
                UpdateAfterAlbumsSelectionChaned();
            }
        }


        /// <summary>
        /// Only selection changes raised by a ListBox inside the artist view are used; others, such
        /// as the genre combo box, are ignored. The list's Name is stored with a non-empty
        /// selection, so later Wish and Search clicks can tell whether the items came from
        /// "listSimilarArtists".
        /// </summary>
        private void artistViewControl_ArtistSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.OriginalSource is System.Windows.Controls.ListBox) {
                ListBox newSender = e.OriginalSource as System.Windows.Controls.ListBox;

                // simple Enabled, iff really something is selected
                buttonWish.IsEnabled = newSender.SelectedItems.Count > 0;
                wishCandidateList = new ArrayList(newSender.SelectedItems);

                // just simple Enabled, if exact one title is selected
                buttonSearch.IsEnabled = newSender.SelectedItems.Count == 1;
                if (newSender.SelectedItem != null)
                    searchCandidate = newSender.SelectedItem;
                else
                    searchCandidate = null;

                if (newSender.SelectedItems.Count > 0) {
                    wishCandidateListName = searchCandidateListName = newSender.Name;
                } else {
                    wishCandidateListName = searchCandidateListName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Loads up to 1000 artists of the chosen genre; "TopTen" in any letter case is sent as an
        /// empty genre name. A cleared combo box selection requests nothing.
        /// </summary>
        private void artistViewControl_GenreSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.OriginalSource is System.Windows.Controls.ComboBox) {
                ComboBox newSender = e.OriginalSource as System.Windows.Controls.ComboBox;
                if (newSender.SelectedItem != null) {
                    GenreItemInterface selectedGenre = newSender.SelectedItem as GenreItemInterface;
                    string selectedGenreName = selectedGenre.Name;
                    if (string.Compare(selectedGenre.Name, "TopTen", true) == 0) {
                        selectedGenreName = string.Empty;
                    }

                    ArtistViewControlDataModel artistViewControlDataModel = artistViewControl.DataContext as ArtistViewControlDataModel;
                    artistViewControlDataModel.RetrieveArtistsByGenre(selectedGenreName, 1000);
                }
            }
        }
        
        /// <summary>
        /// Converts each source item to a name with ToString and asks for up to 100 similar
        /// artists.
        /// </summary>
        private void artistViewControl_RetrieveSimilarArtists(object sender, RoutedEventArgs e) {
            if (e.OriginalSource is IList) {

                IList newSender = e.OriginalSource as IList;
                List<string> artistList = new List<string>(newSender.Count);
                foreach (object artist in newSender) {
                    artistList.Add(artist.ToString());
                }

                ArtistViewControlDataModel artistViewControlDataModel = artistViewControl.DataContext as ArtistViewControlDataModel;
                artistViewControlDataModel.RetrieveSimilarArtists(artistList, 100);
            }
        }
        
        /// <summary>
        /// Puts the clicked artist's text into the proposal box and shows its albums, so later
        /// text-based wishes use that artist.
        /// </summary>
        private void artistViewControl_ArtistsClicked(object sender, RoutedEventArgs e) {
            if (e.OriginalSource is ArtistItemInterface) {
                artistSearchProposal.Text = e.OriginalSource.ToString();
                tabAlbums.IsSelected = true;
                RetrieveAlbums(artistSearchProposal.Text);
            }
        }

        private void artistViewControl_RefreshMusicCollection(object sender, RoutedEventArgs e) {
            DataModelInterface artistBrowserDataModelInterface = this.DataContext as DataModelInterface;
            artistBrowserDataModelInterface.RefreshMusicCollection();
        }

        /// <summary>
        /// Loads the artist's albums, sorts them by year without flipping the direction, and
        /// rebuilds the title. For artist "X" the title becomes the base title plus the formatted
        /// artist part; for an empty name only the base title is shown.
        /// </summary>
        private void RetrieveAlbums(string artist) {
            DataModelInterface artistBrowserDataModelInterface = this.DataContext as DataModelInterface;
            artistBrowserDataModelInterface.RetrieveAlbums(artist);

            this.SortListView<SortAlbumsByYear>(albumListView, false);

            if (!string.IsNullOrEmpty(artist)) {
                m_strSelectedArtistTitle = String.Format(CytaRo.ArtistBrowser.Resources.ArtistBrowserArtistTitle, artist);
            } else {
                m_strSelectedArtistTitle = string.Empty;
            }
            Title = CytaRo.ArtistBrowser.Resources.ArtistBrowserTitle + m_strSelectedArtistTitle;
        }

        /// <summary>
        /// Passes the stored search candidate to the model, which may be null. A search counts
        /// toward the similar-artist statistic once if the candidate came from that list.
        /// </summary>
        private void buttonSearch_Click(object sender, RoutedEventArgs e) {
            DataModelInterface dm = this.DataContext as DataModelInterface;

            // count searches taken from the similar artists list
            if (searchCandidateListName == "listSimilarArtists") {
                dm.IncrementUsageStatisticsReport("SimilarArtistsSearches", 1);
                searchCandidateListName = string.Empty;
            }

            dm.TriggerSearch(searchCandidate);
        }

        /// <summary>
        /// Column header clicks pass true, so clicking the same column again flips the sort
        /// direction, while clicking a new column installs its comparer.
        /// </summary>
        private void ArtistColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortTracksByArtist>(trackListView, true);
        }

        private void TrackColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortTracksByTitle>(trackListView, true);
        }

        private void DBIconColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortTracksByDBIcon>(trackListView, true);
        }

        private void MOIconColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortTracksByMOIcon>(trackListView, true);
        }

        /// <summary>
        /// Sets the base title and the initial MO icon sort of the track list once the window has
        /// loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Title = CytaRo.ArtistBrowser.Resources.ArtistBrowserTitle;

            this.SortListView<SortTracksByMOIcon>(trackListView, false);
        }

        private void AlbumColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortAlbumsByName>(albumListView, true);
        }

        private void YearColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortAlbumsByYear>(albumListView, true);
        }
        /// <summary>
        /// Installs comparer T on the list's default collection view or, when T is already
        /// installed, flips its direction only if switchSortDirection is true. For example, a first
        /// click on the Artist header drops the sort descriptions and installs a
        /// SortTracksByArtist; a second click flips it. If the view is missing or not a
        /// ListCollectionView, nothing happens.
        /// </summary>
        private void SortListView<T>(ListView listView, bool switchSortDirection) where T : CustomSort, new() {
            ListCollectionView list = CollectionViewSource.GetDefaultView(listView.ItemsSource) as ListCollectionView;
            if (list != null) {
                if (list.CustomSort is T) {
                    if (switchSortDirection) {
                        CustomSort cs = list.CustomSort as CustomSort;
                        cs.SwitchSortDirection();
                    }
                } else {
                    list.SortDescriptions.Clear();
                    list.CustomSort = new T();
                }
                // Refresh is needed because flipping the direction inside the comparer object is
                // not noticed by the view on its own.
                list.Refresh();
            }
        }

        /// <summary>
        /// The title list gets a new source when another album is chosen: tracks of all albums sort
        /// by title, while a single album sorts by sequence number.
        /// </summary>
        private void titleListView_ItemsSourceChanged(object sender, EventArgs e) {
            if (albumListView.SelectedItem != null && (albumListView.SelectedItem as AlbumItemInterface).Album == "all") {
                this.SortListView<SortTracksByTitle>(titleListView, false);
            } else {
                this.SortListView<SortTitlesOfAlbumBySequenceNumber>(titleListView, false);
            }
        }

        private void TitleColumnHeader_Click(object sender, RoutedEventArgs e) {
            this.SortListView<SortTracksByTitle>(titleListView, true);
        }

        /// <summary>
        /// Wishes the selection of the list the context menu was opened on, which is found through
        /// the menu's PlacementTarget. For albums, "all" is skipped. Without a source list an empty
        /// ArrayList is passed to TriggerWishes.
        /// </summary>
        private void menuItemWish_Click(object sender, RoutedEventArgs e) {
            DataModelInterface dm = this.DataContext as DataModelInterface;
            ListBox sourceListBox = null;
            MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem != null) {
                ContextMenu cm = menuItem.Parent as ContextMenu;
                if (cm != null) {
                    sourceListBox = cm.PlacementTarget as ListBox;
                }
            }
            ArrayList wishCandidates = new ArrayList();
            if (sourceListBox != null) {
                if (sourceListBox == albumListView) {
                    // wish selected albums
                    foreach (AlbumItemInterface curAlbum in sourceListBox.SelectedItems) {
                        if (curAlbum.Album != "all") {
                            wishCandidates.Add(curAlbum);
                        }
                    }
                } else {
                    // viewcontrol or title list is the source
                    wishCandidates = new ArrayList(sourceListBox.SelectedItems);

                    // count wishes taken from the similar artists list
                    if (sourceListBox.Name == "listSimilarArtists") {
                        IncrementUsageStatisticsForWishes(wishCandidates);
                    }
                }
            }

            dm.TriggerWishes(wishCandidates);
        }

        /// <summary>
        /// Searches for the selected item of the context menu's list; for the album list, or when
        /// no list is found, TriggerSearch receives null.
        /// </summary>
        private void menuItemSearch_Click(object sender, RoutedEventArgs e) {
            DataModelInterface dm = this.DataContext as DataModelInterface;
            ListBox sourceListBox = null;
            MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem != null) {
                ContextMenu cm = menuItem.Parent as ContextMenu;
                if (cm != null) {
                    sourceListBox = cm.PlacementTarget as ListBox;
                }
            }
            object searchCadidateLocal = null;
            if (sourceListBox != null) {
                if (sourceListBox != albumListView) {
                    searchCadidateLocal = sourceListBox.SelectedItem;
                    // count searches taken from the similar artists list
                    if (sourceListBox.Name == "listSimilarArtists") {
                        dm.IncrementUsageStatisticsReport("SimilarArtistsSearches", 1);
                    }
                }
            }

            dm.TriggerSearch(searchCadidateLocal);
        }

        /// <summary>
        /// Only the track list offers this item: the selected track's artist is put into the
        /// proposal box and their albums are shown.
        /// </summary>
        private void menuItemBrowseArtist_Click(object sender, RoutedEventArgs e) {
            ListBox sourceListBox = null;
            MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem != null) {
                ContextMenu cm = menuItem.Parent as ContextMenu;
                if (cm != null) {
                    sourceListBox = cm.PlacementTarget as ListBox;
                }
            }

            if (sourceListBox != null && sourceListBox == trackListView) {
                ArtistTitleItemInterface artist = sourceListBox.SelectedItem as ArtistTitleItemInterface;
                if (artist != null) {
                    artistSearchProposal.Text = artist.Artist;
                    tabAlbums.IsSelected = true;
                    RetrieveAlbums(artistSearchProposal.Text);
                }
            }
        }

        /// <summary>
        /// Adjusts the menu items, matched by Uid, to the list the menu opens on. Search is hidden
        /// for albums and otherwise enabled for exactly one selection. The wish item reads
        /// "RemoveWishes" unless any selected item is not yet wished; with three albums of which
        /// one is not wished, it reads "AddWishes". A selection of only "all" shows a disabled
        /// "AddWishes".
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e) {
            ContextMenu contextMenu = sender as ContextMenu;
            ListBox sourceListBox = contextMenu.PlacementTarget as ListBox;
            if (sourceListBox != null) {
                foreach (MenuItem menuItem in contextMenu.Items) {
                    if (menuItem.Uid == "menuItemSearch") {
                        if (sourceListBox == albumListView) {
                            // don't need 'search' command for album names
                            menuItem.Visibility = Visibility.Collapsed;
                        } else {
                            menuItem.Visibility = Visibility.Visible;
                            menuItem.IsEnabled = sourceListBox.SelectedItems.Count == 1;
                        }
                    } else if (menuItem.Uid == "menuItemWish") {
                        if (sourceListBox == albumListView) {
                            if (sourceListBox.SelectedItems.Count == 1 && (sourceListBox.SelectedItem as AlbumItemInterface).Album == "all") {
                                menuItem.Header = Resources["AddWishes"];
                                menuItem.IsEnabled = false;
                            } else {
                                menuItem.IsEnabled = true;
                                menuItem.Header = Resources["RemoveWishes"];
                                foreach (AlbumItemInterface album in sourceListBox.SelectedItems) {
                                    if (!album.IsWished && album.Album != "all") {
                                        menuItem.Header = Resources["AddWishes"];
                                        break;
                                    }
                                }
                            }
                        } else {
                            menuItem.IsEnabled = true;
                            menuItem.Header = Resources["RemoveWishes"];
                            foreach (WishableInterface wish in sourceListBox.SelectedItems) {
                                if (wish != null && !wish.IsWished) {
                                    menuItem.Header = Resources["AddWishes"];
                                    break;
                                }
                            }
                        }
                    } else if (menuItem.Uid == "menuItemBrowseArtist") {
                        if (sourceListBox == trackListView) {
                            menuItem.Visibility = Visibility.Visible;
                            menuItem.IsEnabled = sourceListBox.SelectedItems.Count == 1;
                        } else {
                            menuItem.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marking the event handled stops the context menu from opening when nothing is selected,
        /// so the menu handlers above always have a selection when opened from a ListView.
        /// </summary>
        private void context_MenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e) {
            ListView listView = sender as ListView;
            if (listView != null) {
                // don't show the context menu, if nothing is selected
                if (listView.SelectedItems.Count == 0)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// The close is cancelled and the window is only hidden, so the instance and its state are
        /// kept for the next PopUp.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            // don't close the window, just hide it
            e.Cancel = true;
            this.Hide();
        }
        /// <summary>
        /// Wishes the double-clicked artist alone, whatever else is selected, and counts it for the
        /// similar-artist statistic when the active list is "listSimilarArtists".
        /// </summary>
        private void artistViewControl_ArtistsDoubleClicked(object sender, System.Windows.RoutedEventArgs e) {
            if (e.OriginalSource is ArtistItemInterface) {
                ArrayList artistList = new ArrayList();
                artistList.Add(e.OriginalSource);

                DataModelInterface dm = this.DataContext as DataModelInterface;

                if (artistViewControl.GetCurrentlyActiveList().Name == "listSimilarArtists") {
                    IncrementUsageStatisticsForWishes(artistList);
                }

                dm.TriggerWishes(artistList);
            }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to its ListViewItem; clicks outside an
        /// item reach null and do nothing. The item's data object is then wished alone, whatever
        /// else is selected.
        /// </summary>
        private void listViewItem_MousDoubleClick(object sender, MouseButtonEventArgs e) {
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            while (obj != null && !(obj is ListViewItem)) {
                obj = VisualTreeHelper.GetParent(obj);
            }
            if (obj != null) {
                ListView listView = e.Source as ListView;
                object dataContext = listView.ItemContainerGenerator.ItemFromContainer(obj);
                ArrayList selectedItems = new ArrayList();
                selectedItems.Add(dataContext);
                DataModelInterface dm = this.DataContext as DataModelInterface;
                dm.TriggerWishes(selectedItems);
            }
        }

        /// <summary>
        /// Getting focus enables Wish when the proposal text is non-empty, because the Wish button
        /// then wishes that text.
        /// </summary>
        private void artistSearchProposal_GotFocus(object sender, RoutedEventArgs e) {
            SearchProposalUserControl control = sender as SearchProposalUserControl;
            buttonWish.IsEnabled = !string.IsNullOrEmpty(control.Text);
        }

        /// <summary>
        /// Records a focus move straight to the Wish button, so the click that caused it still
        /// takes the proposal path in buttonWish_Click.
        /// </summary>
        private void artistSearchProposal_LostFocus(object sender, RoutedEventArgs e) {
            DependencyObject scope = FocusManager.GetFocusScope(this);
            IInputElement focusedElement = FocusManager.GetFocusedElement(scope);

            // explicitly an artist to wish...
            if (focusedElement == buttonWish) {
                proposalWish = true;
            }
        }

        /// <summary>
        /// SelectionChanged bubbles up from the lists and combo boxes inside the tabs, so only
        /// events raised by the TabControl itself update the title.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.Source is TabControl) {
                if (tabArtistsAndTracks.IsSelected) {
                    Title = CytaRo.ArtistBrowser.Resources.ArtistBrowserTitle;
                } else if (tabAlbums.IsSelected) {
                    Title = CytaRo.ArtistBrowser.Resources.ArtistBrowserTitle + m_strSelectedArtistTitle;
                }
            }
        }

        /// <summary>
        /// When the viewport height changes in the album name view, each AutoStretchColumn gets
        /// width NaN, which makes the grid view size it automatically again; other columns keep
        /// their widths.
        /// </summary>
        private void albumListView_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            if (e.ViewportHeightChange != 0) {
                // change of view port size indicates some structural change of the control
                ViewBase albumNameView = FindResource("viewAlbumNames") as ViewBase;
                if (albumListView.View == albumNameView) {
                    GridView albumNameViewGridView = albumListView.View as GridView;
                    if (albumNameViewGridView != null) {
                        foreach (GridViewColumn column in albumNameViewGridView.Columns) {
                            if (column is AutoStretchColumn) {
                                column.Width = Double.NaN;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the candidates not yet wished and reports that number as "SimilarArtistsWishes".
        /// For example, three candidates of which one is already wished report 2, and nothing is
        /// reported when the count is zero.
        /// </summary>
        private void IncrementUsageStatisticsForWishes(ArrayList wishCandidates) {
            int wishesNotYetListed = 0;
            foreach (WishableInterface wishableItem in wishCandidates) {
                if (wishableItem != null && !wishableItem.IsWished) {
                    wishesNotYetListed++;
                }
            }
            if (wishesNotYetListed > 0) {
                DataModelInterface dm = this.DataContext as DataModelInterface;
                dm.IncrementUsageStatisticsReport("SimilarArtistsWishes", wishesNotYetListed);
            }
        }
    }
}
