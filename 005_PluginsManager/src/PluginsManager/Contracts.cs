using System;
using System.Collections.ObjectModel;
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
    /// thread, each change from another thread is made on that thread, with its notifications.
    /// </summary>
    public class MTObservableCollection<T> : ObservableCollection<T>
    {
        private SynchronizationContext uiContext;

        public void Init()
        {
            uiContext = SynchronizationContext.Current;
        }

        private void OnUiThread(Action change)
        {
            if (uiContext == null || uiContext == SynchronizationContext.Current)
                change();
            else
                uiContext.Send(delegate { change(); }, null);
        }

        protected override void InsertItem(int index, T item) { OnUiThread(() => base.InsertItem(index, item)); }

        protected override void RemoveItem(int index) { OnUiThread(() => base.RemoveItem(index)); }

        protected override void SetItem(int index, T item) { OnUiThread(() => base.SetItem(index, item)); }

        protected override void MoveItem(int oldIndex, int newIndex) { OnUiThread(() => base.MoveItem(oldIndex, newIndex)); }

        protected override void ClearItems() { OnUiThread(() => base.ClearItems()); }
    }
}
