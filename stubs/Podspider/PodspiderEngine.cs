// Stand-in for the podcast engine (the native Podspider library that 007_part's PodcastsModule
// reaches through CPodspider). Nothing leaves this machine: the podcast database is a plain file
// of subscribed feed addresses, one a line; each feed is RSS read with System.Xml from a path, a
// file:// address or a loopback URL; a download copies the episode's enclosure (same kinds of
// address) into the download folder. Listeners get the notices PodcastsModule's glue forwards:
// an episode enters processing (queued), leaves it (downloaded, failed or stopped), and the
// database changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Podcasts;

namespace Podspider
{
    public interface IPodspiderListener
    {
        void OnEpisodeProcessing(PodspiderEpisode episode);
        void OnEpisodeProcessed(PodspiderEpisode episode);
        void OnDatabaseChanged();
    }

    public class PodspiderPodcast
    {
        public string FeedUrl { get; internal set; }
        public string Title { get; internal set; }
        public int Status { get; internal set; }
        internal List<PodspiderEpisode> episodes = new List<PodspiderEpisode>();
    }

    public class PodspiderEpisode
    {
        public string Title { get; internal set; }
        public DateTime Date { get; internal set; }
        public string Enclosure { get; internal set; }
        public string FilePath { get; internal set; }
        public int Status { get; internal set; }
    }

    public class PodspiderEngine : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly TimeSpan updateInterval = TimeSpan.FromSeconds(30);
        private readonly string databaseFile;
        private readonly string downloadFolder;
        // dataLock guards the lists, the queue and the status words; updateLock keeps one Update
        // at a time, so feeds are read without holding dataLock.
        private readonly object dataLock = new object();
        private readonly object updateLock = new object();
        private readonly List<PodspiderPodcast> podcasts = new List<PodspiderPodcast>();
        private readonly Queue<PodspiderEpisode> queue = new Queue<PodspiderEpisode>();
        private readonly List<IPodspiderListener> listeners = new List<IPodspiderListener>();
        private CancellationTokenSource cancel = new CancellationTokenSource();
        private PodspiderEpisode current;
        private bool running;
        private Timer timer;

        public PodspiderEngine(string databaseFile, string downloadFolder)
        {
            this.databaseFile = databaseFile;
            this.downloadFolder = downloadFolder;
        }

        public void AddListener(IPodspiderListener listener)
        {
            lock (dataLock) listeners.Add(listener);
        }

        /// <summary>
        /// Reads the database at once on a timer thread, then again every 30 seconds.
        /// </summary>
        public void Open()
        {
            timer = new Timer(state => Update(), null, TimeSpan.Zero, updateInterval);
        }

