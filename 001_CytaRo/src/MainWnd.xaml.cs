/*
 * Runs the main WPF window, which hosts WPF tab objects and wrapped unmanaged dialogs, switches
 * between four layouts (tabs and MP, MP only, tabs only, MO), applies skins, resizes from custom
 * top and bottom borders, toggles full screen and forwards button clicks to an
 * IWpfGuiEventsHandler. The constructor builds the WPF tabs and the skinnable list. The host then
 * supplies data models through the AddDataModel overloads, adds unmanaged dialogs through
 * AddChildren, calls LoadSkin and finally OnMainWndLoaded to restore the saved layout. The first
 * LoadSkin creates m_skinHelper and caches the width used by each layout, and setVisibilityState,
 * the height adjustment and the splitter code depend on both. Window_Loaded sets the DPI ratios
 * that the size arithmetic uses. Several public entry points post their work through
 * Dispatcher.BeginInvoke instead of running it directly.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using BelsaTra.RSControls;
using BelsaTra.Utils;
using ManagedInterfaces;
using SearchMusic;

namespace CytaRo
{
    /// <summary>
    /// Interaction logic for MainWnd.xaml
    /// </summary>
    public partial class MainWnd : Window
    {
        /// <summary>
        /// Parameterless delegate type used to wrap the lambdas passed to Dispatcher.BeginInvoke,
        /// which needs a concrete Delegate rather than a bare lambda.
        /// </summary>
        private delegate void VoidDelegate();

        // datamodel
        IWpfGuiEventsHandler guiEventsHandler = null;
        /// <summary>
        /// Null until the first LoadSkin creates it, and never replaced afterwards.
        /// setVisibilityState, AdjustMainWndHeightBasedOnBottomFolding and the splitter handlers
        /// call into it without a null check, so LoadSkin has to run before them;
        /// UpdateMainWndRegion alone tolerates null.
        /// </summary>
        private CMainWndSkinHelper m_skinHelper = null;

        //
        // --------- BEGIN Border resize ---------
        //

        bool m_bResizing = false;
        /// <summary>
        /// Height of the top and bottom bands, in window units, in which HitTest reports a resize
        /// edge. It is re-read from the skin on every LoadSkin, and with 0 no point can fall inside
        /// either band.
        /// </summary>
        int m_nResizeMargin = 0;
        /// <summary>
        /// Edge grabbed at mouse down; Resize reads it while dragging and OnLButtonUp resets it to
        /// htNone.
        /// </summary>
        enumHitTest m_hitTest;


        //
        // --------- BEGIN Layout ---------
        //
        private enumMainVisibilityStates currentState = enumMainVisibilityStates.mvsTabsAndMP;
        /// <summary>
        /// State that was active before the last effective call to setVisibilityState.
        /// switchTormeraFace(false) returns to it, and SaveWindowState reports it while MO is
        /// showing.
        /// </summary>
        private enumMainVisibilityStates previousState = enumMainVisibilityStates.mvsTabsAndMP;

        // full screen stuff
        public bool m_bFullScreen = false;

        // data model
        private ISearchMusicDataModel searchMusicDataModel = null;
        /// <summary>
        /// Kept only so the artist browser window can be created lazily, and stopped in
        /// stopBeforeClosing.
        /// </summary>
        private BelsaTra.ArtistBrowser.DataModelInterface dataModelArtistBrowser = null;

        // artist browser
        private CytaRo.ArtistBrowser.ArtistBrowserWindow artistBrowserWindow = null;

        /// <summary>
        /// Passed by onRelayout to whichever tab becomes active, while the tab being left gets
        /// null.
        /// </summary>
        PostProcessing.IPPQCountersStatus ppqCountersDataModel = null;
        /// <summary>
        /// Passed to every DlgRecTimerList; OpenAddRipJobDlg writes the selected server id into it
        /// first, so it must be set before either dialog opens.
        /// </summary>
        private AutoRip.IAutoRipDataModel autoRipData = null;
        PluginsManager.IImpedimentQueueDataModel impedimentQueueData = null;

        /// <summary>
        /// Holds the basic or advanced view flag, which SwitchEncodingProfilesView writes back on
        /// every switch.
        /// </summary>
        private EncodingProfiles.IEncodingProfilesDataModel epDataModel = null;

        private List<TabTypes> allTabTypes = new List<TabTypes>();
        /// <summary>
        /// Maps each tab type to its tab. The constructor adds the WPF tabs; AddChildren then fills
        /// every other type except TT_UNDEFINED with one shared MFCTormeraTab, so after it several
        /// keys can point to the same object. The indexer lookups in searchForArtist, AddDataModel
        /// and OverwriteSpecialPartnerLabels throw KeyNotFoundException when the key is still
        /// absent.
        /// </summary>
        private Dictionary<TabTypes, ITormeraTab> allMainTabs = new Dictionary<TabTypes, ITormeraTab>();

        // skinable controls
        private List<ISkinnable> allSkinnables = new List<ISkinnable>();
        /// <summary>
        /// Every MFCTabDlg created in AddChildren, kept so MainWnd_Closing can dispose them.
        /// </summary>
        private List<MFCTabDlg> tabsList = new List<MFCTabDlg>();

        /// <summary>
        /// Created in OnMainWndLoaded; the ten-second timer started there calls Init on it at each
        /// tick.
        /// </summary>
        private ImpedimentsWindow m_ImpedimentsWnd;

        // main window dims
        double sizeTab;
        /// <summary>
        /// Window widths for each layout, set once in the first LoadSkin. Example: Width 1000,
        /// gridLeftFrame 600, borders 5 and 5, DPI ratio 1 gives sizeFull 1000, sizeMOP 1000,
        /// sizeTab 610, sizeMP 400 and posChangeMP 600.
        /// </summary>
        double sizeMP;
        double sizeFull;
        double sizeMOP;
        /// <summary>
        /// setVisibilityState moves Left by this amount when going between mvsTabsAndMP and
        /// mvsMPOnly, so the right edge keeps its place while the left frame appears or disappears.
        /// </summary>
        double posChangeMP; // position change after pressing MP hide/show button
        // skin related styles, this dictionary will be added to Application's resources
        // we keep this variable so we can delete it from resources when we switch the skin
        private System.Windows.ResourceDictionary rdSkinRelatedStyles = null;

        /// <summary>
        /// Starts at the enum's default value and changes only in onRelayout; openArtistBrowser
        /// passes it to the artist browser so its default action follows the visible tab.
        /// </summary>
        private TabTypes activeTabType;
        /// <summary>
        /// Set in AddChildren only when a non-null MO dialog is passed.
        /// </summary>
        private IUnmanagedDialogWrapper moWrapper;
        
        /// <summary>
        /// Cleared whenever updateBuyNowButtonState_Impl receives a negative state;
        /// updateButtonsStates hides buttonUpgrade while it is false.
        /// </summary>
        private bool allowUpgradeButton = true;
        
        // while buttons "hide player", "hide tabs" are clicked, main window is still resizable
        // so if the button "maximize" is clicked to change the status to fullscreen, the main window should return 
        // to don't show tabs/don't show player state, thus the button "maximize" should not be visible anymore. This method handles this case.
        void updateButtonsStates()
        {
            // In full screen all four show/hide buttons are hidden, and the early return leaves
            // buttonUpgrade with whatever visibility it had before.
            if (m_bFullScreen)
            {
                buttonShowTabs.Visibility = Visibility.Hidden;
                buttonHideTabs.Visibility = Visibility.Hidden;
                buttonShowMP.Visibility = Visibility.Hidden;
                buttonHideMP.Visibility = Visibility.Hidden;

                return;
            }

            // One show/hide pair per state: in tabs-and-MP both hide buttons show, in MP only just
            // show-tabs, in tabs only just show-MP. In mvsMPOnly buttonUpgrade is hidden whatever
            // allowUpgradeButton says.
            switch (currentState)
            {
                case enumMainVisibilityStates.mvsTabsAndMP:
                    buttonShowTabs.Visibility = Visibility.Hidden;
                    buttonHideTabs.Visibility = Visibility.Visible;
                    buttonShowMP.Visibility = Visibility.Hidden;
                    buttonHideMP.Visibility = Visibility.Visible;

                    buttonUpgrade.Visibility = allowUpgradeButton ? Visibility.Visible : Visibility.Hidden;
                    break;
                case enumMainVisibilityStates.mvsMPOnly:
                    buttonShowTabs.Visibility = Visibility.Visible;
                    buttonHideTabs.Visibility = Visibility.Hidden;
                    buttonShowMP.Visibility = Visibility.Hidden;
                    buttonHideMP.Visibility = Visibility.Hidden;

                    buttonUpgrade.Visibility = Visibility.Hidden;
                    break;
                case enumMainVisibilityStates.mvsTabsOnly:
                    buttonShowTabs.Visibility = Visibility.Hidden;
                    buttonHideTabs.Visibility = Visibility.Hidden;
                    buttonShowMP.Visibility = Visibility.Visible;
                    buttonHideMP.Visibility = Visibility.Hidden;

                    buttonUpgrade.Visibility = allowUpgradeButton ? Visibility.Visible : Visibility.Hidden;
                    break;
                // In MO none of the four buttons is visible, so the buttons handled in this window
                // can't leave MO; switchTormeraFace or full screen has to be used.
                case enumMainVisibilityStates.mvsMO:
                    buttonShowTabs.Visibility = Visibility.Hidden;
                    buttonHideTabs.Visibility = Visibility.Hidden;
                    buttonShowMP.Visibility = Visibility.Hidden;
                    buttonHideMP.Visibility = Visibility.Hidden;

                    buttonUpgrade.Visibility = allowUpgradeButton ? Visibility.Visible : Visibility.Hidden;
                    break;

                default:
            		break;
            }
        }

        // ---------------------------------------------------------------------
        private void setVisibilityState(enumMainVisibilityStates newState)
        {
            // Returning early keeps previousState untouched, so asking for MO twice still lets
            // switchTormeraFace(false) go back to the state in use before MO.
            if (currentState == newState)
                return;

            // Both fields are written before anything else, so ApplyCorners and the switch below
            // already see the new state.
            previousState = currentState;
            currentState = newState;

            // for changing windows width
            double newWidth = this.Width,
                   deltaXChanged = 0;

            // A horizontal shift happens only between mvsTabsAndMP and mvsMPOnly, the only pair in
            // which the left frame changes and the window keeps the MP on the right. Example: Left
            // 200, posChangeMP 600; hiding the tabs narrows the window to sizeMP and moves Left to
            // 800.
            if (currentState == enumMainVisibilityStates.mvsMPOnly && previousState == enumMainVisibilityStates.mvsTabsAndMP)
            {
                deltaXChanged = posChangeMP;
            }
            else if (currentState == enumMainVisibilityStates.mvsTabsAndMP && previousState == enumMainVisibilityStates.mvsMPOnly)
            {
                deltaXChanged = -posChangeMP;
            }

            // The window stays 5000 units above its place while width, Left and layout change; the
            // block at the end of the method moves it back under the same deltaXChanged test, so
            // the two moves always pair up.
            if (deltaXChanged != 0)
            {
                // move MainWnd far away
                this.Top -= 5000;
            }

            // Corners are applied for the new state before the grids are shown or collapsed;
            // m_skinHelper must already exist.
            m_skinHelper.ApplyCorners(currentState);

            switch (currentState)
            {
                case enumMainVisibilityStates.mvsTabsAndMP:

                    // tabs on
                    gridLeftFrame.Visibility = Visibility.Visible;

                    // MP on
                    gridMOPWrapper.Visibility = Visibility.Visible;

                    // Button TAB SHOW MP HIDE on
                    gridTitleLeft.Visibility = Visibility.Visible;

                    // BottlomLeftPart on
                    borderBottomLeft.Visibility = Visibility.Visible;

                    // MainWnd On
                    newWidth = sizeFull;
                    break;
                case enumMainVisibilityStates.mvsMPOnly:
                    // tabs off
                    gridLeftFrame.Visibility = Visibility.Collapsed;

                    //MP on
                    gridMOPWrapper.Visibility = Visibility.Visible;

                    // Button TAB SHOW MP HIDE off
                    gridTitleLeft.Visibility = Visibility.Collapsed;

                    // BottlomLeftPart off
                    borderBottomLeft.Visibility = Visibility.Collapsed;

                    // MainWnd On
                    newWidth = sizeMP;
                    break;
                case enumMainVisibilityStates.mvsTabsOnly:
                    // Tabs On
                    gridLeftFrame.Visibility = Visibility.Visible;

                    //MP off
                    gridMOPWrapper.Visibility = Visibility.Collapsed;

                    // Button TAB SHOW MP HIDE on
                    gridTitleLeft.Visibility = Visibility.Visible;

                    // BottlomLeftPart on
                    borderBottomLeft.Visibility = Visibility.Visible;

                    // MainWnd On
                    newWidth = sizeTab;
                    break;
                // MO collapses the tabs like mvsMPOnly but keeps the title-left and bottom-left
                // parts, and uses sizeMOP, which LoadSkin sets equal to sizeFull.
                case enumMainVisibilityStates.mvsMO:
                    // tabs off
                    gridLeftFrame.Visibility = Visibility.Collapsed;

                    //MP on
                    gridMOPWrapper.Visibility = Visibility.Visible;

                    // Button TAB SHOW MP HIDE on
                    gridTitleLeft.Visibility = Visibility.Visible;

                    // BottlomLeftPart on
                    borderBottomLeft.Visibility = Visibility.Visible;

                    // MainWnd On
                    newWidth = sizeMOP;
                    break;
            }

            //don't change Window's width if the application is in full screen mode
            if (!m_bFullScreen && newWidth != this.Width)
            {
                // Width changes only outside full screen and only when it differs, and the window
                // region is recomputed straight after because the region follows the window size.
                this.Width = newWidth;
                UpdateMainWndRegion();

                // move MainWnd along left border
                // to keep the same distance from the right border
                if (deltaXChanged != 0)
                {
                    // The shift sits inside the width branch, so in full screen, or when the width
                    // is already right, Left is not moved.
                    this.Left += deltaXChanged;
                }
            }

            // Button visibility is refreshed for the new state before the layout pass.
            updateButtonsStates();

            // Forces a synchronous layout pass so the new size and visibility are measured before
            // the window is moved back.
            this.UpdateLayout();

            if (deltaXChanged != 0)
            {
                // return MainWnd back
                this.Top += 5000;
            }
        }
        //
        // --------- END Layout ---------
        //

        private void buttonShowHideMP_Click(object sender, RoutedEventArgs e)
        {
            // The MP button only toggles between mvsTabsAndMP and mvsTabsOnly; in any other state
            // a click does nothing.
            switch (currentState)
            {
                case enumMainVisibilityStates.mvsTabsAndMP:
                    setVisibilityState(enumMainVisibilityStates.mvsTabsOnly);
                    break;
                case enumMainVisibilityStates.mvsTabsOnly:
                    setVisibilityState(enumMainVisibilityStates.mvsTabsAndMP);
                    break;
                default:
                    break;
            }
        }

        private void buttonShowHideTabs_Click(object sender, RoutedEventArgs e)
        {
            // The tabs button only toggles between mvsTabsAndMP and mvsMPOnly; other states ignore
            // it.
            switch (currentState)
            {
                case enumMainVisibilityStates.mvsTabsAndMP:
                    setVisibilityState(enumMainVisibilityStates.mvsMPOnly);
                    break;
                case enumMainVisibilityStates.mvsMPOnly:
                    setVisibilityState(enumMainVisibilityStates.mvsTabsAndMP);
                    break;
                default:
                    break;
            }
        }

        public bool isFaceMO()
        {
            return enumMainVisibilityStates.mvsMO == currentState;
        }

        /// <summary>
        /// Passing true enters MO. Passing false goes to previousState even when MO isn't active,
        /// which swaps the two most recent states, for example from tabs only back to tabs and MP.
        /// </summary>
        public void switchTormeraFace(bool showMO)
        {
            if (showMO)
            {
                setVisibilityState(enumMainVisibilityStates.mvsMO);
            }
            else
            {
                setVisibilityState(previousState);
            }
        }

        public void showUpdateButton(bool show)
        {
            buttonUpdate.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        public void searchForArtist(string artist)
        {
            // The as cast yields null when the search slot holds the shared MFCTormeraTab, and the
            // request is then dropped.
            TabSearch ts = allMainTabs[TabTypes.TT_SEARCH] as TabSearch;
            if (null != ts)
                ts.searchForArtist(artist);
        }

        public void searchForTracks(string track)
        {
            TabSearch ts = allMainTabs[TabTypes.TT_SEARCH] as TabSearch;
            if (null != ts)
                ts.searchForTracks(track);
        }

        public void AddDataModel(Podcasts.IPodcastsDataModel model)
        {
            // Same pattern as the search lookups: nothing happens when the podcasts slot holds a
            // tab other than TabPodcasts.
            TabPodcasts tp = allMainTabs[TabTypes.TT_PODCASTS] as TabPodcasts;
            if (null != tp)
                tp.SetDataModel(model);
        }

        /// <summary>
        /// The host picks an overload by the static type of the model it passes; this overload also
        /// hands the model to the search tab straight away.
        /// </summary>
        public void AddDataModel(SearchMusic.ISearchMusicDataModel model)
        {
            // save for searchForTrack/searchForArtist actions
            searchMusicDataModel = model;

            TabSearch ts = allMainTabs[TabTypes.TT_SEARCH] as TabSearch;
            if (null != ts)
                ts.SetDataModel(model);
        }

        // save datamodel for artist browser
        public void AddDataModel(BelsaTra.ArtistBrowser.DataModelInterface model)
        {
            // Only stored here; the artist browser window is built from it on the first
            // openArtistBrowser.
            dataModelArtistBrowser = model;
        }

        // artist browser
        public void openArtistBrowser(string searchForSimilarArtists)
        {
            // The window is created once and reused on later calls. When no artist browser model
            // has been supplied yet the call returns without showing anything.
            if (null == artistBrowserWindow)
            {
                if (null == dataModelArtistBrowser)
                {
                    return;
                }
                artistBrowserWindow = new CytaRo.ArtistBrowser.ArtistBrowserWindow(dataModelArtistBrowser);
            }

            // The default action is refreshed on every call, because the active tab may have
            // changed since the window was created.
            artistBrowserWindow.SetDefaultActionBasedOnTab(activeTabType);
            artistBrowserWindow.PopUp();
            // an artist given: show the artists similar to it
            if (!string.IsNullOrEmpty(searchForSimilarArtists))
                artistBrowserWindow.artistViewControl.OnSimilarArtists(searchForSimilarArtists);
        }

        /// <summary>
        /// Reduces the layout to three flags for the handler. mvsTabsAndMP gives all false,
        /// mvsMPOnly sets only isMPVisible, mvsTabsOnly sets only areTabsVisible. In MO the flags
        /// describe previousState and isMOActive is true; for example MO entered from MP-only gives
        /// (true, false, true).
        /// </summary>
        private void SaveWindowState()
        {
            if (null != guiEventsHandler)
            {
                bool isMOActive = false;
                bool areTabsVisible = false;
                bool isMPVisible = false;
                enumMainVisibilityStates appState = currentState;
                
                if (currentState == enumMainVisibilityStates.mvsMO)
                {
                    appState = previousState;
                    isMOActive = true;
                }

                if (enumMainVisibilityStates.mvsMPOnly == appState)
                {
                    isMPVisible = true;
                }
                else if (enumMainVisibilityStates.mvsTabsOnly == appState)
                {
                    areTabsVisible = true;
                }

                guiEventsHandler.SaveAppWindowState(isMOActive, areTabsVisible, isMPVisible);
            }
        }

        /// <summary>
        /// Shutdown order: the artist browser window is closed before its data model is stopped,
        /// every tab is notified, and the window state is saved last. The shared MFCTormeraTab sits
        /// under several keys, so it receives OnStopBeforeClosing once per key.
        /// </summary>
        public void stopBeforeClosing()
        {
            Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.stopBeforeClosing() - begin");

            if (null != artistBrowserWindow)
            {
                artistBrowserWindow.Close();
                artistBrowserWindow = null;
            }
            if (null != dataModelArtistBrowser)
            {
                dataModelArtistBrowser.Stop();
                dataModelArtistBrowser = null;
            }

            foreach (KeyValuePair<TabTypes, ITormeraTab> kv in allMainTabs)
            {
                kv.Value.OnStopBeforeClosing();
            }

            SaveWindowState();

            Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.stopBeforeClosing() - end");
        }

        public void AddDataModel(PostProcessing.IPPQCountersStatus countersStatus)
        {
            ppqCountersDataModel = countersStatus;
        }

        /// <summary>
        /// Editing is enabled or disabled on the basic and the advanced grid together, so switching
        /// views keeps the same setting.
        /// </summary>
        public void enableProfileEditing(bool enable)
        {
            gridBasicEncodingProfiles.enableProfileEditing(enable);
            gridAdvancedEncodingProfiles.enableProfileEditing(enable);
        }

        public void AddDataModel(AutoRip.IAutoRipDataModel data)
        {
            autoRipData = data;
        }

        public void AddDataModel(PluginsManager.IImpedimentQueueDataModel data)
        {
            impedimentQueueData = data;
        }

        /// <summary>
        /// Both grids get the model before the view switch, which reads the model's stored flag and
        /// writes the same value back.
        /// </summary>
        public void AddDataModel(EncodingProfiles.IEncodingProfilesDataModel model)
        {
            epDataModel = model;
            gridBasicEncodingProfiles.setDataModel(model);
            gridAdvancedEncodingProfiles.setDataModel(model);
            SwitchEncodingProfilesView(model.IsAdvancedView);
        }

        /// <summary>
        /// Expects the handler, the tab types to create as WPF tabs, and the factory those tabs
        /// receive. The handler is stored and given to Help before InitializeComponent, so it is in
        /// place when the XAML elements are created.
        /// </summary>
        public MainWnd(IWpfGuiEventsHandler guiHandler, List<TabTypes> visibleTabsTypes, GlobalPlayer.ISharedControlsFactory gpFactory)
        {
            Logger.Instance().WriteLog(LogLevels.llCritical, "MainWnd constructor start.");
            using (StopWatchNET stopWatch = new StopWatchNET("MainWnd"))
            {
            guiEventsHandler = guiHandler;

            Help.wpfGuiEventHandler = guiHandler;
            InitializeComponent();

            // Hidden from the taskbar from the start; buttonExit_Click sets the same value again
            // when minimizing.
            ShowInTaskbar = false;

            // make window movable by dragging the top edge with mouse
            gridTitleLeft.MouseLeftButtonDown += gridTabsTop_MouseLeftButtonDown;
            gridTitleRight.MouseLeftButtonDown += gridTabsTop_MouseLeftButtonDown;

            // The tunneling Preview event lets the border resize check see a click before any
            // child control handles it.
            PreviewMouseLeftButtonDown += OnLButtonDown;
            MouseLeftButtonUp += OnLButtonUp;
            MouseMove += Resize;

            PreviewKeyDown += MainWnd_PreviewKeyDown;

            // The maximize button starts in state 1; ToggleFullScreen flips it between 0 and 1 on
            // each switch.
            buttonMaximize.SetState(1);

            //This is needed to avoid main window flicking at startup.
            Top = -1000;

            //create tab objects needed for switching
            foreach (TabTypes tt in visibleTabsTypes)
            {
                ITormeraTab tab = null;
                // Only podcasts and search get WPF tabs here; other types are skipped and filled
                // later by AddChildren with the shared MFC tab.
                switch (tt)
                {
                    case TabTypes.TT_PODCASTS:
                        tab = new TabPodcasts(gridMainTabs, gridStatusTabs,
                            new RoutedEventHandler(buttonShowPPQ_Click), gpFactory);
                        break;
                    case TabTypes.TT_SEARCH:
                        tab = new TabSearch(gridMainTabs, gridStatusTabs,
                            new RoutedEventHandler(buttonShowPPQ_Click), gpFactory);
                        break;
                    default:
                        break;
                }

                if (null != tab)
                {
                    // The key comes from tab.TabType(), not from tt. A repeated type overwrites
                    // the dictionary entry but is still appended to allSkinnables.
                    allMainTabs[tab.TabType()] = tab;
                    allSkinnables.Add(tab);
                }
            }
            // The two encoding profile grids are skinned with the tabs, and each has a switch
            // button that shows the other view.
            allSkinnables.Add(gridBasicEncodingProfiles);
            gridBasicEncodingProfiles.buttonSwitchMode.Click += (object sender, RoutedEventArgs e) => {
                SwitchEncodingProfilesView(true);
            };
            allSkinnables.Add(gridAdvancedEncodingProfiles);
            gridAdvancedEncodingProfiles.gridMetaProfiles.buttonSwitchMode.Click += (object sender, RoutedEventArgs e) => {
                SwitchEncodingProfilesView(false);
            };

            // The monitor is only prepared here; StartThreadMonitor has to be called separately to
            // run it.
            SetupThreadMonitor();
            } // using stopwatch
            Logger.Instance().WriteLog(LogLevels.llCritical, "MainWnd constructor end.");
        }

        /// <summary>
        /// Stores the view flag, shows one encoding profile grid and collapses the other. Going
        /// back to basic first lets the model prompt about saving the current temporary meta
        /// profile. The height is then recalculated, because the advanced grid adds height, and the
        /// splitter check is queued at Loaded priority so it reads ActualHeight values after layout
        /// has run.
        /// </summary>
        private void SwitchEncodingProfilesView(bool advancedView)
        {
            if (null != epDataModel)
            {
                epDataModel.IsAdvancedView = advancedView;
            }

            if (advancedView)
            {
                gridAdvancedEncodingProfiles.Visibility = Visibility.Visible;
                gridBasicEncodingProfiles.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (null != epDataModel)
                {
                    epDataModel.promptUserToSaveCurrentTempMetaProfileIfNeeded();
                }

                gridBasicEncodingProfiles.Visibility = Visibility.Visible;
                gridAdvancedEncodingProfiles.Visibility = Visibility.Collapsed;
            }

            AdjustMainWndHeightBasedOnBottomFolding(false);
            this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
            {
                AjustSplitterPositionAfterWindowResize();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs every ten seconds from the timer started in OnMainWndLoaded.
            m_ImpedimentsWnd.Init();
        }

        // close main window asynchrounously, to be used by collection panel at the end of its execution
        public void DelayClose()
        {
            // Posting the Close lets the caller's current handler finish before the window starts
            // closing.
            this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
            {
                Close();
            }));
        }

        private void gridTabsTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging is disabled in full screen, and the pressed-state check ignores events
            // raised after the button was already released.
            if (!m_bFullScreen && e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        public void MainWnd_Closing(object sender, CancelEventArgs e)
        {
        	Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.MainWnd_Closing() - begin");

            // The thread monitor stops even when another handler has cancelled the close; the
            // dialogs below are disposed only when the close goes ahead.
            StopThreadMonitor();

            // e.Cancel reflects only the handlers that ran before this one.
            if (e.Cancel)
            {
        	   return;
            }

		    foreach (MFCTabDlg mtd in tabsList)
		    {
			    mtd.Dispose();
		    }

        	Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.MainWnd_Closing() - end");
        }

        /// <summary>
        /// Restores the saved layout inside ExceptionHelper.Execute, then the PPQ height and
        /// visibility, then creates the impediments window. impedimentQueueData must have been
        /// supplied through AddDataModel before this call, because Init is called on it directly.
        /// </summary>
        public void OnMainWndLoaded(enumMainVisibilityStates lastAppState, int lastPPQHeight, bool isPPQVisible)
        {
            BelsaTra.ExceptionHelper.Execute(delegate
            {
                setVisibilityState(lastAppState);
            });

            // The saved height is an int, matching what GetPPQGridHeight returns.
            gridPostProcessing.Height = lastPPQHeight;

            ShowPPQDialog(isPPQVisible);

            m_ImpedimentsWnd = new ImpedimentsWindow(this);

            impedimentQueueData.Init();

            // following fixes problem that sometimes progress bar doesn't get filled up fully
            // also that we need to rebind a few values
            m_ImpedimentsWnd.DataContext = impedimentQueueData;

            // The timer is held only in a local variable; its Tick handler calls Init on
            // m_ImpedimentsWnd every ten seconds.
            System.Windows.Threading.DispatcherTimer dt = new System.Windows.Threading.DispatcherTimer();

            dt.Tick += new EventHandler(dispatcherTimer_Tick);
            dt.Interval = new TimeSpan(0, 0, 10);
            dt.Start();
        }

        /// <summary>
        /// The first call creates the skin helper and caches the layout widths; every call
        /// refreshes the resize margin, region, bitmaps, corners and controls, replaces the skin
        /// style dictionary and then skins each ISkinnable. Timings go to the log. The method
        /// returns true whenever it reaches the end; only style loading errors are caught.
        /// </summary>
        public bool LoadSkin(BelsaTra.SkinParser.CSkin skin, string commonSection, string specificViewSection)
        {
            DateTime saveTime = DateTime.Now;
            long before = saveTime.Ticks;

            // use using blocks to make sure stopwatch gets disposed which has to call destructor
            // which otherwise won't get called if method exited before due to exception or not
            using (StopWatchNET swMain = new StopWatchNET("MainWnd LoadSkin Main"))
            {
            if (m_skinHelper == null)
            {
                m_skinHelper = new CMainWndSkinHelper(this);

                // initialize grid sizes information that needs to be cached
                m_skinHelper.InitGridSizes(skin, specificViewSection, commonSection);

                // These values must be updated here and not in the constructor
                // since it seems that MainWnd's width is not definitive
                // at this level and can be changed somewhere else in it's own code...
                sizeFull = this.Width;
                sizeMOP = sizeFull;
                // Widths use whatever dpiXRatioMain holds at this call, which is 1 until
                // Window_Loaded sets it.
                sizeTab = (gridLeftFrame.Width + borderLeft.Width + borderRight.Width) * dpiXRatioMain;
                sizeMP = sizeFull - gridLeftFrame.Width * dpiXRatioMain;
                posChangeMP = gridLeftFrame.Width * dpiXRatioMain;
            }

            //this should always be up to date with current skin
            m_nResizeMargin = m_skinHelper.GetResizeMargin(skin, commonSection);

            m_skinHelper.InitWindowRegionInfo(skin, commonSection);

            m_skinHelper.CacheBitmaps(skin, commonSection);
            m_skinHelper.SkinMainWnd(skin, specificViewSection, commonSection);

            // Corners are reapplied for the current layout, so a new skin matches the state the
            // window is already in.
            m_skinHelper.ApplyCorners(currentState);
            m_skinHelper.SkinControls(skin);

            UpdateMainWndRegion();

            Thickness m = buttonShowTabs.Margin;
            // The left margin is cut to 0 and subtracted from the right. Example: (10, 2, 30, 2)
            // becomes (0, 2, 20, 2).
            buttonShowTabs.Margin = new Thickness(0, m.Top, m.Right-m.Left, m.Bottom);

            // Update Binding
            UpdateBindings();
            } // using stopwatch swMain block

            // Elapsed ticks are turned into milliseconds and then seconds with three decimals.
            // Example: 15,000,000 ticks is 1500 ms and is logged as 1.500.
            Logger.Instance().WriteLog(LogLevels.llCritical, (String)("[SkinTiming] MainWnd time: " + ((DateTime.Now.Ticks - before) * 1.0 / TimeSpan.TicksPerMillisecond / 1000.0).ToString("0.000")));

            {
            DateTime saveTime2 = DateTime.Now;
            long before2 = saveTime2.Ticks;
            try
            {
                // The old dictionary is removed from the application's resources, where the new
                // one is added.
                if (null != rdSkinRelatedStyles)
                {
                    System.Windows.Application.Current.Resources.MergedDictionaries.Remove(rdSkinRelatedStyles);
                }
                // The style file path is the template path, then a styles folder, then the skin
                // name with a .xaml extension.
                string path = System.IO.Path.Combine(skin.GetTemplatePath(), @"styles");
                path = System.IO.Path.Combine(path, skin.GetSkinName() + @".xaml");
                using (XmlReader styleReader = XmlReader.Create(path))
                {
                    // XamlReader.Load returns object; the cast throws InvalidCastException when
                    // the root element is not a ResourceDictionary, and the catch below handles
                    // that as well.
                    rdSkinRelatedStyles = (System.Windows.ResourceDictionary)XamlReader.Load(styleReader);
                }
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(rdSkinRelatedStyles);
            }
            catch (Exception exp)
            {
                // When the path or XAML fails to load, this happens before the assignment, so the
                // earlier styles stay in place. LoadSkin still returns true.
                Logger.Instance().WriteLog(LogLevels.llError, "TEST load styles resource dictionary error: " + exp.Message);
                MessageBox.Show(exp.Message, "TEST load styles resource dictionary error");
            }

            Logger.Instance().WriteLog(LogLevels.llCritical, (String)("[SkinTiming] AE time: " + ((DateTime.Now.Ticks - before2) * 1.0 / TimeSpan.TicksPerMillisecond / 1000.0).ToString("0.000")));

            using (StopWatchNET swTabs = new StopWatchNET("MainWnd LoadSkin Tabs"))
            {
            // Skin the wpf controls
            foreach (ISkinnable sk in allSkinnables)
            {
                DateTime saveTime3 = DateTime.Now;
                long before3 = saveTime3.Ticks;

                sk.LoadSkin(skin);

                ITormeraTab tab = sk as ITormeraTab;
                string tabName = (tab == null) ? "??" : (tab.TabType().ToString());
                Logger.Instance().WriteLog(LogLevels.llCritical, (String)("[SkinTiming] WPF tab =" + tabName + "= time: " + ((DateTime.Now.Ticks - before3) * 1.0 / TimeSpan.TicksPerMillisecond / 1000.0).ToString("0.000")));
            }
            } // using stopwatch swTabs block

            // Measured from the same start as the first timing, so it covers the whole method.
            Logger.Instance().WriteLog(LogLevels.llCritical, (String)("[SkinTiming] FULL WPF time: " + ((DateTime.Now.Ticks - before) * 1.0 / TimeSpan.TicksPerMillisecond / 1000.0).ToString("0.000")));
            }

            return true;
        }

        public void OverwriteSpecialPartnerLabels(string searchMusicLabel)
        {
            // Replaces the heading text of the search tab's simple view; nothing happens when the
            // search slot holds another kind of tab.
            TabSearch ts = allMainTabs[TabTypes.TT_SEARCH] as TabSearch;
            if (null != ts)
                ts.simpleView.textSimpleViewHeading.Text = searchMusicLabel;
        }

        // Update Binding
        void UpdateBindings()
        {
            // Binds IsEnabled of the stop-all button to the handler's IsStopAllEnabled. SetBinding
            // replaces any earlier binding, so calling it again on each LoadSkin is harmless.
            if (null != guiEventsHandler)
            {
                buttonStopAll.DataContext = guiEventsHandler;
                buttonStopAll.SetBinding(Button.IsEnabledProperty, new System.Windows.Data.Binding("IsStopAllEnabled"));
            }
        }

        /// <summary>
        /// On WM_SIZE two fixes are queued at Loaded priority so they run after WPF has laid out
        /// the new size. handled stays false and zero is returned, so the message is still
        /// processed normally.
        /// </summary>
        IntPtr HwndSourceHookHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (PInvoke.WM_SIZE == msg)
            {
                handled = false;
                this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
                {
                    AjustSplitterPositionAfterWindowResize();
                }), System.Windows.Threading.DispatcherPriority.Loaded);
                this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
                {
                    // keeps main window region aligned with window size
                    UpdateMainWndRegion();
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }

            return IntPtr.Zero;
        }

        public void OnTimer(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads a private Dispatcher field by reflection: a count above 0 means processing is
        /// disabled. It uses CurrentDispatcher, the dispatcher of the calling thread. If the field
        /// is absent GetField returns null, and the resulting exception is caught and traced.
        /// </summary>
        private void LogDispatcherSuspendedState()
        {
            try
            {
                Type type = typeof(System.Windows.Threading.Dispatcher);
                System.Reflection.FieldInfo mockDispatcher = type.GetField("_disableProcessingCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                int disableProcessingCount = (int)mockDispatcher.GetValue(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                bool isSuspended = disableProcessingCount > 0;
                if (isSuspended)
                {
                    System.Diagnostics.Trace.WriteLine("dispatcher processing is suspended");
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("dispatcher processing is enabled");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LogDispatcherSuspendedState: " + ex.ToString());
            }
        }

        public void ShowPPQDialog(bool isVisible)
        {
            // The PPQ buttons on the tabs get the opposite visibility: hidden while the panel
            // shows, visible while it is collapsed.
            Visibility visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            gridPostProcessing.Visibility = visibility;
            // On a netbook-sized screen the splitter stays collapsed even when the panel is shown,
            // so the panel can't be resized there.
            gridPPQSplitter.Visibility = IsNetbook() ? Visibility.Collapsed : visibility;
            SetShowPPQButtonsStates(isVisible ? Visibility.Hidden : Visibility.Visible);
            AdjustMainWndHeightBasedOnBottomFolding(false);
            // The splitter check is queued only when showing, since a collapsed panel has no
            // height to correct.
            if (isVisible)
            {
                this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
                {
                    AjustSplitterPositionAfterWindowResize();
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }
            LogDispatcherSuspendedState();
        }

        private void SetShowPPQButtonsStates(Visibility state)
        {
            foreach (KeyValuePair<TabTypes, ITormeraTab> kv in allMainTabs)
            {
                // Called once per key, so the shared MFC tab receives the call several times.
                kv.Value.SetPPQButtonState(state);
            }
        }

        private void buttonShowPPQ_Click(object sender, RoutedEventArgs e)
        {
        	if (null != guiEventsHandler)
        	{
                // The PPQ button on every tab ends up here; the handler decides what the click
                // does.
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_PPQ, 0, 0);
        	}
        }

        /// <summary>
        /// Switches the active tab on the UI thread. When old and new resolve to the same object,
        /// including two types both held by the shared MFC tab or both missing, activation and PPQ
        /// counters are left alone. The new tab is activated before the old one is deactivated, and
        /// the PPQ counters move from old to new.
        /// </summary>
        private void onRelayout(TabTypes newTabType)
        {
            ITormeraTab oldTab = null, newTab = null;
            if (allMainTabs.ContainsKey(activeTabType))
                oldTab = allMainTabs[activeTabType];
            if (allMainTabs.ContainsKey(newTabType))
                newTab = allMainTabs[newTabType];

            // no need to switch tabs, because old tab is new tab
            if (newTab != oldTab)
            {
                if (null != artistBrowserWindow)
                {
                    artistBrowserWindow.SetDefaultActionBasedOnTab(newTabType);
                }

                if (null != newTab)
                    newTab.OnActivated(true);
                if (null != oldTab)
                    oldTab.OnActivated(false);

                // remove PPQ data from current tab
                if (null != oldTab)
                    oldTab.SetPPQCounters(null);

                // set PPQ data to new tab
                if (null != newTab)
                    newTab.SetPPQCounters(ppqCountersDataModel);
            }

            activeTabType = newTabType;
            // The convert check box in the encoding profile grids is shown on every tab except
            // TT_CONVERT.
            showEPConvertCheckBox(TabTypes.TT_CONVERT != newTabType);

            // A type with no tab gives a status height of 0, which collapses the status area.
            double newStatusHeight = 0;
            if (newTab != null)
                newStatusHeight = newTab.StatusDialogHeight();

            if (newStatusHeight != gridStatusTabs.Height)
            {
                gridStatusTabs.Height = newStatusHeight;
            }

            // Runs after the status height change so the minimum height includes it.
            AdjustMainWndHeightBasedOnBottomFolding(false);
        }

        public void relayout(TabTypes newTabType)
        {
            // Posted at Normal priority so callers on any thread, or inside other callbacks, get
            // the switch deferred to the UI thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new VoidDelegate(() =>
            {
                onRelayout(newTabType);
            }));
        }

        // ---------------------------------------------------------------------
        public void AddChildren(IUnmanagedDialogWrapper tabButtons, IUnmanagedDialogWrapper tabsMain, IUnmanagedDialogWrapper ppq, IUnmanagedDialogWrapper tabsStatus, IUnmanagedDialogWrapper mo)
        {
            // NOTE: MFC controls may not be loaded
            // before main wnd it self is loaded
            // Otherwise MFC control throws a bunch of "an asset has been failed" messages

            MFCTormeraTab mt = new MFCTormeraTab();
                        // One MFCTormeraTab instance stands in for every type that has no WPF tab,
                        // TT_UNDEFINED aside. This has to follow the constructor, otherwise the
                        // WPF tabs' keys would also be filled.
                        foreach (TabTypes tt in System.Enum.GetValues(typeof(TabTypes)))
            {
                if (TabTypes.TT_UNDEFINED != tt && !allMainTabs.ContainsKey(tt))
                allMainTabs[tt] = mt;
            }

            // tab button panel
            MFCTabDlg mtd = new MFCTabDlg(tabButtons);
            // The tab button panel is visible at once; the main and status dialogs start collapsed
            // and are stored in mt.
            gridTabButtons.Children.Add(mtd);
            tabsList.Add(mtd);

            // main tab area
            mtd = new MFCTabDlg(tabsMain);
            mtd.Visibility = Visibility.Collapsed;
            gridMainTabs.Children.Add(mtd);
            tabsList.Add(mtd);
            mt.mainTab = mtd;

            // ppq
            mtd = new MFCTabDlg(ppq);
            // The PPQ dialog is not collapsed itself; its visibility follows gridPostProcessing
            // through ShowPPQDialog.
            tabsList.Add(mtd);
            gridPostProcessing.Children.Add(mtd);

            // status area
            mtd = new MFCTabDlg(tabsStatus);
            mtd.Visibility = Visibility.Collapsed;
            gridStatusTabs.Children.Add(mtd);
            tabsList.Add(mtd);
            mt.statusTab = mtd;

            // mo, when it is not null
            if(null!=mo)
            {
                moWrapper = mo;
                // mo
                mtd = new MFCTabDlg(mo);
                tabsList.Add(mtd);
                gridMOPWrapper.Children.Add(mtd);
            }
        }

        /// <summary>
        /// Adds test buttons that call onRelayout directly, a button that toggles MO, and two red
        /// check boxes that drive the convert check box and mirror each other.
        /// </summary>
        public void AddControls4TestApp()
        {
            Button b1 = new Button();
            b1.Content = "PODCASTS";
            b1.Click += (object sender, RoutedEventArgs e) => {
                onRelayout(TabTypes.TT_PODCASTS);
            };
            b1.Margin = new Thickness(10, 20, 520, 20);
            gridTabButtons.Children.Add(b1);

            Button b2 = new Button();
            b2.Content = "SEARCH";
            b2.Click += (object sender, RoutedEventArgs e) => {
                onRelayout(TabTypes.TT_SEARCH);
            };
            b2.Margin = new Thickness(90, 20, 440, 20);
            gridTabButtons.Children.Add(b2);

            Button b3 = new Button();
            b3.Content = "MO";
            b3.Click += (object sender, RoutedEventArgs e) => {
                // Passes true when MO is not current and false when it is, so each click toggles
                // MO.
                switchTormeraFace(enumMainVisibilityStates.mvsMO != currentState);
            };
            b3.HorizontalAlignment = HorizontalAlignment.Left;
            b3.Margin = new Thickness(100, 2, 0, 2);
            b3.Width = 60;
            gridTitleRight.Children.Add(b3);

            CheckBox epShowCheckBox1 = new CheckBox();
            CheckBox epShowCheckBox2 = new CheckBox();
            epShowCheckBox1.IsChecked = false;
            epShowCheckBox1.Content = "TEST activate ConvertFiles tab";
            epShowCheckBox1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            epShowCheckBox1.Click += (object sender, RoutedEventArgs e) => {
                // A checked box hides the convert check box, the same way activating TT_CONVERT
                // does, and the other grid's box is set to match.
                showEPConvertCheckBox(!(bool)epShowCheckBox1.IsChecked);
                epShowCheckBox2.IsChecked = epShowCheckBox1.IsChecked;
            };
            epShowCheckBox1.Margin = new Thickness(0, 0, 400, 33);
            gridBasicEncodingProfiles.Children.Add(epShowCheckBox1);

            epShowCheckBox2.IsChecked = false;
            epShowCheckBox2.Content = "TEST activate ConvertFiles tab";
            epShowCheckBox2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            epShowCheckBox2.Click += (object sender, RoutedEventArgs e) => {
                showEPConvertCheckBox(!(bool)epShowCheckBox2.IsChecked);
                epShowCheckBox1.IsChecked = epShowCheckBox2.IsChecked;
            };
            epShowCheckBox2.Margin = new Thickness(0, 0, 400, 33);
            gridAdvancedEncodingProfiles.gridMetaProfiles.Children.Add(epShowCheckBox2);
        }

        public void OpenRipJobsDlg()
        {
            // Opens a modal dialog owned by the main window; autoRipData must already be set.
            DlgRecTimerList dlg = new DlgRecTimerList(autoRipData);

            dlg.Owner = this;
            dlg.ShowDialog();
        }

        public void OpenAddRipJobDlg(int iServerID)
        {
            // The server id is written into the shared model before the dialog is built from it.
            autoRipData.CurrentSelectedServerID = iServerID;
            DlgRecTimerList dlg = new DlgRecTimerList(autoRipData);

            dlg.Owner = this;
            dlg.ShowDialog();
        }

        public void showEPConvertCheckBox(bool show)
        {
            gridBasicEncodingProfiles.showConvertCheckBox(show);
            gridAdvancedEncodingProfiles.gridMetaProfiles.showConvertCheckBox(show);
        }

        // ---------------------------------------------------------------------
        private void updateBuyNowButtonState_Impl(int state, string caption, string tooltip)
        {
            // A negative state hides the upgrade button through updateButtonsStates, but it is
            // still passed to SetState.
            allowUpgradeButton = (state >= 0);

            buttonUpgrade.SetState(state);
            buttonUpgrade.Content = caption;
            buttonUpgrade.ToolTip = tooltip;

            updateButtonsStates();
        }

        public void updateBuyNowButtonState(int state, string caption, string tooltip)
        {
            // Posted to the UI thread, so the button update happens later than the call returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new VoidDelegate(() =>
            {
                updateBuyNowButtonState_Impl(state, caption, tooltip);
            }));
        }

        /// <summary>
        /// Guards against re-entry: ShowDialog below keeps processing messages, so a second exit
        /// click could otherwise arrive while the first is still running.
        /// </summary>
        private bool m_bButtonExitClicked = false;

        private void OnLButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A resize starts only when the press lands inside a border band; bFirstHit makes
            // Resize ignore the first move.
            m_hitTest = HitTest(e.GetPosition(this));
            if (enumHitTest.htNone != m_hitTest)
            {
                m_bResizing = true;
                bFirstHit = true;
                this.CaptureMouse();
            }
        }

        private void OnLButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Resets all resize state on release and releases the capture taken at mouse down.
            m_hitTest = enumHitTest.htNone;
            m_bResizing = false;
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// Window bounds saved on entering full screen; Convert.ToInt32 rounds halves to even, so
        /// 100.5 becomes 100.
        /// </summary>
        public Int32Rect m_rectWindowRectBeforeFull = new Int32Rect();

        private bool bFirstHit = false;

        private void Resize(object sender, MouseEventArgs e)
        {
            // In full screen nothing happens here, not even the cursor update.
            if (m_bFullScreen) return;

            if (m_bResizing)
            {
                // A release the window never saw clears the resizing flag here instead of in
                // OnLButtonUp.
                if (Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    m_bResizing = false;
                }
                else
                {
                    // Capture is taken again on every move while dragging.
                    this.Cursor = Cursors.SizeNS;
                    this.CaptureMouse();

                    double pointY = e.GetPosition(this).Y;
                    bool bSizeChanged = false;

                    // don't let to make the window's size bigger if it is hit for the first time
                    // instead, let to make the window' size smaller. This is to avoid the jogging when it is hit
                    // after surface popped up.
                    if (bFirstHit)
                    {
                        bFirstHit = false;
                    }
                    else if (m_hitTest == enumHitTest.htBottom)
                    {
                        // Bottom edge: pointY is the new height, floored at MinHeight, and points
                        // at or above the top edge are ignored. Example: MinHeight 400 and pointY
                        // 350 set Height to 400 when it isn't 400 already.
                        if (pointY > 0 && pointY >= this.MinHeight)
                        {
                            this.Height = pointY;
                            bSizeChanged = true;
                        }
                        else if (pointY > 0 && this.MinHeight != this.Height)
                        {
                            this.Height = this.MinHeight;
                            bSizeChanged = true;
                        }
                    }
                    else if (m_hitTest == enumHitTest.htTop)
                    {
                        // Top edge: a negative pointY grows the window upward. Example: Top 100,
                        // Height 600, pointY −20 gives Top 80 and Height 620. When shrinking past
                        // MinHeight, Top moves by the surplus so the bottom edge stays put.
                        double newHeight = this.Height;
                        newHeight -= pointY;
                        if (newHeight >= this.MinHeight)
                        {
                            this.Top += pointY;
                            this.Height = newHeight;
                            bSizeChanged = true;
                        }
                        else if (this.MinHeight != this.Height)
                        {
                            this.Top += this.Height - this.MinHeight;
                            this.Height = this.MinHeight;
                            bSizeChanged = true;
                        }
                    }

                    if (bSizeChanged)
                    {
                        UpdateMainWndRegion();
                    }
                }
            }
            // Also runs on the move that ended a resize, so the cursor is right at once.
            if (!m_bResizing)
            {
                if (HitTest(e.GetPosition(this)) != enumHitTest.htNone)
                {
                    this.Cursor = Cursors.SizeNS;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        private enumHitTest HitTest(Point pt)
        {
            // Counts only an element whose type is exactly Grid; a subclass of Grid or any other
            // control under the pointer gives htNone.
            IInputElement el = this.InputHitTest(pt);
            if (null == el || el.GetType().ToString() != "System.Windows.Controls.Grid")
            {
                return enumHitTest.htNone;
            }
            // Example: margin 5 and ActualHeight 600 give top for y below 5 and bottom for y above
            // 595.
            if (pt.Y < m_nResizeMargin)
            {
                return enumHitTest.htTop;
            }
            if (pt.Y > this.ActualHeight - m_nResizeMargin)
            {
                return enumHitTest.htBottom;
            }
            return enumHitTest.htNone;
        }

        private void UpdateMainWndRegion()
        {
            if (m_bFullScreen)
            {
                IntPtr hRgn = new IntPtr();
                // Dividing by the ratio turns screen size into device pixels. Example: 120 DPI
                // gives ratio 0.8, so a width of 1536 units becomes 1920 pixels. The region handle
                // is deleted once setWindowRgn has been called.
                hRgn = BelsaTra.Utils.GUIUtils.CreateRectRgn(0, 0, Convert.ToInt32(SystemParameters.PrimaryScreenWidth/dpiXRatioMain), Convert.ToInt32(SystemParameters.PrimaryScreenHeight/dpiYRatioMain));
                BelsaTra.Utils.GUIUtils.setWindowRgn(this, hRgn, 1);
                BelsaTra.Utils.GUIUtils.deleteObject(hRgn);
            }
            else
            {
                // Outside full screen the skin helper shapes the region for the current layout;
                // before the first LoadSkin nothing is done.
                if (m_skinHelper != null)
                    m_skinHelper.UpdateMainWndRegion(currentState);
            }
        }

        public double dpiXRatioMain = 1;
        public double dpiYRatioMain = 1;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Matrix dpiTransformMatrix = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;

            // The ratios undo the DPI scale: 96 DPI gives M11 1.0 and ratio 1; 144 DPI gives 1.5
            // and ratio about 0.667. Scaling mainFrame by them keeps the content at the same
            // device-pixel size.
            dpiXRatioMain = 1.0 / dpiTransformMatrix.M11;
            dpiYRatioMain = 1.0 / dpiTransformMatrix.M22;

            mainFrame.LayoutTransform = new ScaleTransform(dpiXRatioMain, dpiYRatioMain);

            // Remove first, because ResourceDictionary.Add throws when the key already exists;
            // Remove does nothing for a missing key.
            System.Windows.Application.Current.Resources.Remove("dpiXRatio");
            System.Windows.Application.Current.Resources.Remove("dpiYRatio");

            System.Windows.Application.Current.Resources.Add("dpiXRatio", dpiXRatioMain);
            System.Windows.Application.Current.Resources.Add("dpiYRatio", dpiYRatioMain);

            // Installs the hook that reacts to WM_SIZE; this needs the window handle, which exists
            // once the window is loaded.
            System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle).AddHook(HwndSourceHookHandler);
        }

        private bool IsNetbook()
        {
            // The threshold uses the X ratio for a height. At 96 DPI the ratio is 1, so a primary
            // screen 768 or fewer units tall counts as a netbook.
            return SystemParameters.PrimaryScreenHeight <= 768.0 * dpiXRatioMain;
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // A click while the first one is still inside its dialog returns at once.
            if (m_bButtonExitClicked)
            {
                return;
            }

            Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.buttonExit_Click - begin");

            m_bButtonExitClicked = true;

            // Without a handler the default is to exit. When the stored action is ECBA_NOT_SET the
            // user is asked, and with dontAskAgain the answer is stored on the handler for later
            // clicks.
            ECloseButtonAction eAction = ECloseButtonAction.ECBA_EXIT;
            if (null != guiEventsHandler)
            {
                eAction = guiEventsHandler.CloseButtonAction;
                if (eAction == ECloseButtonAction.ECBA_NOT_SET)
                {
                    CytaRo.UserConfirmationDialogs.AppExitOrMinimizeDlg dlg = new CytaRo.UserConfirmationDialogs.AppExitOrMinimizeDlg(this.Title);
                    dlg.ShowDialog();
                    eAction = dlg.selectedAction;
                    if (dlg.dontAskAgain)
                    {
                        guiEventsHandler.CloseButtonAction = dlg.selectedAction;
                    }
                }
            }

            // Only exit and minimize are acted on; any other action leaves the window as it is.
            if (ECloseButtonAction.ECBA_EXIT == eAction)
            {
                this.Close();
            }
            else if (ECloseButtonAction.ECBA_MINIMIZE == eAction)
            {
                WindowState = System.Windows.WindowState.Minimized;
                // The minimized window stays out of the taskbar.
                ShowInTaskbar = false;
            }

    	      // Reset after the action, so a minimized window can be closed later.
    	      m_bButtonExitClicked = false;

    	      Logger.Instance().WriteLog(LogLevels.llDebug, "MainWnd.buttonExit_Click - end");
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void buttonSwitchSkin_Click(object sender, RoutedEventArgs e)
        {
            // Screen point of the button's lower-left corner, truncated to int when passed to the
            // handler.
            Point pt = buttonSwitchSkin.PointToScreen(new Point(0, buttonSwitchSkin.Height));

            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_SWITCH_SKIN, (int)pt.X, (int)pt.Y);
            }
        }

        private void buttonBuyNow_Click(object sender, RoutedEventArgs e)
        {
            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_BUY_NOW, 0, 0);
            }
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            ToggleFullScreen();
        }

        private void ToggleFullScreen()
        {
            // The button state flips first, so the icon matches the mode the window is entering.
            buttonMaximize.SetState((buttonMaximize.GetState() == 0) ? 1 : 0);

            if (!m_bFullScreen)
            {
                // The layout expands before m_bFullScreen is set, because setVisibilityState skips
                // width changes in full screen; MO is kept as it is.
                if (currentState != enumMainVisibilityStates.mvsMO)
                {
                    // set to expanded state
                    setVisibilityState(enumMainVisibilityStates.mvsTabsAndMP);
                }

                // go to full screen
                m_bFullScreen = true;

                // Actual size is saved, so leaving full screen restores the rendered bounds.
                m_rectWindowRectBeforeFull = new Int32Rect(Convert.ToInt32(this.Left), Convert.ToInt32(this.Top), Convert.ToInt32(this.ActualWidth), Convert.ToInt32(this.ActualHeight));

                this.Left = 0;
                this.Top = 0;
                this.Width = SystemParameters.PrimaryScreenWidth;
                this.Height = SystemParameters.PrimaryScreenHeight;

                // The skin margin is used only on screens wider than 1024 × ratio. At 96 DPI a
                // 1280-wide screen gets it and a 1024-wide one does not.
                if (SystemParameters.PrimaryScreenWidth > 1024.0 * dpiXRatioMain)
                {
                    mainFrame.Margin = m_skinHelper.CalculateFullScreenMargin();
                }

                updateButtonsStates();

                BelsaTra.Utils.GUIUtils.SetToolTip(buttonMaximize, Resources["IDS_MAINWND_TOOLTIP_RESTORE_DOWN"]);
            }
            else
            {
                // Leaving full screen restores the saved bounds but keeps the current layout
                // state.
                m_bFullScreen = false;

                mainFrame.Margin = new Thickness(0, 0, 0, 0);

                this.Left = m_rectWindowRectBeforeFull.X;
                this.Top = m_rectWindowRectBeforeFull.Y;
                this.Width = m_rectWindowRectBeforeFull.Width;
                this.Height = m_rectWindowRectBeforeFull.Height;

                updateButtonsStates();

                BelsaTra.Utils.GUIUtils.SetToolTip(buttonMaximize, Resources["IDS_MAINWND_TOOLTIP_MAXIMIZE"]);
            }
        }

        private void MainWnd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape only leaves full screen; it never enters it.
            if (e.Key == Key.Escape && m_bFullScreen)
            {
                ToggleFullScreen();
            }
            else
            {
                e.Handled = false;
            }
        }

        private void buttonOptions_Click(object sender, RoutedEventArgs e)
        {
            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_OPTIONS, 0, 0);
            }
        }

        private void buttonStopAll_Click(object sender, RoutedEventArgs e)
        {
            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_STOP_ALL, 0, 0);
            }
        }

        private void buttonUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_ARTEFACT_UPDATE, 0, 0);
            }
        }

        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            if (null != guiEventsHandler)
            {
                guiEventsHandler.OnButtonClicked(EButtonId.EBI_HELP, 0, 0);
            }
        }

        private bool m_bMainWndHeightAdjustCanBeDone = false;

        /// <summary>
        /// Does nothing until a call passes true; from then on the flag stays set and every call
        /// works. The minimum height is the skin's netbook base plus extra for the advanced
        /// encoding grid, the PPQ unfold height and the splitter when shown, scaled by
        /// dpiYRatioMain. Example: base 500, PPQ 150, splitter 6, ratio 1 and ActualHeight 600 give
        /// a minimum of 656, so Height becomes 656.
        /// </summary>
        public void AdjustMainWndHeightBasedOnBottomFolding(bool bSavedSizeApplied)
        {
            if (bSavedSizeApplied)
            {
                m_bMainWndHeightAdjustCanBeDone = true;
            }
            if (!m_bMainWndHeightAdjustCanBeDone)
            {
                return;
            }

            double dDesiredMinHeight = m_skinHelper.GetNetbookMinHeight();

            // Encoding profile is outside its minimum size
            if (Visibility.Visible == gridAdvancedEncodingProfiles.Visibility)
            {
                dDesiredMinHeight += m_skinHelper.GetNetbookEncodingProfilesHeightDiff();
            }

            // PostProcessingQueue is unfolded
            if (Visibility.Visible == gridPostProcessing.Visibility)
            {
                dDesiredMinHeight += m_skinHelper.GetNetbookPPQUnfoldHeight();
                dDesiredMinHeight += gridPPQSplitter.Height;
            }

            // Units
            dDesiredMinHeight *= dpiYRatioMain;

            // Desired window height calculated basing on above minimums and the current height.
            double result = this.ActualHeight;
            // The screen cap is applied first and the minimum second, so the minimum wins when it
            // exceeds the screen height.
            if (result > SystemParameters.PrimaryScreenHeight)
            {
                result = SystemParameters.PrimaryScreenHeight;
            }
            if (result < dDesiredMinHeight)
            {
                result = dDesiredMinHeight;
            }

            // On a netbook MinHeight is left unchanged, and the window only moves to the top of
            // the screen when it must grow past the screen height.
            if (IsNetbook())
            {
                // Netbook - size is fixed but let's move ourselves so we're visible sooner.
                if (result > this.ActualHeight && result > SystemParameters.PrimaryScreenHeight)
                {
                    this.Top = 0;
                }
            }
            else
            {
                this.MinHeight = dDesiredMinHeight;
            }
            if (result != this.ActualHeight)
            {
                this.Height = result;
            }
        }

        public void MinimizeOrRestoreMainWndAsync(bool bMinimize)
        {
            if (bMinimize)
            {
                // Both branches only post the state change, so it takes effect after the caller
                // returns.
                this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
                {
                    this.WindowState = WindowState.Minimized;
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
                {
                    this.WindowState = WindowState.Normal;
                }));
            }
        }

        public void MoveMainWndToBottomRightAsync()
        {
            // Ignored in full screen, where the window already covers the primary screen.
            if (m_bFullScreen)
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new VoidDelegate(() =>
            {
                // Positions from the work area's width and height. Example: a 1920 × 1040 work
                // area and an 800 × 600 window give Left 1120 and Top 440.
                this.Left = SystemParameters.WorkArea.Width - this.Width;
                this.Top = SystemParameters.WorkArea.Height - this.Height;
            }));
        }

        /// <summary>
        /// Splitter drag state: the start position inside the splitter, both grid heights at mouse
        /// down, and the offset applied so far.
        /// </summary>
        private bool m_bDraggingTheSplitter = false;
        private double m_dYInitialMousePosInsideSplitterGrid = 0;
        private double m_dPPQHeightBeforeSplitterResize = 0;
        private double m_dTabHeightBeforeSplitterResize = 0;
        private double m_dSplitterResizingAdjustment = 0;

        private void ppqSplitter_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_dYInitialMousePosInsideSplitterGrid = e.GetPosition(gridPPQSplitter).Y;
            m_dSplitterResizingAdjustment = 0;
            m_dPPQHeightBeforeSplitterResize = gridPostProcessing.ActualHeight;
            m_dTabHeightBeforeSplitterResize = gridMainTabs.ActualHeight;
            // Dragging starts only if the splitter actually got mouse capture.
            m_bDraggingTheSplitter = gridPPQSplitter.CaptureMouse();
        }

        private void ppqSplitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bDraggingTheSplitter)
            {
                // Positive offsets grow the PPQ grid as the mouse goes up. The splitter itself
                // moves with each height change, so adding the offset already applied turns the
                // position back into a distance from the start. Example: start y 3, mouse 20 up
                // gives y −17 and offset 20; after the splitter rises 20, y is 3 again and the
                // offset stays 20.
                double mouseOffset = -e.GetPosition(gridPPQSplitter).Y + m_dSplitterResizingAdjustment + m_dYInitialMousePosInsideSplitterGrid;

                // restrict resizing basing on min sizes
                if (m_dTabHeightBeforeSplitterResize - mouseOffset < m_skinHelper.GetMainTabGridMinHeight())
                {
                    mouseOffset = m_dTabHeightBeforeSplitterResize - m_skinHelper.GetMainTabGridMinHeight();
                }
                if (m_dPPQHeightBeforeSplitterResize + mouseOffset < m_skinHelper.GetNetbookPPQUnfoldHeight())
                {
                    mouseOffset = m_skinHelper.GetNetbookPPQUnfoldHeight() - m_dPPQHeightBeforeSplitterResize;
                }

                gridPostProcessing.Height = m_dPPQHeightBeforeSplitterResize + mouseOffset;
                m_dSplitterResizingAdjustment = mouseOffset;
            }
        }

        private void ppqSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases capture and ends the drag; the last height set during the move stays.
            gridPPQSplitter.ReleaseMouseCapture();
            m_bDraggingTheSplitter = false;
        }

        private void AjustSplitterPositionAfterWindowResize()
        {
            // A visible PPQ grid below its unfold height is raised to it. Otherwise, when the main
            // tabs are below their minimum, the shortfall is taken from the PPQ height without
            // going under the unfold height. Example: tabs minimum 300, actual 260, PPQ 200,
            // unfold 150 give PPQ 160.
            if ((Visibility.Visible == gridPostProcessing.Visibility) && (gridPostProcessing.ActualHeight < m_skinHelper.GetNetbookPPQUnfoldHeight()))
            {
                gridPostProcessing.Height = m_skinHelper.GetNetbookPPQUnfoldHeight();
            }
            else if (gridMainTabs.ActualHeight < m_skinHelper.GetMainTabGridMinHeight())
            {
                double delta = m_skinHelper.GetMainTabGridMinHeight() - gridMainTabs.ActualHeight;
                if (m_skinHelper.GetNetbookPPQUnfoldHeight() < (gridPostProcessing.Height - delta))
                {
                    gridPostProcessing.Height -= delta;
                }
                else
                {
                    gridPostProcessing.Height = m_skinHelper.GetNetbookPPQUnfoldHeight();
                }
            }
        }

        public int GetPPQGridHeight()
        {
            // Returns the set Height, not ActualHeight, so it matches what OnMainWndLoaded
            // restores; Convert.ToInt32 rounds to the nearest even integer at .5.
            return Convert.ToInt32(gridPostProcessing.Height);
        }

        /// <summary>
        /// Stays null unless the registry value is above zero, and every monitor method checks for
        /// that.
        /// </summary>
        private BelsaTra.Utils.ThreadPingMonitor threadPingMonitor = null;

        private void SendPing()
        {
            if (null != threadPingMonitor)
            {
                threadPingMonitor.Ping();
            }
        }

        private void PingRequested()
        {
            // don't use Dispatcher.Invoke() to avoid deadlocks (e.g. when doing callback to GUI and re-entering plugin layer)
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new VoidDelegate(this.SendPing));
        }

        private void SetupThreadMonitor()
        {
            try
            {
                // we need to limit the GUI access here since it may cause deadlocks very easily
                const string keyName = @"HKEY_LOCAL_MACHINE\Software\BelsaTra\DebugSettings";
                // Registry.GetValue returns null when the key is missing, and the int cast then
                // throws; a value that is not an integer throws too. Both are caught below, and
                // the monitor stays off.
                int pingTimeoutSeconds = (int)Microsoft.Win32.Registry.GetValue(keyName, @"PingTimeoutSecondsMainThread", 0);
                if (pingTimeoutSeconds > 0)
                {
                    threadPingMonitor = new BelsaTra.Utils.ThreadPingMonitor("MainThread", pingTimeoutSeconds);
                    threadPingMonitor.PingRequested += PingRequested;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("UNEXPECTED EXCEPTION in MainWnd.SetupThreadMonitor(): " + e);
            }
        }

        public void StartThreadMonitor()
        {
            if (null != threadPingMonitor)
            {
                // Has an effect only if SetupThreadMonitor created a monitor.
                threadPingMonitor.Start();
            }
        }

        public void StopThreadMonitor()
        {
            // Called from MainWnd_Closing even when the close is cancelled.
            if (null != threadPingMonitor)
            {
                threadPingMonitor.Stop();
            }
        }
    }
}
