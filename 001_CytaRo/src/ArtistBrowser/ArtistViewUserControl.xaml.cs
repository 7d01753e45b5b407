/*
 * A WPF user control shows artists in five tabbed list boxes: top artists, similar artists, last
 * searches, artists of a genre, and the music collection. It turns their UI events into routed
 * events raised on the control itself. Dependency properties give each list its own items source
 * and push one shared item template and one context menu into all five lists. Selection, click,
 * double-click and tab-click handlers all end in RaiseArtistSelectionChangedEvent, with the list
 * that caused the change set as the event source. Similar-artist requests go through
 * TriggerSimilarArtists, which rewrites the tab header and then raises RetrieveSimilarArtists so a
 * host can fill SimilarArtistItemsSource. Every event uses direct routing, so hosts must attach
 * handlers to this control instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using BelsaTra.Utils;

namespace CytaRo.ArtistBrowser
{
    /// <summary>
    /// Interaction logic for ArtistViewUserControl.xaml
    /// </summary>
    public partial class ArtistViewUserControl : UserControl
    {
        #region constructor
        public ArtistViewUserControl()
        {
            InitializeComponent();

            // The binding is added on the control itself, so the command finds these handlers when
            // it is invoked from inside the control. Both handlers expect the command parameter to
            // be an IList of selected artists.
            CommandBindings.Add(new CommandBinding(similarArtistsCommand, OnExecuteSimilarArtistsCommand, OnCanExecuteSimilarArtistsCommand));
           
            // The sort is applied to the list's item view, not to the bound collection, so the
            // source keeps its own order while the music collection is shown by Artist ascending.
            listMusicCollection.Items.SortDescriptions.Add(new SortDescription("Artist", ListSortDirection.Ascending));
        }
        #endregion constructor

        #region commands
        /// <summary>
        /// Each control instance owns its own command object, exposed through SimilarArtistsCommand
        /// so markup can bind to it.
        /// </summary>
        RoutedCommand similarArtistsCommand = new RoutedCommand();
        public RoutedCommand SimilarArtistsCommand
        {
            get { return similarArtistsCommand; }
        }
        /// <summary>
        /// The command is enabled only when the parameter is an IList with at least one entry. Any
        /// other parameter, including null, leaves it disabled. Marking the event handled stops
        /// further routing.
        /// </summary>
        void OnCanExecuteSimilarArtistsCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            //at least one artist must be selected
            e.CanExecute = false;
            if (e.Parameter is IList)
            {
                IList items = e.Parameter as IList;
                e.CanExecute = items.Count != 0;
            }
            e.Handled = true;
        }

        /// <summary>
        /// A parameter that is not an IList is ignored entirely: no request, no scrolling and no
        /// tab switch.
        /// </summary>
        void OnExecuteSimilarArtistsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is IList)
            {
                IList items = e.Parameter as IList;
                // This rewrites the tab header and raises RetrieveSimilarArtists, with the
                // selected items as the event source.
                TriggerSimilarArtists(items);

                //make top of listbox visible
                ScrollViewer scrollViewer = GUIUtils.FindVisualChild<ScrollViewer>(listSimilarArtists);
                // The ScrollViewer lookup is checked for null before scrolling, so a list without
                // a visual scroll viewer is simply not scrolled.
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToTop();
                }
                tabSimilarArtists.IsSelected = true;

                // The similar list's current selection is reported as added, with nothing removed,
                // so listeners resync against that list even though its selection did not change.
                RaiseArtistSelectionChangedEvent(listSimilarArtists.SelectedItems, new object[] { }, listSimilarArtists);
            }
        }

        private void TriggerSimilarArtists(IList items)
        {
            UpdateSimilarToButtonContent(items);
            RaiseSimilarArtistsEvent(items);
        }

        /// <summary>
        /// The header is built from each item's ToString, joined with ", ". For example, items "A"
        /// and "B" give "A, B", which is placed into the SimilarTo format string. An empty list
        /// falls back to the TopArtists resource text.
        /// </summary>
        private void UpdateSimilarToButtonContent(IList items)
        {
            StringBuilder builder = new StringBuilder();
            foreach (object item in items)
            {
                // The separator depends on whether the builder already holds text. If the first
                // item's text is empty, the next item is therefore written without a leading
                // comma.
                if (builder.Length == 0)
                {
                    builder.Append(item.ToString());
                }
                else
                {
                    builder.AppendFormat(", {0}", item.ToString());
                }
            }
            if (builder.Length == 0)
            {
                similarArtistsHeaderText.Content = ArtistBrowser.Resources.TopArtists;
            }
            else
            {
                similarArtistsHeaderText.Content = string.Format(ArtistBrowser.Resources.SimilarTo, builder.ToString());
            }
        }
        #endregion commands

        #region events
        #region ArtistSelectionChanged event
        /// <summary>
        /// Direct routing means only handlers attached to this control receive it.
        /// </summary>
        public static readonly RoutedEvent ArtistSelectionChangedEvent = EventManager.RegisterRoutedEvent("ArtistSelectionChanged", RoutingStrategy.Direct, typeof(SelectionChangedEventHandler), typeof(ArtistViewUserControl));
        public event SelectionChangedEventHandler ArtistSelectionChanged
        {
            add { AddHandler(ArtistSelectionChangedEvent, value); }
            remove { RemoveHandler(ArtistSelectionChangedEvent, value); }
        }
        /// <summary>
        /// The SelectionChangedEventArgs constructor takes removed items before added items, the
        /// reverse of this method's parameters. Setting Source before RaiseEvent keeps the
        /// originating list, or the genre combo, as the source instead of this control.
        /// </summary>
        private void RaiseArtistSelectionChangedEvent(IList addedItems, IList removedItems, object source)
        {
            SelectionChangedEventArgs newEventArgs = new SelectionChangedEventArgs(ArtistSelectionChangedEvent, removedItems, addedItems);
            newEventArgs.Source = source;
            RaiseEvent(newEventArgs);
        }
        #endregion ArtistSelectionChanged event

        #region GenreSelectionChanged event
        /// <summary>
        /// This is raised only from the genre combo's selection change, with the combo as source.
        /// </summary>
        public static readonly RoutedEvent GenreSelectionChangedEvent = EventManager.RegisterRoutedEvent("GenreSelectionChanged", RoutingStrategy.Direct, typeof(SelectionChangedEventHandler), typeof(ArtistViewUserControl));
        public event SelectionChangedEventHandler GenreSelectionChanged
        {
            add { AddHandler(GenreSelectionChangedEvent, value); }
            remove { RemoveHandler(GenreSelectionChangedEvent, value); }
        }
        private void RaiseGenreSelectionChangedEvent(IList addedItems, IList removedItems, object source)
        {
            SelectionChangedEventArgs newEventArgs = new SelectionChangedEventArgs(GenreSelectionChangedEvent, removedItems, addedItems);
            newEventArgs.Source = source;
            RaiseEvent(newEventArgs);
        }
        #endregion GenreSelectionChanged event

        #region SimilarArtists event
        /// <summary>
        /// The registered name is "RetrieveSimilarArtists", which matches the CLR event rather than
        /// the field.
        /// </summary>
        public static readonly RoutedEvent SimilarArtistsEvent = EventManager.RegisterRoutedEvent("RetrieveSimilarArtists", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ArtistViewUserControl));
        public event RoutedEventHandler RetrieveSimilarArtists
        {
            add { AddHandler(SimilarArtistsEvent, value); }
            remove { RemoveHandler(SimilarArtistsEvent, value); }
        }
        /// <summary>
        /// The IList of requested artists travels as the event's Source, so handlers must read
        /// e.Source and cast it to get the artists. A host is expected to answer by setting
        /// SimilarArtistItemsSource.
        /// </summary>
        public void RaiseSimilarArtistsEvent(IList items)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SimilarArtistsEvent, items);
            RaiseEvent(newEventArgs);
        }
        #endregion SimilarArtists event        

        #region MusicCollection event
        public static readonly RoutedEvent MusicCollectionEvent = EventManager.RegisterRoutedEvent("RefreshMusicCollection", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ArtistViewUserControl));
        public event RoutedEventHandler RefreshMusicCollection
        {
            add { AddHandler(MusicCollectionEvent, value); }
            remove { RemoveHandler(MusicCollectionEvent, value); }
        }
        /// <summary>
        /// This carries no payload. It is raised only when the music collection tab is clicked
        /// while it is already selected, before the selection event.
        /// </summary>
        public void RaiseMusicCollectionEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MusicCollectionEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion MusicCollection event        
        
        #region ArtistsClicked event        
        public static readonly RoutedEvent ArtistsClickedEvent = EventManager.RegisterRoutedEvent("ArtistsClicked", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ArtistViewUserControl));
        public event RoutedEventHandler ArtistsClicked
        {
            add { AddHandler(ArtistsClickedEvent, value); }
            remove { RemoveHandler(ArtistsClickedEvent, value); }
        }
        /// <summary>
        /// The item becomes the event Source. artist_Clicked passes SelectedItem, so the source can
        /// be null when nothing is selected.
        /// </summary>
        public void RaiseArtistsClickedEvent(Object item)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ArtistsClickedEvent, item);
            RaiseEvent(newEventArgs);
        }
        #endregion ArtistsClicked event

        #region ArtistsDoubleClicked event        
        public static readonly RoutedEvent ArtistsDoubleClickedEvent = EventManager.RegisterRoutedEvent("ArtistsDoubleClicked", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ArtistViewUserControl));
        public event RoutedEventHandler ArtistsDoubleClicked
        {
            add { AddHandler(ArtistsDoubleClickedEvent, value); }
            remove { RemoveHandler(ArtistsDoubleClickedEvent, value); }
        }
        /// <summary>
        /// This is raised only when the double-click landed inside the selected item's container,
        /// with that item as Source.
        /// </summary>
        public void RaiseArtistsDoubleClickedEvent(Object item)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ArtistsDoubleClickedEvent, item);
            RaiseEvent(newEventArgs);
        }
        #endregion ArtistsDoubleClicked event
        #endregion events

        #region dependency properties
        #region ItemsSource        
        /// <summary>
        /// The change callback copies each new value straight into listTopArtists.ItemsSource. The
        /// list is never bound to the property, so the callback is the only path.
        /// </summary>
        public static readonly DependencyProperty TopArtistItemsSourceProperty = DependencyProperty.Register("TopArtistItemsSource", typeof(IEnumerable), typeof(ArtistViewUserControl),                     
                                                                                          new UIPropertyMetadata(null, OnTopArtistItemsSourceChanged));
        public IEnumerable TopArtistItemsSource
        {
            get { return (IEnumerable)GetValue(TopArtistItemsSourceProperty); }
            set { SetValue(TopArtistItemsSourceProperty, value); }
        }
        /// <summary>
        /// The static callback forwards to the instance method. The as-cast skips any object that
        /// is not this control type.
        /// </summary>
        private static void OnTopArtistItemsSourceChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnTopArtistItemsSourceChanged(dependencyPropChangeArgs.NewValue as IEnumerable);
        }
        private void OnTopArtistItemsSourceChanged(IEnumerable itemsSource)
        {
            // The null check covers a change that arrives while the named list field is still
            // unset.
            if (listTopArtists != null)
            {
                listTopArtists.ItemsSource = itemsSource;
            }
        }

        /// <summary>
        /// The command and OnSimilarArtists only request similar artists. This list changes only
        /// when a host sets this property.
        /// </summary>
        public static readonly DependencyProperty SimilarArtistItemsSourceProperty = DependencyProperty.Register("SimilarArtistItemsSource", typeof(IEnumerable), typeof(ArtistViewUserControl),
                                                                                                                new UIPropertyMetadata(null, OnSimilarArtistItemsSourceChanged));
        public IEnumerable SimilarArtistItemsSource
        {
            get { return (IEnumerable)GetValue(SimilarArtistItemsSourceProperty); }
            set { SetValue(SimilarArtistItemsSourceProperty, value); }
        }
        private static void OnSimilarArtistItemsSourceChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnSimilarArtistItemsSourceChanged(dependencyPropChangeArgs.NewValue as IEnumerable);
        }
        private void OnSimilarArtistItemsSourceChanged(IEnumerable itemsSource)
        {
            if (listSimilarArtists != null)
            {
                listSimilarArtists.ItemsSource = itemsSource;
            }
        }

        /// <summary>
        /// This feeds listLastSearchedArtists. Clicking artists in the other lists adds entries
        /// through the data model, not through this property.
        /// </summary>
        public static readonly DependencyProperty ArtistHistoryItemsSourceProperty = DependencyProperty.Register("ArtistHistoryItemsSource", typeof(IEnumerable), typeof(ArtistViewUserControl),
                                                                                                                new UIPropertyMetadata(null, OnArtistHistoryItemsSourceChanged));
        public IEnumerable ArtistHistoryItemsSource
        {
            get { return (IEnumerable)GetValue(ArtistHistoryItemsSourceProperty); }
            set { SetValue(ArtistHistoryItemsSourceProperty, value); }
        }
        private static void OnArtistHistoryItemsSourceChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnArtistHistoryItemsSourceChanged(dependencyPropChangeArgs.NewValue as IEnumerable);
        }
        private void OnArtistHistoryItemsSourceChanged(IEnumerable itemsSource)
        {
            if (listLastSearchedArtists != null)
            {
                listLastSearchedArtists.ItemsSource = itemsSource;
            }
        }

        /// <summary>
        /// This feeds listArtistsOfGenre. A host can update it after GenreSelectionChanged is
        /// raised from the genre combo.
        /// </summary>
        public static readonly DependencyProperty GenreArtistItemsSourceProperty = DependencyProperty.Register("GenreArtistItemsSource", typeof(IEnumerable), typeof(ArtistViewUserControl),
                                                                                                                new UIPropertyMetadata(null, OnGenreArtistItemsSourceChanged));
        public IEnumerable GenreArtistItemsSource
        {
            get { return (IEnumerable)GetValue(GenreArtistItemsSourceProperty); }
            set { SetValue(GenreArtistItemsSourceProperty, value); }
        }
        private static void OnGenreArtistItemsSourceChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnGenreArtistItemsSourceChanged(dependencyPropChangeArgs.NewValue as IEnumerable);
        }
        private void OnGenreArtistItemsSourceChanged(IEnumerable itemsSource)
        {
            if (listArtistsOfGenre != null)
            {
                listArtistsOfGenre.ItemsSource = itemsSource;
            }
        }

        /// <summary>
        /// This feeds listMusicCollection, whose view keeps the Artist sort added in the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty ArtistCollectionItemsSourceProperty = DependencyProperty.Register("ArtistCollectionItemsSource", typeof(IEnumerable), typeof(ArtistViewUserControl),
                                                                                       new UIPropertyMetadata(null, OnArtistCollectionItemsSourceChanged));
        public IEnumerable ArtistCollectionItemsSource
        {
            get { return (IEnumerable)GetValue(ArtistCollectionItemsSourceProperty); }
            set { SetValue(ArtistCollectionItemsSourceProperty, value); }
        }
        private static void OnArtistCollectionItemsSourceChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnArtistCollectionItemsSourceChanged(dependencyPropChangeArgs.NewValue as IEnumerable);
        }
        private void OnArtistCollectionItemsSourceChanged(IEnumerable itemsSource)
        {
            if (listMusicCollection != null)
            {
                listMusicCollection.ItemsSource = itemsSource;
            }
        }
        #endregion ItemsSource
        #region ItemTemplate
        /// <summary>
        /// One template is shared by all five lists, so any change restyles every tab at once.
        /// </summary>
        public static readonly DependencyProperty ArtistViewItemTemplateProperty = DependencyProperty.Register("ArtistViewItemTemplate", typeof(DataTemplate), typeof(ArtistViewUserControl),                                                                                             
                                                                                                      new UIPropertyMetadata(null, OnArtistViewItemTemplateChanged));
        public DataTemplate ArtistViewItemTemplate
        {
            get { return (DataTemplate)GetValue(ArtistViewItemTemplateProperty); }
            set { SetValue(ArtistViewItemTemplateProperty, value); }
        }
        private static void OnArtistViewItemTemplateChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnArtistViewItemTemplateChanged(dependencyPropChangeArgs.NewValue as DataTemplate);
        }
        /// <summary>
        /// Each list is checked separately, so a list whose field is still unset is skipped without
        /// affecting the others.
        /// </summary>
        private void OnArtistViewItemTemplateChanged(DataTemplate template)
        {
            if (listTopArtists != null)
            {
                listTopArtists.ItemTemplate = template;
            }
            if (listSimilarArtists != null)
            {
                listSimilarArtists.ItemTemplate = template;
            }
            if (listLastSearchedArtists != null)
            {
                listLastSearchedArtists.ItemTemplate = template;
            }
            if (listArtistsOfGenre != null)
            {
                listArtistsOfGenre.ItemTemplate = template;
            }
            if (listMusicCollection != null)
            {
                listMusicCollection.ItemTemplate = template;
            }
        }
        #endregion ItemTemplate
        #region ContextMeuItem
        /// <summary>
        /// The same ContextMenu instance is assigned to all five lists. context_MenuOpening cancels
        /// it for a list with no selection.
        /// </summary>
        public static readonly DependencyProperty ArtistContextMenuProperty = DependencyProperty.Register("ArtistContextMenu", typeof(ContextMenu), typeof(ArtistViewUserControl),
                                                                                                      new UIPropertyMetadata(null, OnArtistContextMenuChanged));
        public ContextMenu ArtistContextMenu
        {
            get { return (ContextMenu)GetValue(ArtistContextMenuProperty); }
            set { SetValue(ArtistContextMenuProperty, value); }
        }
        private static void OnArtistContextMenuChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
        {
            ArtistViewUserControl me = (dependencyObj as ArtistViewUserControl);
            if (me != null)
                me.OnArtistContextMenuChanged(dependencyPropChangeArgs.NewValue as ContextMenu);
        }
        /// <summary>
        /// A null or non-ContextMenu value removes the context menu from every list.
        /// </summary>
        private void OnArtistContextMenuChanged(ContextMenu contextMenu)
        {
            if (listTopArtists != null)
            {
                listTopArtists.ContextMenu = contextMenu;
            }
            if (listSimilarArtists != null)
            {
                listSimilarArtists.ContextMenu = contextMenu;
            }
            if (listLastSearchedArtists != null)
            {
                listLastSearchedArtists.ContextMenu = contextMenu;
            }
            if (listArtistsOfGenre != null)
            {
                listArtistsOfGenre.ContextMenu = contextMenu;
            }
            if (listMusicCollection != null)
            {
                listMusicCollection.ContextMenu = contextMenu;
            }
        }
        #endregion ContextMeuItem
        #endregion dependency properties

        #region UI event handlers
        /// <summary>
        /// Each list's native selection change is forwarded as ArtistSelectionChanged, with the
        /// list as source so listeners know which tab it came from.
        /// </summary>
        private void listTopArtists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseArtistSelectionChangedEvent(e.AddedItems, e.RemovedItems, sender);
        }

        private void listSimilarArtists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseArtistSelectionChangedEvent(e.AddedItems, e.RemovedItems, sender);
        }

        private void listLastSearchedArtists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseArtistSelectionChangedEvent(e.AddedItems, e.RemovedItems, sender);
        }

        private void listMusicCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseArtistSelectionChangedEvent(e.AddedItems, e.RemovedItems, sender);
        }

        private void listArtistsOfGenre_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseArtistSelectionChangedEvent(e.AddedItems, e.RemovedItems, sender);
        }

        /// <summary>
        /// Clicking an already selected tab re-announces that list's current selection as added
        /// items so listeners resync. The tab is selected here only when no tab is selected at all
        /// (SelectedIndex -1); in every other case this handler does nothing.
        /// </summary>
        private void showTopArtists_Click(object sender, RoutedEventArgs e)
        {
            if (tabTopArtists.IsSelected)
            {
                RaiseArtistSelectionChangedEvent(listTopArtists.SelectedItems, new object[] { }, listTopArtists);
            }
            else if (tabControl.SelectedIndex == -1)
            {
                tabTopArtists.IsSelected = true;
            }
        }

        private void showSimilarTo_Click(object sender, RoutedEventArgs e)
        {
            if (tabSimilarArtists.IsSelected)
            {
                RaiseArtistSelectionChangedEvent(listSimilarArtists.SelectedItems, new object[] { }, listSimilarArtists);
            }
            else if (tabControl.SelectedIndex == -1)
            {
                tabSimilarArtists.IsSelected = true;
            }
        }

        private void showGenre_Click(object sender, RoutedEventArgs e)
        {
            if (tabGenre.IsSelected)
            {
                RaiseArtistSelectionChangedEvent(listArtistsOfGenre.SelectedItems, new object[] { }, listArtistsOfGenre);
            }
            else if (tabControl.SelectedIndex == -1)
            {
                tabGenre.IsSelected = true;
            }
        }

        private void showLastSearches_Click(object sender, RoutedEventArgs e)
        {
            if (tabLastSearches.IsSelected)
            {
                RaiseArtistSelectionChangedEvent(listLastSearchedArtists.SelectedItems, new object[] { }, listLastSearchedArtists);
            }
            else if (tabControl.SelectedIndex == -1)
            {
                tabLastSearches.IsSelected = true;
            }
        }

        /// <summary>
        /// The music collection tab additionally raises RefreshMusicCollection, before the
        /// selection is re-announced.
        /// </summary>
        private void showMusicCollection_Click(object sender, RoutedEventArgs e)
        {
            if (tabMusicCollection.IsSelected)
            {
                RaiseMusicCollectionEvent();
                RaiseArtistSelectionChangedEvent(listMusicCollection.SelectedItems, new object[] { }, listMusicCollection);
            }
            else if (tabControl.SelectedIndex == -1)
            {
                tabMusicCollection.IsSelected = true;
            }
        }

        /// <summary>
        /// The combo itself is the event source here. Afterward the genre artist list is scrolled
        /// back to its top.
        /// </summary>
        private void genresCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RaiseGenreSelectionChangedEvent(e.AddedItems, e.RemovedItems, genresCombo);

            //make top of listbox visible
            ScrollViewer scrollViewer = GUIUtils.FindVisualChild<ScrollViewer>(listArtistsOfGenre);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// The list is taken from e.Source, not sender, so the handler can serve every list box the
        /// event passes through.
        /// </summary>
        private void artist_Clicked(object sender, MouseButtonEventArgs e)
        {
            ListBox list = e.Source as ListBox;
            
            //add artist to last searches
            if (listLastSearchedArtists != list && list.SelectedItem != null)
            {
                // DataContext must be the ArtistViewControlDataModel. Its as-cast result is used
                // without a check, and the selected item is passed on only if it is an
                // ArtistItemInterface, otherwise as null.
                BelsaTra.ArtistBrowser.ArtistViewControlDataModel dataModel = this.DataContext as BelsaTra.ArtistBrowser.ArtistViewControlDataModel;
                dataModel.AddArtistSearchKeyword(list.SelectedItem as BelsaTra.ArtistBrowser.ArtistItemInterface);
            }
            //send event
            RaiseArtistsClickedEvent(list.SelectedItem);
            RaiseArtistSelectionChangedEvent(list.SelectedItems, new object[] { }, list);
        }

        /// <summary>
        /// This is a public entry point for one artist name. It wraps the name in a one-item list,
        /// so the header reads the SimilarTo text for that artist, and then requests similar
        /// artists.
        /// </summary>
        public void OnSimilarArtists(string artist)
        {
            //update header text and request similar artists
            List<string> artistList = new List<string>(1);
            artistList.Add(artist);
            TriggerSimilarArtists(artistList);
            // The first entry is selected right after the request is raised, so it is the first
            // item of whatever the list holds at that moment.
            listSimilarArtists.SelectedIndex = 0;
            //make top of listbox visible and select similar artists tab unless last searches are shown
            ScrollViewer scrollViewer = GUIUtils.FindVisualChild<ScrollViewer>(listSimilarArtists);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
            // Unlike the command, this does not pull the view away from the last-searches tab when
            // that tab is showing.
            if (!tabLastSearches.IsSelected)
            {
                tabSimilarArtists.IsSelected = true;
            }
        }

        private void artists_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox list = e.Source as ListBox;
            
            // The double-click event needs a selected item whose realized container contains the
            // clicked element. Double-clicks on empty space or the scrollbar, or on an item with
            // no generated container, raise no double-click event.
            if (list.SelectedItem != null)
            {
                DependencyObject source = e.OriginalSource as DependencyObject;
                if (source != null)
                {
                    ListBoxItem listboxItem = list.ItemContainerGenerator.ContainerFromItem(list.SelectedItem) as ListBoxItem;
                    if (listboxItem != null && listboxItem.IsAncestorOf(source))
                    {
                        RaiseArtistsDoubleClickedEvent(list.SelectedItem);
                    }
                }
            }
            // The selection event is raised for every double-click, whether or not the
            // double-click event fired.
            RaiseArtistSelectionChangedEvent(list.SelectedItems, new object[] { }, list);
        }
        /// <summary>
        /// Marking the event handled cancels the context menu for a list with nothing selected.
        /// Senders that are not a ListBox are left alone.
        /// </summary>
        private void context_MenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListBox list = sender as ListBox;
            if (list == null)
            {
                return;
            }
            if (list.SelectedItems.Count == 0)
            {
                e.Handled = true;
            }
        }
        
        #endregion UI event handlers

        #region public methods
        /// <summary>
        /// Tabs are checked in a fixed order, and the first selected one wins. Null is returned
        /// when no tab is selected, so callers must handle a missing list.
        /// </summary>
        public ListBox GetCurrentlyActiveList()
        {
            if (tabTopArtists.IsSelected)
            {
                return listTopArtists;
            }
            else if (tabSimilarArtists.IsSelected)
            {
                return listSimilarArtists;
            }
            else if (tabLastSearches.IsSelected)
            {
                return listLastSearchedArtists;
            }
            else if (tabGenre.IsSelected)
            {
                return listArtistsOfGenre;
            }
            else if (tabMusicCollection.IsSelected)
            {
                return listMusicCollection;
            }
            return null;
        }
        #endregion public methods
    }
}
