using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AutoRip
{
    /// <summary>
    /// The recording jobs of the radio ripper, for the rip-jobs dialog.
    /// </summary>
    public interface IAutoRipDataModel
    {
        /// <summary>
        /// The station new jobs are added for.
        /// </summary>
        int CurrentSelectedServerID { get; set; }

        /// <summary>
        /// The ripper's stations: their names by id.
        /// </summary>
        IDictionary<int, string> Stations { get; }

        /// <summary>
        /// The jobs; changed on the thread that created the model.
        /// </summary>
        ObservableCollection<IRecordingTimer> RecordingTimers { get; }

        /// <summary>
        /// Adds a job for the selected station; returns the notify code, 0 when accepted.
        /// </summary>
        int AddRecordingTimer(DateTime start, DateTime end);

        void RemoveRecordingTimer(IRecordingTimer timer);
    }
}
