using System;
using System.Runtime.InteropServices;

namespace AutoRip
{
    /// <summary>
    /// The radio ripper component the kernel creates: it joins the ripper to its data model as the
    /// native component did (GetDataModel, OnRecordingTimerNotify) and stops all recordings.
    /// </summary>
    public class RipperTormeraComponent : IDisposable
    {
        private RipperEngine ripper;
        private GCHandle ripperHandle;
        private unsafe CRecordingTimerManager* recordingTimerManager;
        private unsafe CRipperThreadManager* ripperThreadManager;
        private AutoRipDataModel dataModel;

        public unsafe RipperTormeraComponent(RipperEngine ripper)
        {
            this.ripper = ripper;
            ripperHandle = GCHandle.Alloc(ripper);
            recordingTimerManager = (CRecordingTimerManager*)NativeMemory.AllocZeroed((nuint)sizeof(CRecordingTimerManager));
            recordingTimerManager->engine = GCHandle.ToIntPtr(ripperHandle);
            ripperThreadManager = (CRipperThreadManager*)NativeMemory.AllocZeroed((nuint)sizeof(CRipperThreadManager));
            ripperThreadManager->engine = GCHandle.ToIntPtr(ripperHandle);
            ripper.SetRecordingTimerNotifier(OnRecordingTimerNotify);
            ripper.LoadRecordingTimers();
            ripper.StartRipperThreads();
        }

        /// <summary>
        /// Raised when recordings start running or all have ended (for the stop-all button).
        /// </summary>
        public event Action BusyChanged
        {
            add => ripper.BusyChanged += value;
            remove => ripper.BusyChanged -= value;
        }

        public bool IsBusy => ThreadManager.GetRunningRipperCount() > 0;

        private unsafe RipperEngine ThreadManager => (RipperEngine)GCHandle.FromIntPtr(ripperThreadManager->engine).Target;

        /// <summary>
        /// The model is created on first use, on the thread its job list is to change on.
        /// </summary>
        public unsafe AutoRipDataModel GetDataModel()
        {
            if (dataModel == null)
                dataModel = new AutoRipDataModel(recordingTimerManager, ripperThreadManager);
            return dataModel;
        }

        public void StopAll()
        {
            ThreadManager.StopAllRippers();
        }

        /// <summary>
        /// Only notices whose code is 0 reach the model: message 0 adds, 1 removes, 2 to 6 update.
        /// </summary>
        internal void OnRecordingTimerNotify(RipJobData job, int message, int code)
        {
            if (code != 0)
                return;
            if (message == 0)
                GetDataModel().AddRipJob(job);
            else if (message == 1)
                GetDataModel().RemoveRipJob(job);
            else if (message >= 2 && message <= 6)
                GetDataModel().UpdateJob(job);
        }

        public unsafe void Dispose()
        {
            ripper.StopRecordingTimers();
            ripper.SetRecordingTimerNotifier(null);
            NativeMemory.Free(recordingTimerManager);
            NativeMemory.Free(ripperThreadManager);
            recordingTimerManager = null;
            ripperThreadManager = null;
            ripperHandle.Free();
        }
    }
}