        public void Close()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
            StopAll();
        }

        public void Dispose()
        {
            Close();
        }

        public IList<PodspiderPodcast> GetPodcasts()
        {
            lock (dataLock) return podcasts.ToArray();
        }

        public IList<PodspiderEpisode> GetEpisodes(PodspiderPodcast podcast)
        {
            lock (dataLock) return podcast.episodes.ToArray();
        }

        /// <summary>
        /// Busy while an episode is queued or being downloaded.
        /// </summary>
        public bool IsBusy
        {
            get { lock (dataLock) return current != null || queue.Count > 0; }
        }

        /// <summary>
        /// Re-reads the subscriptions file and every feed. Unseen items come in New (Downloaded
        /// when their file is already in the download folder); items gone from a feed are dropped;
        /// an unreadable feed marks its podcast Failed. Any change is reported once.
        /// </summary>
        public void Update()
        {
            lock (updateLock)
            {
                List<string> feeds = new List<string>();
                try
                {
                    if (File.Exists(databaseFile))
                        foreach (string line in File.ReadAllLines(databaseFile))
                            if (line.Trim().Length > 0)
                                feeds.Add(line.Trim());
                }
                catch (IOException)
                {
                    return;
                }
                List<PodspiderPodcast> updated = new List<PodspiderPodcast>();
                bool changed = false;
                foreach (string feed in feeds)
                {
                    if (updated.Exists(p => p.FeedUrl == feed))
                        continue;
                    PodspiderPodcast podcast = podcasts.Find(p => p.FeedUrl == feed);
                    if (podcast == null)
                    {
                        podcast = new PodspiderPodcast { FeedUrl = feed, Title = feed };
                        changed = true;
                    }
                    XmlDocument document = new XmlDocument();
                    try
                    {
                        using (Stream stream = Open(feed, CancellationToken.None))
                            document.Load(stream);
                    }
                    catch (Exception)
                    {
                        document = null;
                    }
                    lock (dataLock)
                        changed |= Merge(podcast, document);
                    updated.Add(podcast);
                }
                lock (dataLock)
                {
                    changed |= updated.Count != podcasts.Count;
                    podcasts.Clear();
                    podcasts.AddRange(updated);
                }
                if (changed)
                    Notify(l => l.OnDatabaseChanged());
            }
        }

        private bool Merge(PodspiderPodcast podcast, XmlDocument feed)
        {
            int previous = podcast.Status;
            podcast.Status = feed == null ? StatusFlags.ChangeFlags(previous, StatusFlags.Failed, 0)
                                          : StatusFlags.ChangeFlags(previous, 0, StatusFlags.Failed);
            bool changed = podcast.Status != previous;
            if (feed == null)
                return changed;
            string title = Text(feed.SelectSingleNode("/rss/channel/title"));
            if (title != null && title != podcast.Title)
            {
                podcast.Title = title;
                changed = true;
            }
            List<PodspiderEpisode> episodes = new List<PodspiderEpisode>();
            foreach (XmlNode item in feed.SelectNodes("/rss/channel/item"))
            {
                XmlElement enclosure = item["enclosure"];
                string url = enclosure == null ? null : enclosure.GetAttribute("url");
                if (string.IsNullOrEmpty(url) || episodes.Exists(e => e.Enclosure == url))
                    continue;
                PodspiderEpisode episode = podcast.episodes.Find(e => e.Enclosure == url);
                if (episode == null)
                {
                    episode = new PodspiderEpisode { Enclosure = url };
                    episode.FilePath = Path.Combine(downloadFolder, SafeName(podcast.Title), SafeName(FileName(url)));
                    int media = enclosure.GetAttribute("type").StartsWith("video") ? StatusFlags.Video : StatusFlags.Audio;
                    episode.Status = media | (File.Exists(episode.FilePath) ? StatusFlags.Downloaded : StatusFlags.New);
                    changed = true;
                }
                string itemTitle = Text(item["title"]) ?? FileName(url);
                DateTimeOffset published;
                DateTime date = DateTimeOffset.TryParse(Text(item["pubDate"]), CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal, out published) ? published.LocalDateTime : DateTime.MinValue;
                if (itemTitle != episode.Title || date != episode.Date)
                {
                    episode.Title = itemTitle;
                    episode.Date = date;
                    changed = true;
                }
                episodes.Add(episode);
            }
            changed |= episodes.Count != podcast.episodes.Count;
            podcast.episodes = episodes;
            return changed;
        }

        /// <summary>
        /// Queues the episode (New, Failed and Downloaded give way to Queued) and reports it as
        /// processing.
        /// </summary>
        public void Download(PodspiderEpisode episode)
        {
            bool start;
            lock (dataLock)
            {
                if (current == episode || queue.Contains(episode))
                    return;
                episode.Status = StatusFlags.ChangeFlags(episode.Status, StatusFlags.Queued, StatusFlags.New | StatusFlags.Failed | StatusFlags.Downloaded);
                queue.Enqueue(episode);
                start = !running;
                running = true;
            }
            Notify(l => l.OnEpisodeProcessing(episode));
            Notify(l => l.OnDatabaseChanged());
            if (start)
                Task.Run(ProcessQueue);
        }

        private void ProcessQueue()
        {
            while (true)
            {
                PodspiderEpisode episode;
                CancellationToken token;
                lock (dataLock)
                {
                    if (queue.Count == 0)
                    {
                        running = false;
                        return;
                    }
                    episode = current = queue.Dequeue();
                    token = cancel.Token;
                    episode.Status = StatusFlags.ChangeFlags(episode.Status, StatusFlags.Downloading, StatusFlags.Queued);
                }
                Notify(l => l.OnDatabaseChanged());
                int result = StatusFlags.Downloaded;
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(episode.FilePath));
                    using (Stream source = Open(episode.Enclosure, token))
                    using (Stream target = File.Create(episode.FilePath))
                        source.CopyToAsync(target, token).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    // A stopped download is offered again as New; no partial file is kept.
                    result = e is OperationCanceledException ? StatusFlags.New : StatusFlags.Failed;
                    try
                    {
                        if (File.Exists(episode.FilePath))
                            File.Delete(episode.FilePath);
                    }
                    catch (IOException)
                    {
                    }
                }
                lock (dataLock)
                {
                    episode.Status = StatusFlags.ChangeFlags(episode.Status, result, StatusFlags.Downloading);
                    current = null;
                }
                Notify(l => l.OnDatabaseChanged());
                Notify(l => l.OnEpisodeProcessed(episode));
            }
        }

        /// <summary>
        /// Stop-all: queued episodes go back to New and the running download is cancelled.
        /// </summary>
        public void StopAll()
        {
            List<PodspiderEpisode> dropped;
            lock (dataLock)
            {
                dropped = new List<PodspiderEpisode>(queue);
                queue.Clear();
                foreach (PodspiderEpisode episode in dropped)
                    episode.Status = StatusFlags.ChangeFlags(episode.Status, StatusFlags.New, StatusFlags.Queued);
                cancel.Cancel();
                cancel = new CancellationTokenSource();
            }
            if (dropped.Count > 0)
                Notify(l => l.OnDatabaseChanged());
            foreach (PodspiderEpisode episode in dropped)
                Notify(l => l.OnEpisodeProcessed(episode));
        }

        private void Notify(Action<IPodspiderListener> notice)
        {
            IPodspiderListener[] all;
            lock (dataLock) all = listeners.ToArray();
            foreach (IPodspiderListener listener in all)
                notice(listener);
        }

        /// <summary>
        /// Opens a path, a file:// address or a loopback URL; any other host is refused.
        /// </summary>
        private static Stream Open(string address, CancellationToken token)
        {
            Uri uri;
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || uri.IsFile)
                return File.OpenRead(uri != null && uri.IsFile ? uri.LocalPath : address);
            if (!uri.IsLoopback)
                throw new IOException("Not on this machine: " + address);
            return http.GetStreamAsync(uri, token).GetAwaiter().GetResult();
        }

        private static string FileName(string address)
        {
            Uri uri;
            return Path.GetFileName(Uri.TryCreate(address, UriKind.Absolute, out uri) ? uri.LocalPath : address);
        }

        private static string SafeName(string name)
        {
            return string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
        }

        private static string Text(XmlNode node)
        {
            return node == null ? null : node.InnerText.Trim();
        }
    }
}
