using System;
using System.ComponentModel;
using System.Threading;

namespace AutoRip
{
    /// <summary>
    /// The managed data of one recording job; the ripper keeps this same object for the job's
    /// whole life, so the model gets one instance on add, remove and update.
    /// </summary>
    public class RipJobData : IRecordingTimer, INotifyPropertyChanged
    {
        internal string stationName = "";
        internal DateTime startDate;
        internal DateTime endDate;
        // The state word: 0 idle, 1 starting, 2 recording, 3 finished.
        internal int status;
        internal int stationId;
        internal string recordingPath = "";
        internal int stopCode;
        internal DateTime stopTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime StartDate => startDate;

        public DateTime EndDate => endDate;

        public string StationName => stationName;

        public int Status => Interlocked.CompareExchange(ref status, 0, 0);

        public int StopCode => stopCode;

        public int StationId => stationId;

        public string RecordingPath => recordingPath;

        public DateTime StopTime => stopTime;

        /// <summary>
        /// Moves the job 0 -> 1; of two callers on an idle job exactly one wins.
        /// </summary>
        internal bool TryBeginRecording()
        {
            return Interlocked.CompareExchange(ref status, 1, 0) == 0;
        }

        /// <summary>
        /// Moves the job 2 -> 3, else 1 -> 3; an idle or finished job is left alone.
        /// </summary>
        internal bool TryEndRecording()
        {
            return Interlocked.CompareExchange(ref status, 3, 2) == 2 || Interlocked.CompareExchange(ref status, 3, 1) == 1;
        }

        internal void RaiseChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
