/*
 * Tests the podcast component against a feed and episode files in a fresh temporary folder. The
 * constructor writes a list file that names the local feed, and each test writes the feed XML,
 * starts the component and reads its data model. Enclosures are file URIs, so downloads copy local
 * files with no network. After changing the feed or the list file, a test calls the engine's
 * Update to make the component read them again. Download waits on the model's PropertyChanged
 * until ProcessingCount is back at zero, and Dispose stops the component before the folder is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Podcasts;
using Xunit;

namespace CytaRo.Tests
{
    public class PodcastsTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance keeps repeated or parallel runs from sharing
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "podcasts-" + Guid.NewGuid().ToString("N"));
        private readonly string feed;
        private PodcastsTormeraComponent component;

        public PodcastsTests()
        {
            Directory.CreateDirectory(folder);
            feed = Path.Combine(folder, "feed.xml");
            // The list file holds one feed path per line; emptying it later removes the podcast.
            File.WriteAllText(Path.Combine(folder, "podcasts.txt"), feed + "\n");
        }

        public void Dispose()
        {
            // component is still null when a test fails before Start, so it is disposed only if it
            // was created.
            if (component != null)
                component.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds one RSS item with a fixed publication time in GMT; values are inserted as they
        /// are, so they must be valid inside XML text and inside a quoted attribute.
        /// </summary>
        private static string Item(string title, string enclosure, string type)
        {
            return "<item><title>" + title + "</title><pubDate>Mon, 01 Jan 2024 10:00:00 GMT</pubDate>" +
                   "<enclosure url=\"" + enclosure + "\" type=\"" + type + "\" /></item>";
        }

        private void WriteFeed(params string[] items)
        {
            File.WriteAllText(feed, "<rss><channel><title>Local show</title>" + string.Join("", items) + "</channel></rss>");
        }

        private string Enclosure(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            // AbsoluteUri turns the path into a file URI, so the download reads the local file.
            return new Uri(path).AbsoluteUri;
        }

        /// <summary>
        /// Starts the component as the program does, then runs the engine's poll once more and
        /// waits for it, so the first read is over when the model is looked at. The test thread's
        /// own synchronization context is taken away, so the model handles notices at once.
        /// </summary>
        private IPodcastsDataModel Start()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            component = new PodcastsTormeraComponent(folder);
            component.Engine.Update();
            return component.DataModel;
        }

        /// <summary>
        /// Downloads the episode and returns the processing counts the model went through.
        /// </summary>
        private static List<int> Download(IPodcastsDataModel model, Episode episode)
        {
            List<int> counts = new List<int>();
            ManualResetEventSlim idle = new ManualResetEventSlim();
            // Records ProcessingCount after every property change and signals once it is zero, so
            // one download yields the sequence 1, 0.
            model.PropertyChanged += (s, e) =>
            {
                counts.Add(model.ProcessingCount);
                if (model.ProcessingCount == 0)
                    idle.Set();
            };
            model.DownloadEpisode(episode);
            // Waits ten seconds at most; the handler is never removed, so it stays attached to the
            // model after this returns.
            Assert.True(idle.Wait(10000));
            return counts;
        }

        [Fact]
        public void FeedOnDiskYieldsPodcastWithEpisodes()
        {
            WriteFeed(Item("One", Enclosure("one.mp3", "1"), "audio/mpeg"), Item("Two", Enclosure("two.mp4", "2"), "video/mp4"));
            IPodcastsDataModel model = Start();

            Podcast podcast = Assert.Single(model.Podcasts);
            Assert.Equal("Local show", podcast.Title);
            Assert.Equal(new[] { "One", "Two" }, new[] { podcast.Episodes[0].Title, podcast.Episodes[1].Title });
            // Status combines New with a media flag taken from the enclosure type: audio/mpeg
            // gives Audio and video/mp4 gives Video.
            Assert.Equal(StatusFlags.New | StatusFlags.Audio, podcast.Episodes[0].Status);
            Assert.Equal(StatusFlags.New | StatusFlags.Video, podcast.Episodes[1].Status);
            // ToUniversalTime makes the comparison independent of the machine's time zone.
            Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc), podcast.Episodes[0].Date.ToUniversalTime());
        }

        [Fact]
        public void DownloadRaisesAndLowersCountAndLeavesFile()
        {
            WriteFeed(Item("One", Enclosure("one.mp3", "episode one"), "audio/mpeg"));
            IPodcastsDataModel model = Start();
            Episode episode = model.Podcasts[0].Episodes[0];

            Assert.Equal(new[] { 1, 0 }, Download(model, episode));
            // After a download, New is replaced by Downloaded while the media flag stays.
            Assert.Equal(StatusFlags.Downloaded | StatusFlags.Audio, episode.Status);
            Assert.Equal("Downloaded", episode.StatusText);
            Assert.Equal("episode one", File.ReadAllText(episode.FilePath));
            Assert.False(component.IsBusy());
        }

        [Fact]
        public void MissingEnclosureFailsAndUnreadableFeedMarksPodcastFailed()
        {
            // The enclosure points at a file that is never written, so the download fails but
            // still raises and lowers the count.
            WriteFeed(Item("Gone", new Uri(Path.Combine(folder, "gone.mp3")).AbsoluteUri, "audio/mpeg"));
            IPodcastsDataModel model = Start();
            Episode episode = model.Podcasts[0].Episodes[0];

            Assert.Equal(new[] { 1, 0 }, Download(model, episode));
            Assert.Equal("Failed", episode.StatusText);
            Assert.False(File.Exists(episode.FilePath));

            // Replacing the feed with text that is not XML makes the next Update mark the podcast
            // itself as failed.
            File.WriteAllText(feed, "not a feed");
            component.Engine.Update();
            Assert.Equal("Failed", model.Podcasts[0].StatusText);
        }

        [Fact]
        public void DatabaseChangeReachesModel()
        {
            string one = Item("One", Enclosure("one.mp3", "1"), "audio/mpeg");
            WriteFeed(one);
            IPodcastsDataModel model = Start();
            Podcast podcast = model.Podcasts[0];
            Episode first = podcast.Episodes[0];

            WriteFeed(Item("Two", Enclosure("two.mp3", "2"), "audio/mpeg"), one);
            component.Engine.Update();

            // Update merges into the existing model: the same podcast object stays, the new item
            // is placed first with status New, and the unchanged episode keeps its object
            // identity.
            Assert.Same(podcast, Assert.Single(model.Podcasts));
            Assert.Equal(2, podcast.Episodes.Count);
            Assert.Equal("Two", podcast.Episodes[0].Title);
            Assert.Equal("New", podcast.Episodes[0].StatusText);
            Assert.Same(first, podcast.Episodes[1]);

            // An empty list file drops the podcast from the model.
            File.WriteAllText(Path.Combine(folder, "podcasts.txt"), "");
            component.Engine.Update();
            Assert.Empty(model.Podcasts);
        }

        [Fact]
        public void StopAllLeavesNothingProcessing()
        {
            List<string> items = new List<string>();
            for (int i = 0; i < 5; i++)
                items.Add(Item("E" + i, Enclosure("e" + i + ".mp3", new string('x', 100000)), "audio/mpeg"));
            WriteFeed(items.ToArray());
            IPodcastsDataModel model = Start();
            ManualResetEventSlim idle = new ManualResetEventSlim();
            model.PropertyChanged += (s, e) => { if (model.ProcessingCount == 0) idle.Set(); };
            foreach (Episode episode in model.Podcasts[0].Episodes)
                model.DownloadEpisode(episode);

            // StopAll is called right after the downloads are queued, so each episode ends either
            // still New or fully Downloaded, and the check accepts both.
            component.StopAll();

            Assert.True(idle.Wait(10000));
            Assert.False(component.IsBusy());
            foreach (Episode episode in model.Podcasts[0].Episodes)
                Assert.Contains(episode.StatusText, new[] { "New", "Downloaded" });
        }

        [Fact]
        public void StatusFlagRules()
        {
            // HasAllFlags is true for an empty required set and false when any required flag is
            // missing.
            Assert.True(StatusFlags.HasAllFlags(StatusFlags.New, 0));
            Assert.False(StatusFlags.HasAllFlags(StatusFlags.New, StatusFlags.New | StatusFlags.Audio));
            // ChangeFlags applied to Audio with New passed as both of its other arguments gives
            // Audio.
            Assert.Equal(StatusFlags.Audio, StatusFlags.ChangeFlags(StatusFlags.Audio, StatusFlags.New, StatusFlags.New));
            // When Downloading and Downloaded are both set, ToText reports Downloading.
            Assert.Equal("Downloading", StatusFlags.ToText(StatusFlags.Downloading | StatusFlags.Downloaded));
        }
    }
}
