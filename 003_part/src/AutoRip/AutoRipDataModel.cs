/*
 * Mirrors the ripper engine's recording jobs in an observable list and forwards add and remove
 * requests to that engine. The engine is found by resolving the GCHandle stored in the native
 * timer manager. Job notices arrive from the ripper's timer thread and are replayed through the
 * synchronization context captured when the model was built, so the list only changes there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace AutoRip
{
    /// <summary>
    /// The recording jobs of the ripper. The ripper's notices (AddRipJob, RemoveRipJob, UpdateJob)
    /// come from its timer thread; the job list changes on the thread that created the model.
    /// </summary>
    public class AutoRipDataModel : IAutoRipDataModel
    {
        private unsafe CRecordingTimerManager* recordingTimerManager;
        private unsafe CRipperThreadManager* ripperThreadManager;
        /// <summary>
        /// Captured on the constructing thread; when that thread has no context this is null, and
        /// every change runs on the notifying thread.
        /// </summary>
        private SynchronizationContext context = SynchronizationContext.Current;
        private ObservableCollection<IRecordingTimer> recordingTimers = new ObservableCollection<IRecordingTimer>();

        internal unsafe AutoRipDataModel(CRecordingTimerManager* recordingTimerManager, CRipperThreadManager* ripperThreadManager)
        {
            this.recordingTimerManager = recordingTimerManager;
            this.ripperThreadManager = ripperThreadManager;
        }

        public int CurrentSelectedServerID { get; set; }

        public IDictionary<int, string> Stations => Ripper.GetStations();

        public ObservableCollection<IRecordingTimer> RecordingTimers => recordingTimers;

        private unsafe RipperEngine Ripper => (RipperEngine)GCHandle.FromIntPtr(recordingTimerManager->engine).Target;

        public int AddRecordingTimer(DateTime start, DateTime end)
        {
            return Ripper.CreateRecordingTimer(CurrentSelectedServerID, start, end, 0);
        }

        public void RemoveRecordingTimer(IRecordingTimer timer)
        {
            Ripper.RemoveRecordingTimer((RipJobData)timer);
        }

        internal void AddRipJob(RipJobData job)
        {
            // The Contains check keeps a job listed once if its add notice repeats.
            OnModelThread(() => { if (!recordingTimers.Contains(job)) recordingTimers.Add(job); });
        }

        internal void RemoveRipJob(RipJobData job)
        {
            OnModelThread(() => recordingTimers.Remove(job));
        }

        internal void UpdateJob(RipJobData job)
        {
            OnModelThread(job.RaiseChanged);
        }

        private void OnModelThread(Action action)
        {
            // Post is asynchronous, so from other threads the notifier returns before the list
            // changes.
            if (context == null || context == SynchronizationContext.Current)
                action();
            else
                context.Post(_ => action(), null);
        }
    }
}
