using System;

namespace AutoRip
{
    /// <summary>
    /// A recording job as the dialogs see it. Status: 0 idle, 1 starting, 2 recording, 3 finished.
    /// </summary>
    public interface IRecordingTimer
    {
        DateTime StartDate { get; }

        DateTime EndDate { get; }

        string StationName { get; }

        int Status { get; }

        int StopCode { get; }
    }
}
