using System;
using System.IO;
using Podspider;

namespace Podcasts
{
    /// <summary>
    /// The podcasts component (PodcastsModule's CPodcastsTormeraComponentDll): it opens the engine
    /// over the user's data folder (subscriptions in podcasts.txt, downloads under Podcasts\),
    /// makes the model and, as the engine's listener, forwards its notices to the model as
    /// PodcastsModule's glue does. The kernel hands DataModel to MainWnd.AddDataModel, reads
    /// IsBusy() for stop-all (a ProcessingCount change on the model tells when it may differ),
    /// calls StopAll() for EBI_STOP_ALL and Dispose() at exit.
    /// </summary>
    public class PodcastsTormeraComponent : IPodspiderListener, IDisposable
    {
        private readonly PodspiderEngine engine;
        private readonly PodcastsDataModel dataModel;

        public PodcastsTormeraComponent(string dataFolder)
        {
            engine = new PodspiderEngine(Path.Combine(dataFolder, "podcasts.txt"), Path.Combine(dataFolder, "Podcasts"));
            dataModel = new PodcastsDataModel(engine);
            engine.AddListener(this);
            engine.Open();
        }

        public IPodcastsDataModel DataModel { get { return dataModel; } }

        internal PodspiderEngine Engine { get { return engine; } }

        public bool IsBusy()
        {
            return engine.IsBusy;
        }

        public void StopAll()
        {
            engine.StopAll();
        }

        public void OnEpisodeProcessing(PodspiderEpisode episode)
        {
            dataModel.ChangeProcessingCount(1);
        }

        public void OnEpisodeProcessed(PodspiderEpisode episode)
        {
            dataModel.ChangeProcessingCount(-1);
        }

        public void OnDatabaseChanged()
        {
            dataModel.OnDatabaseChanged();
        }

        public void Dispose()
        {
            engine.Close();
        }
    }
}
