/*
 * Builds the program's parts and runs it. Main first hands the start to an already running copy
 * through a named event. Otherwise it creates the kernel on application startup and disposes it on
 * exit. The constructor creates the components, the ripper, podcasts and the licence bridge. Start
 * then creates and shows the main window, and its Loaded handler adds the skin, tabs and data
 * models and restores the saved layout. Settings are reloaded from disk before each save, at a
 * view change, a skin switch and closing. A background thread brings the window forward whenever
 * another start signals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using AutoRip;
using BelsaTra.License;
using BelsaTra.License.BuyNow;
using BelsaTra.SkinParser;
using CytaRo;
using ManagedInterfaces;
using Podcasts;

namespace SyvoNix
{
    /// <summary>
    /// The kernel: creates the components, their data models and the stand-ins, joins them to the
    /// main window and keeps the window state in the settings.
    /// </summary>
    internal class ManagedSyvoNix : IManagedSyvoNix, IDisposable
    {
        /// <summary>
        /// The same name is used both to create the event and to open it from a second start.
        /// </summary>
        private const string InstanceEventName = "CytaRo.ExecuteCommandLine";

        internal readonly WpfGuiEventsHandler guiHandler;
        internal readonly PluginsManager.PluginsManagerComponent pluginsManager;
        internal readonly RipperTormeraComponent ripper;
        internal readonly PodcastsTormeraComponent podcasts;
        internal readonly GlobalPlayer.SharedControlsFactory playerFactory = new GlobalPlayer.SharedControlsFactory();
        internal readonly PostProcessing.PPQCountersStatus ppqCounters = new PostProcessing.PPQCountersStatus();
        internal readonly EncodingProfiles.IEncodingProfilesDataModel encodingProfiles;
        internal readonly SearchMusic.ISearchMusicDataModel searchMusic;
        internal readonly BelsaTra.ArtistBrowser.DataModelImpl artistBrowser;
        private readonly ITormeraComponent[] components;
        private readonly Stubs.BuyNowShopServer shop;
        /// <summary>
        /// Native block from IBuyNowCallbacks.Create; it lives until Dispose frees it.
        /// </summary>
        private readonly unsafe IBuyNowCallbacks* buyNowCallbacks;
        private readonly BuyNowWrapper buyNow;
        private bool started;
        private MainWnd mainWnd;
        private CSkin skin;

        /// <summary>
        /// The public constructor uses the system clock.
        /// </summary>
        public ManagedSyvoNix(string dataFolder) : this(dataFolder, () => DateTime.Now)
        {
        }

        internal unsafe ManagedSyvoNix(string dataFolder, Func<DateTime> clock)
        {
            Directory.CreateDirectory(dataFolder);
            // onLicenseChanged notifies exactly these four components.
            components = new ITormeraComponent[] { EncodingProfiles.EncodingProfilesComponent.Instance(),
                ConvertFiles.ConvertFilesTormeraComponent.Instance(), Wishlist.WishlistTormeraComponent.Instance(),
                SearchMusic.SearchMusicTormeraComponent.Instance() };
            encodingProfiles = EncodingProfiles.EncodingProfilesComponent.Instance().GetDataModel();
            searchMusic = SearchMusic.SearchMusicTormeraComponent.Instance().DataModel;
            artistBrowser = Wishlist.WishlistTormeraComponent.Instance().ArtistBrowserDataModel;
            pluginsManager = new PluginsManager.PluginsManagerComponent();
            // The search back end runs its source plug-ins through the plug-in host.
            CProxyToSearchMusicNativeBusinessLogic.PluginHost = CPluginHost.FromDll(pluginsManager.getUnmanagedComponent());
            // The ripper reads its stations from the program folder and keeps its timers in the
            // data folder, with the given clock and a one-second span.
            ripper = new RipperTormeraComponent(new RipperEngine(Path.Combine(AppContext.BaseDirectory, "RadioStations.xml"),
                Path.Combine(dataFolder, "RecordingTimers.xml"), clock, TimeSpan.FromSeconds(1)));
            podcasts = new PodcastsTormeraComponent(dataFolder);
            guiHandler = new WpfGuiEventsHandler(this);
            // Both the ripper and the podcast model recompute the Stop All state when they change.
            ripper.BusyChanged += UpdateStopAllEnabled;
            podcasts.DataModel.PropertyChanged += delegate { UpdateStopAllEnabled(); };

            // The shop's buy-now content comes from its stand-in on this machine.
            shop = new Stubs.BuyNowShopServer();
            BuyNowInterface.BuyNowBaseUrl = shop.BuyNowBaseUrl;
            BuyNowInterface.Proxy = shop.ProxyUrl;
            BuyNowInterface.TormeraVersion = typeof(ManagedSyvoNix).Assembly.GetName().Version.ToString();
            BuyNowInterface.Language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            TormeraView view;
            // An empty or unknown saved view falls back to TormeraOne. For example, a first run
            // with no settings file gives "" and so TormeraOne.
            if (!Enum.TryParse(AppSettings.Load().ActiveView, out view))
                view = TormeraView.TormeraOne;
            // The GCHandles in the block keep these three delegates alive until Destroy.
            buyNowCallbacks = IBuyNowCallbacks.Create(OnCheckLicense, OnRegisterLicense, OnChangeView);
            // The preferred view is the program's own; a view being tried is only the active one.
            buyNow = new BuyNowWrapper(buyNowCallbacks, view, TormeraView.TormeraOne);
        }

        internal static LicenseError OnCheckLicense(string license)
        {
            return Stubs.LicenseCheck.CheckLicense(license);
        }

        /// <summary>
        /// A key is kept only when it passes the check.
        /// </summary>
        internal void OnRegisterLicense(string license)
        {
            // A key that fails the check is ignored: the licence and the components stay as they
            // were.
            if (OnCheckLicense(license) != LicenseError.ValidLicense)
                return;
            BuyNowInterface.License = license;
            onLicenseChanged();
        }

        internal void OnChangeView(TormeraView newView)
        {
            BuyNowInterface.ActiveTormeraView = newView;
            // The settings are reloaded before saving, so only the view changes on disk.
            AppSettings settings = AppSettings.Load();
            settings.ActiveView = newView.ToString();
            settings.Save();
            onLicenseChanged();
        }

        private void UpdateStopAllEnabled()
        {
            // Stop All stays enabled while either the ripper or podcasts is busy.
            guiHandler.IsStopAllEnabled = ripper.IsBusy || podcasts.IsBusy();
        }

        /// <summary>
        /// The faces saved by Module1.ctc: the player folded is tabs only, the tabs folded is player
        /// only; the music organizer goes on top of that.
        /// </summary>
        internal static enumMainVisibilityStates SavedVisibilityState(AppSettings settings)
        {
            // Folding is tested before the tab flag, so if both flags are set the result is tabs
            // only.
            if (settings.IsMPFolded)
                return enumMainVisibilityStates.mvsTabsOnly;
            if (settings.IsTabFolded)
                return enumMainVisibilityStates.mvsMPOnly;
            return enumMainVisibilityStates.mvsTabsAndMP;
        }

        /// <summary>
        /// Creates the main window and shows it; the rest is joined once it is loaded.
        /// </summary>
        internal void Start()
        {
            // Only the search and podcasts tabs are WPF tabs here.
            mainWnd = new MainWnd(guiHandler, new List<TabTypes> { TabTypes.TT_SEARCH, TabTypes.TT_PODCASTS }, playerFactory);
            Application.Current.MainWindow = mainWnd;
            mainWnd.Loaded += MainWnd_Loaded;
            mainWnd.Closing += MainWnd_Closing;
            mainWnd.Show();
            started = true;
            // The listener starts after mainWnd is set, because each signal it receives dispatches
            // to that window. It is a background thread so it does not keep the process alive.
            new Thread(WaitForOtherInstances) { IsBackground = true }.Start();
        }

        private unsafe void MainWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // Skin, tabs and data models are added only once the window has loaded.
            AppSettings settings = AppSettings.Load();
            skin = LoadSkin(settings.Skin);
            mainWnd.LoadSkin(skin, "common", "view_normal");
            // No updater exists, so no update is ever known.
            mainWnd.showUpdateButton(false);
            mainWnd.AddChildren(new TabButtons(this), new MainTabDlg(null, MainTabDlg.EType.eMainTab), new HidePPQButton(this),
                new MainTabDlg(null, MainTabDlg.EType.eStatusTab), null);
            mainWnd.AddDataModel(podcasts.DataModel);
            mainWnd.AddDataModel(searchMusic);
            mainWnd.AddDataModel((BelsaTra.ArtistBrowser.DataModelInterface)artistBrowser);
            mainWnd.AddDataModel((PostProcessing.IPPQCountersStatus)ppqCounters);
            mainWnd.AddDataModel((IAutoRipDataModel)ripper.GetDataModel());
            mainWnd.AddDataModel(pluginsManager.getImpedimentQueueDataModel());
            mainWnd.AddDataModel(encodingProfiles);
            // A search from the browser shows on the search tab.
            artistBrowser.SearchForArtist = artist => { mainWnd.relayout(TabTypes.TT_SEARCH); mainWnd.searchForArtist(artist); };
            artistBrowser.SearchForTracks = tracks => { mainWnd.relayout(TabTypes.TT_SEARCH); mainWnd.searchForTracks(tracks); };

            // The saved faces are applied before the position, and the music organizer is switched
            // on afterwards when saved.
            mainWnd.OnMainWndLoaded(SavedVisibilityState(settings), settings.PPQHeight, settings.IsPPQVisible);
            if (settings.IsMOVisible)
                mainWnd.switchTormeraFace(true);
            // With no saved top, the window is placed 50 units from the top; left and height keep
            // the window's own values.
            mainWnd.Top = double.IsNaN(settings.Top) ? 50 : settings.Top;
            if (!double.IsNaN(settings.Left))
                mainWnd.Left = settings.Left;
            if (!double.IsNaN(settings.Height))
                mainWnd.Height = settings.Height;
            mainWnd.AdjustMainWndHeightBasedOnBottomFolding(true);
            mainWnd.StartThreadMonitor();
            mainWnd.relayout(TabTypes.TT_SEARCH);
            // The button reflects the licence state as it stands at load.
            RefreshBuyNowButton();
        }

        private void MainWnd_Closing(object sender, CancelEventArgs e)
        {
            // CanExitApp always returns true here, so closing is never cancelled.
            if (!CanExitApp())
            {
                e.Cancel = true;
                return;
            }
            mainWnd.stopBeforeClosing();
            AppSettings settings = AppSettings.Load();
            settings.PPQHeight = mainWnd.GetPPQGridHeight();
            settings.IsPPQVisible = mainWnd.gridPostProcessing.Visibility == Visibility.Visible;
            settings.Left = mainWnd.Left;
            settings.Top = mainWnd.Top;
            settings.Height = mainWnd.Height;
            // In full screen, the saved rectangle replaces the current window bounds.
            if (mainWnd.m_bFullScreen)
            {
                // In full screen the window kept is the one leaving full screen restores.
                settings.Left = mainWnd.m_rectWindowRectBeforeFull.X;
                settings.Top = mainWnd.m_rectWindowRectBeforeFull.Y;
                settings.Height = mainWnd.m_rectWindowRectBeforeFull.Height;
            }
            settings.Save();
        }

        private static CSkin LoadSkin(string name)
        {
            // A skin whose folder is missing falls back to the Default folder.
            if (!Directory.Exists(Path.Combine(AppContext.BaseDirectory, "Skins", name)))
                name = "Default";
            return new CSkin(Path.Combine(AppContext.BaseDirectory, "Skins", name), name);
        }

        private void RefreshBuyNowButton()
        {
            guiHandler.UpdateBuyNowButtonState(0, buyNow.BuyNowButtonCaption, buyNow.BuyNowButtonTooltip);
        }

        /// <summary>
        /// A later start of the program signals this one, which comes forward.
        /// </summary>
        private unsafe void WaitForOtherInstances()
        {
            // The named auto-reset event is created here without being signalled;
            // SignalRunningInstance only opens it.
            using (EventWaitHandle signal = new EventWaitHandle(false, EventResetMode.AutoReset, InstanceEventName))
            {
                // Each Set from another start wakes one wait, and the loop runs until the process
                // ends.
                while (signal.WaitOne())
                    ExecuteCommandLine(null, true);
            }
        }

        /// <summary>
        /// Hands the command line to the running program when one runs; true when it did.
        /// </summary>
        internal static bool SignalRunningInstance()
        {
            EventWaitHandle signal;
            // If no event with this name exists, no copy is running, and the caller goes on to
            // start normally.
            if (!EventWaitHandle.TryOpenExisting(InstanceEventName, out signal))
                return false;
            signal.Set();
            signal.Dispose();
            return true;
        }

        public unsafe CTormeraManager* GetUnmanagedKernel() { return null; }

        public unsafe TormeraManagerImpl* GetTormeraManager() { return null; }

        public unsafe int ExecuteCommandLine(CTormeraCmdLineParser* cmdLine, bool wasInitiatedByOtherInstance)
        {
            // This runs on the listener thread, so the activation is posted to the window's
            // dispatcher.
            mainWnd.Dispatcher.BeginInvoke(new Action(activateMainWnd));
            return 0;
        }

        /// <summary>
        /// Switches to the next skin of the skins folder.
        /// </summary>
        public bool ReloadSkin()
        {
            try
            {
                AppSettings settings = AppSettings.Load();
                List<string> skins = new List<string>();
                // The skins are the subfolder names of the Skins folder, sorted without regard to
                // case.
                foreach (string dir in Directory.GetDirectories(Path.Combine(AppContext.BaseDirectory, "Skins")))
                    skins.Add(Path.GetFileName(dir));
                skins.Sort(StringComparer.OrdinalIgnoreCase);
                // Skins Dark and Default: from Dark, index 0 gives Default, and from Default,
                // index 1 wraps to Dark. An unlisted name gives index -1 and so the first skin. An
                // empty folder divides by zero, and the catch below returns false.
                settings.Skin = skins[(skins.IndexOf(settings.Skin) + 1) % skins.Count];
                skin = LoadSkin(settings.Skin);
                mainWnd.LoadSkin(skin, "common", "view_normal");
                settings.Save();
                return true;
            }
            catch (Exception e)
            {
                // On any failure the skin and the settings stay unchanged; only a log line is
                // written.
                BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.llError, "ReloadSkin: " + e.Message);
                return false;
            }
        }

        public bool CanExitApp() { return true; }

        public MainWnd TormeraWnd() { return mainWnd; }

        public void onLicenseChanged()
        {
            foreach (ITormeraComponent component in components)
                component.onLicenseChanged();
            // The buy-now button exists only after Start, so before that only the components are
            // told.
            if (started)
                RefreshBuyNowButton();
        }

        public void activateMainWnd()
        {
            // A minimized window is restored before it is shown and activated.
            if (mainWnd.WindowState == WindowState.Minimized)
                mainWnd.WindowState = WindowState.Normal;
            mainWnd.Show();
            mainWnd.Activate();
        }

        /// <summary>
        /// Opens the section of the help page shipped with the program.
        /// </summary>
        public void InvokeHelp(string section)
        {
            string page = Path.Combine(AppContext.BaseDirectory, "Help", "index.html");
            try
            {
                // The section is passed as the fragment of the page's file URI.
                Process.Start(new ProcessStartInfo(new Uri(page).AbsoluteUri + "#" + section) { UseShellExecute = true });
            }
            catch (Win32Exception)
            {
                // The shell takes no section: the page opens at its top.
                Process.Start(new ProcessStartInfo(page) { UseShellExecute = true });
            }
        }

        public void StopAll()
        {
            // Both the ripper and podcasts are stopped, in that order.
            ripper.StopAll();
            podcasts.StopAll();
        }

        public unsafe void Dispose()
        {
            buyNow.Dispose();
            IBuyNowCallbacks.Destroy(buyNowCallbacks);
            shop.Dispose();
            ripper.Dispose();
            podcasts.Dispose();
            CProxyToSearchMusicNativeBusinessLogic.PluginHost = null;
            pluginsManager.Dispose();
            guiHandler.Dispose();
        }

        /// <summary>
        /// The tab strip's wrapper: the WPF tabs, and the radio tab (a native tab, whose recording
        /// jobs open in their dialog); a click relayouts.
        /// </summary>
        private class TabButtons : ITabButtonsWrapper
        {
            private readonly ManagedSyvoNix kernel;

            public TabButtons(ManagedSyvoNix kernel) { this.kernel = kernel; }

            /// <summary>
            /// The radio tab sits after the two WPF tabs; a new array is built on every read.
            /// </summary>
            public IList<TabTypes> Tabs { get { return new TabTypes[] { TabTypes.TT_SEARCH, TabTypes.TT_PODCASTS, TabTypes.RecordedArtists }; } }

            public void OnTabClicked(TabTypes tab)
            {
                kernel.mainWnd.relayout(tab);
                // The radio tab also opens its jobs dialog after the relayout.
                if (tab == TabTypes.RecordedArtists)
                    kernel.mainWnd.OpenRipJobsDlg();
            }
        }

        /// <summary>
        /// The post-processing band's wrapper: its fold button hides the band again.
        /// </summary>
        private class HidePPQButton : IButtonWrapper
        {
            private readonly ManagedSyvoNix kernel;

            public HidePPQButton(ManagedSyvoNix kernel) { this.kernel = kernel; }

            public string Caption { get { return "Hide queue"; } }

            /// <summary>
            /// The click is raised through the GUI handler as the post-processing button, with both
            /// extra arguments 0.
            /// </summary>
            public void OnClicked() { kernel.guiHandler.OnButtonClicked(EButtonId.EBI_PPQ, 0, 0); }
        }

        [STAThread]
        public static void Main()
        {
            // A second start only signals the first and ends at once.
            if (SignalRunningInstance())
                return;
            Application app = new Application();
            // The artist browser only hides on close: the program ends with the main window.
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;
            Warning9Removal.RemoveWarning9();
            ManagedSyvoNix kernel = null;
            app.Startup += delegate
            {
                // The data folder is the settings file's folder.
                kernel = new ManagedSyvoNix(Path.GetDirectoryName(AppSettings.Path));
                kernel.Start();
            };
            app.Exit += delegate
            {
                // The kernel is null if startup never ran, and then there is nothing to dispose.
                if (kernel != null)
                    kernel.Dispose();
            };
            app.Run();
        }
    }
}
