/*
 * Tests that drive a kernel built over a fresh temp folder and a clock the test can move. They
 * cover saved window state, the close-button choice, search plugin prompts, tab-to-LED mapping,
 * licence changes and the stop-all button. xUnit makes a new instance per test, so each test gets
 * its own folder and kernel from the constructor and loses them in Dispose. Asynchronous kernel
 * work is awaited by polling with WaitFor.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using ManagedInterfaces;
using Podcasts;
using SearchMusic;
using SyvoNix;
using Xunit;

namespace CytaRo.Tests
{
    /// <summary>
    /// The kernel's non-WPF parts as the start joins them. It shares the search model and the
    /// buy-now settings with the search and licence tests, so they do not run side by side.
    /// </summary>
    [Collection("Program statics")]
    public class StartTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cytaro-start-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The kernel reads this field through its clock delegate, so moving it forward moves the
        /// kernel's time. The recording test uses this to reach a timer's start.
        /// </summary>
        private DateTime now = DateTime.Now;
        private readonly ManagedSyvoNix kernel;

        public StartTests()
        {
            // Clears any synchronization context on the test thread before the kernel is built, so
            // the kernel sees none.
            SynchronizationContext.SetSynchronizationContext(null);
            Directory.CreateDirectory(folder);
            // AppSettings.Path is static and is set before the kernel exists, so Load and Save
            // from both kernel and tests use this folder's file. This shared static is why the
            // class sits in a collection.
            AppSettings.Path = Path.Combine(folder, "settings.xml");
            kernel = new ManagedSyvoNix(folder, () => now);
        }

        public void Dispose()
        {
            // The kernel goes first because it was built over the folder that is deleted next.
            kernel.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Polls the condition every 10 ms and fails the test if it is still false after ten
        /// seconds. The deadline is checked only after a false result, so a condition that starts
        /// true returns at once.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void SavedWindowStateIsWhatTheStartRestores()
        {
            // Traced: arguments (true, true, false) save IsMOVisible true and restore as
            // mvsTabsOnly. Arguments (false, false, true) save it false and restore as mvsMPOnly.
            kernel.guiHandler.SaveAppWindowState(true, true, false);
            AppSettings settings = AppSettings.Load();
            Assert.True(settings.IsMOVisible);
            Assert.Equal(enumMainVisibilityStates.mvsTabsOnly, ManagedSyvoNix.SavedVisibilityState(settings));

            kernel.guiHandler.SaveAppWindowState(false, false, true);
            settings = AppSettings.Load();
            Assert.False(settings.IsMOVisible);
            Assert.Equal(enumMainVisibilityStates.mvsMPOnly, ManagedSyvoNix.SavedVisibilityState(settings));

            // The PPQ values are saved beforehand to check that SaveAppWindowState keeps fields it
            // is not given; here these are 222 and true.
            settings.PPQHeight = 222;
            settings.IsPPQVisible = true;
            settings.Save();
            kernel.guiHandler.SaveAppWindowState(false, false, false);
            settings = AppSettings.Load();
            Assert.Equal(enumMainVisibilityStates.mvsTabsAndMP, ManagedSyvoNix.SavedVisibilityState(settings));
            Assert.Equal(222, settings.PPQHeight);
            Assert.True(settings.IsPPQVisible);
        }

        [Fact]
        public void CloseButtonActionIsKept()
        {
            Assert.Equal(ECloseButtonAction.ECBA_NOT_SET, kernel.guiHandler.CloseButtonAction);
            kernel.guiHandler.CloseButtonAction = ECloseButtonAction.ECBA_EXIT;
            // A second handler over the same kernel reads ECBA_EXIT back, so the choice outlives
            // the handler that set it.
            Assert.Equal(ECloseButtonAction.ECBA_EXIT, new WpfGuiEventsHandler(kernel).CloseButtonAction);
        }

        [Fact]
        public void SearchPluginPromptWaitsForTheAnswer()
        {
            ISearchMusicDataModel search = kernel.searchMusic;
            PluginsManager.IImpedimentQueueDataModel prompts = kernel.pluginsManager.getImpedimentQueueDataModel();
            Assert.True(search.Search("abba money"));
            // The search raises one prompt and stays searching until it is answered.
            WaitFor(() => prompts.impediments.Count == 1);
            Assert.True(search.IsSearching);
            Assert.IsAssignableFrom<PluginsManager.ICaptchaImpediment>(prompts.impediments[0]);

            // Answering with false lets the search finish and empties the prompt queue. The one
            // track found then has a single result, which is not a video.
            prompts.impediments[0].Processed(false);

            WaitFor(() => !search.IsSearching);
            Assert.Empty(prompts.impediments);
            ITrack money = search.Albums.SelectMany(a => a.Tracks).Single();
            Assert.Equal(new[] { false }, money.SearchResults.Select(r => r.IsVideo));
        }

        [Fact]
        public void EachTabLightsItsOwnLedButton()
        {
            Assert.Equal(ITormeraActions.eLedButtons.BeatsButton, Module1.TabTypeToLedButton(ITormeraTabComponent.ETabComponent.Beats));
            Assert.Equal(ITormeraActions.eLedButtons.MediaOrganizerButton, Module1.TabTypeToLedButton(ITormeraTabComponent.ETabComponent.MediaOrganizer));
            Assert.Equal(ITormeraActions.eLedButtons.LocalPlayerButton, Module1.TabTypeToLedButton(ITormeraTabComponent.ETabComponent.LocalPlayer));
        }

        [Fact]
        public void LicenceChangeReachesTheComponents()
        {
            ISearchMusicDataModel search = kernel.searchMusic;
            Assert.True(search.Search("king kong"));
            WaitFor(() => !search.IsSearching);
            ISearchResult result = search.Albums.SelectMany(a => a.Tracks).SelectMany(t => t.SearchResults).First();
            string seen = null;
            // Keeps only the first property name raised, since ?? leaves an earlier value in
            // place.
            result.PropertyChanged += (s, e) => seen = seen ?? e.PropertyName;

            kernel.onLicenseChanged();

            Assert.NotNull(seen);
        }

        [Fact]
        public void StopAllStopsRecordingsAndDownloads()
        {
            string feed = Path.Combine(folder, "feed.xml");
            string items = "";
            for (int i = 0; i < 5; i++)
            {
                string file = Path.Combine(folder, "e" + i + ".mp3");
                File.WriteAllText(file, new string('x', 100000));
                // Each enclosure is a file URI to a local 100000-character file.
                items += "<item><title>E" + i + "</title><enclosure url=\"" + new Uri(file).AbsoluteUri + "\" type=\"audio/mpeg\" /></item>";
            }
            File.WriteAllText(feed, "<rss><channel><title>Show</title>" + items + "</channel></rss>");
            // podcasts.txt names the feed path. The test relies on Update picking it up so that
            // Podcasts[0] is this show with five episodes.
            File.WriteAllText(Path.Combine(folder, "podcasts.txt"), feed);
            kernel.podcasts.Engine.Update();

            AutoRip.IAutoRipDataModel recordings = kernel.ripper.GetDataModel();
            recordings.CurrentSelectedServerID = 1;
            // The timer runs from one to thirty minutes after now, and AddRecordingTimer returns 0
            // for it. Moving now on by two minutes puts the clock inside that window, so the
            // ripper turns busy.
            Assert.Equal(0, recordings.AddRecordingTimer(now.AddMinutes(1), now.AddMinutes(30)));
            now = now.AddMinutes(2);
            WaitFor(() => kernel.ripper.IsBusy);
            IPodcastsDataModel podcasts = kernel.podcasts.DataModel;
            foreach (Episode episode in podcasts.Podcasts[0].Episodes)
                podcasts.DownloadEpisode(episode);
            Assert.True(kernel.guiHandler.IsStopAllEnabled);

            kernel.guiHandler.OnButtonClicked(EButtonId.EBI_STOP_ALL, 0, 0);

            WaitFor(() => podcasts.ProcessingCount == 0);
            Assert.False(kernel.ripper.IsBusy);
            // After stop all, the single timer's StopCode is 1, and the button disables once
            // nothing is recording or downloading.
            Assert.Equal(1, recordings.RecordingTimers.Single().StopCode);
            Assert.False(kernel.guiHandler.IsStopAllEnabled);
        }
    }
}
