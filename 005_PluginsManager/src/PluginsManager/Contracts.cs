using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace PluginsManager
{
    /// <summary>
    /// A prompt a plug-in met (captcha, login) that waits for the user.
    /// </summary>
    public interface IManagedImpediment : IDisposable
    {
        int id { get; }
        void Processed(bool bSolvedOk);
    }

    public interface ICaptchaImpediment : IManagedImpediment
    {
    }

    public interface ILoginImpediment : IManagedImpediment
    {
        bool shouldSave { get; set; }
        bool isRetry { get; }
    }

    public interface IImpedimentQueueDataModel
    {
        MTObservableCollection<IManagedImpediment> impediments { get; }
        void Init();
    }

    /// <summary>
    /// An observable collection that may be changed from any thread: after Init(), called on the UI
    /// thread, its change notifications are raised on that thread.
    /// </summary>
    public class MTObservableCollection<T> : ObservableCollection<T>
    {
        private SynchronizationContext uiContext;

        public void Init()
        {
            uiContext = SynchronizationContext.Current;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (uiContext == null || uiContext == SynchronizationContext.Current)
                base.OnCollectionChanged(e);
            else
                uiContext.Send(delegate { base.OnCollectionChanged(e); }, null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (uiContext == null || uiContext == SynchronizationContext.Current)
                base.OnPropertyChanged(e);
            else
                uiContext.Send(delegate { base.OnPropertyChanged(e); }, null);
        }
    }
}
