using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using Podspider;

namespace Podcasts
{
    /// <summary>
    /// What the podcasts tab shows and calls.
    /// </summary>
    public interface IPodcastsDataModel : INotifyPropertyChanged
    {
        ObservableCollection<Podcast> Podcasts { get; }
        int ProcessingCount { get; }
        void DownloadEpisode(Episode episode);
    }

    /// <summary>
    /// The podcasts model over the engine. The engine's notices arrive on its own threads
    /// (PodcastsModule's OnEpisodeProcessing and OnDatabaseChanged); they are posted to the thread
    /// that created the model, the UI thread in the program, or handled at once where that thread
    /// has no synchronization context.
    /// </summary>
    public class PodcastsDataModel : IPodcastsDataModel
    {
        private readonly PodspiderEngine engine;
        private readonly SynchronizationContext uiContext;
        private readonly ObservableCollection<Podcast> podcasts = new ObservableCollection<Podcast>();
        private int processingCount;

        public PodcastsDataModel(PodspiderEngine engine)
        {
            this.engine = engine;
            uiContext = SynchronizationContext.Current;
        }

        public ObservableCollection<Podcast> Podcasts { get { return podcasts; } }
        public int ProcessingCount { get { return processingCount; } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void ChangeProcessingCount(int change)
        {
            Post(() =>
            {
                processingCount += change;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("ProcessingCount"));
            });
        }

        public void OnDatabaseChanged()
        {
            Post(() => Synchronize(podcasts, engine.GetPodcasts(), p => p.source,
                s => new Podcast(s, engine), p => p.Refresh(engine)));
        }

        public void DownloadEpisode(Episode episode)
        {
            engine.Download(episode.source);
        }

        private void Post(Action action)
        {
            if (uiContext != null)
                uiContext.Post(state => action(), null);
            else
                lock (podcasts) action();
        }

        /// <summary>
        /// Makes items follow sources in order: an item keeps its object (and the view its
        /// selection) while its source stays, new sources get new items, gone ones are removed.
        /// </summary>
        internal static void Synchronize<TItem, TSource>(ObservableCollection<TItem> items, IList<TSource> sources,
            Func<TItem, TSource> sourceOf, Func<TSource, TItem> create, Action<TItem> refresh) where TSource : class
        {
            for (int i = 0; i < sources.Count; i++)
            {
                int at = i;
                while (at < items.Count && sourceOf(items[at]) != sources[i])
                    at++;
                if (at == items.Count)
                {
                    items.Insert(i, create(sources[i]));
                    continue;
                }
                if (at != i)
                    items.Move(at, i);
                refresh(items[i]);
            }
            while (items.Count > sources.Count)
                items.RemoveAt(items.Count - 1);
        }
    }
}
