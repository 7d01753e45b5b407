// Stands in for the absent native radio ripper: its recording-timer manager, ripper threads, server
// operations and stations database. No stream is recorded: a job's timer moves it idle -> starting ->
// recording -> finished at its start and end times and writes a placeholder file that grows while it
// "records". Stations come from a plain file {id, name, stream URL}; jobs are kept in a jobs file
// with the eight fields of the native job (dates as OLE automation numbers). The clock and the tick
// period are given, so a test can drive the timers by calling Tick.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace AutoRip
{
    public class RipperEngine : IDisposable
    {
        // The server stop codes this stand-in ends a job with (the code does not say which ones
        // the native ripper used); Module1.ToRipJobStopCode (003_part) maps them to job stop codes 2, 1 and 5.
        internal const int ServerStopEndTimeReached = 9;
        internal const int ServerStopByUser = 11;
        internal const int ServerStopStationUnknown = 17;

        // Notify codes of the validation rules; 0 = accepted.
        internal const int CodeStartTimePassed = 1;
        internal const int CodeEndNotAfterStart = 2;
        internal const int CodeUnknownStation = 3;
        internal const int CodeRangeTooLong = 4;

        // Notify messages: 0 added, 1 removed, 2 starting, 3 recording, 4 finished.
        private const int MsgAdded = 0, MsgRemoved = 1, MsgStarting = 2, MsgRecording = 3, MsgFinished = 4;

        // The longest job the range check lets through (the stand-in's choice).
        private static readonly TimeSpan maxRecordingLength = TimeSpan.FromHours(24);

        private readonly Dictionary<int, string[]> stations = new Dictionary<int, string[]>();
        private readonly List<RipJobData> jobs = new List<RipJobData>();
        private readonly string jobsFile;
        private readonly string recordingsFolder;
        private readonly Func<DateTime> clock;
        private readonly TimeSpan tickPeriod;
        private Action<RipJobData, int, int> notifier;
        private Timer timer;
        private bool busy;

        /// <summary>
        /// Raised when the first job starts or the last running one ends.
        /// </summary>
        public event Action BusyChanged;

        public RipperEngine(string stationsFile, string jobsFile, Func<DateTime> clock, TimeSpan tickPeriod)
        {
            this.jobsFile = jobsFile;
            this.clock = clock;
            this.tickPeriod = tickPeriod;
            recordingsFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(jobsFile)), "Recordings");
            if (File.Exists(stationsFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(stationsFile);
                foreach (XmlElement station in doc.GetElementsByTagName("Station"))
                    stations[int.Parse(station.GetAttribute("id"), CultureInfo.InvariantCulture)] = new[] { station.GetAttribute("name"), station.GetAttribute("url") };
            }
        }

        /// <summary>
        /// The stations' names by id, in the order of the stations file.
        /// </summary>
        public IDictionary<int, string> GetStations()
        {
            return stations.ToDictionary(s => s.Key, s => s.Value[0]);
        }

        public void SetRecordingTimerNotifier(Action<RipJobData, int, int> notifier)
        {
            this.notifier = notifier;
        }

        public void LoadRecordingTimers()
        {
            if (!File.Exists(jobsFile))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(jobsFile);
            lock (jobs)
            {
                foreach (XmlElement element in doc.GetElementsByTagName("Job"))
                {
                    // A missing or empty tag keeps the default.
                    RipJobData job = new RipJobData();
                    ReadValue(element, "StationName", ref job.stationName);
                    ReadValue(element, "StartTime", ref job.startDate);
                    ReadValue(element, "EndTime", ref job.endDate);
                    ReadValue(element, "Status", ref job.status);
                    ReadValue(element, "StationId", ref job.stationId);
                    ReadValue(element, "RecordingPath", ref job.recordingPath);
                    ReadValue(element, "StopCode", ref job.stopCode);
                    ReadValue(element, "StopTime", ref job.stopTime);
                    jobs.Add(job);
                    Notify(job, MsgAdded, 0);
                }
            }
        }

        public void StartRipperThreads()
        {
            if (tickPeriod != Timeout.InfiniteTimeSpan)
                timer = new Timer(_ => Tick(), null, tickPeriod, tickPeriod);
        }

        public void StopRecordingTimers()
        {
            timer?.Dispose();
            timer = null;
        }

        public void Dispose()
        {
            StopRecordingTimers();
        }

        public int CreateRecordingTimer(int stationId, DateTime start, DateTime end, int status)
        {
            lock (jobs)
            {
                RipJobData job = new RipJobData { stationId = stationId, startDate = start, endDate = end, status = status };
                int code = ValidateStartTime(start, clock());
                if (code == 0)
                    code = ValidateEndTime(start, end);
                if (code == 0)
                    code = ValidateStationId(stationId);
                if (code == 0)
                    code = ValidateTimeRange(start, end);
                if (code == 0)
                {
                    job.stationName = stations[stationId][0];
                    jobs.Add(job);
                    Save();
                }
                Notify(job, MsgAdded, code);
                return code;
            }
        }

        public void RemoveRecordingTimer(RipJobData job)
        {
            lock (jobs)
            {
                if (!jobs.Contains(job))
                    return;
                EndRecording(job, ServerStopByUser, clock());
                jobs.Remove(job);
                Save();
                Notify(job, MsgRemoved, 0);
                UpdateBusy();
            }
        }

        /// <summary>
        /// Ends every starting or recording job as stopped by the user; idle jobs keep waiting.
        /// </summary>
        public void StopAllRippers()
        {
            lock (jobs)
            {
                foreach (RipJobData job in jobs)
                    EndRecording(job, ServerStopByUser, clock());
                UpdateBusy();
            }
        }

        public int GetRunningRipperCount()
        {
            lock (jobs)
                return jobs.Count(j => j.Status == 1 || j.Status == 2);
        }

        /// <summary>
        /// One pass of the job timers at the clock's time.
        /// </summary>
        public void Tick()
        {
            lock (jobs)
            {
                DateTime now = clock();
                foreach (RipJobData job in jobs)
                {
                    if (now >= job.startDate && job.TryBeginRecording())
                        Notify(job, MsgStarting, 0);
                    if (job.Status == 1)
                        StartServerRecording(job);
                    if (job.Status == 2)
                    {
                        if (now >= job.endDate)
                            EndRecording(job, ServerStopEndTimeReached, now);
                        else
                            File.AppendAllText(job.recordingPath, (now - job.startDate).TotalSeconds.ToString(CultureInfo.InvariantCulture) + " s\n");
                    }
                }
                UpdateBusy();
            }
        }

        internal static int ValidateStartTime(DateTime start, DateTime now)
        {
            return start < now ? CodeStartTimePassed : 0;
        }

        internal static int ValidateEndTime(DateTime start, DateTime end)
        {
            return end <= start ? CodeEndNotAfterStart : 0;
        }

        internal int ValidateStationId(int stationId)
        {
            return stations.ContainsKey(stationId) ? 0 : CodeUnknownStation;
        }

        internal static int ValidateTimeRange(DateTime start, DateTime end)
        {
            return end - start > maxRecordingLength ? CodeRangeTooLong : 0;
        }

        private void StartServerRecording(RipJobData job)
        {
            if (!stations.ContainsKey(job.stationId))
            {
                EndRecording(job, ServerStopStationUnknown, clock());
                return;
            }
            if (Interlocked.CompareExchange(ref job.status, 2, 1) != 1)
                return;
            string name = string.Join("_", job.stationName.Split(Path.GetInvalidFileNameChars()));
            Directory.CreateDirectory(recordingsFolder);
            job.recordingPath = Path.Combine(recordingsFolder, name + " " + job.startDate.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".txt");
            File.WriteAllText(job.recordingPath, "Placeholder recording of " + stations[job.stationId][1] + "\n");
            Save();
            Notify(job, MsgRecording, 0);
        }

        private void EndRecording(RipJobData job, int serverStopCode, DateTime now)
        {
            if (!job.TryEndRecording())
                return;
            job.stopCode = (int)Module1.ToRipJobStopCode((eServerStopCode)serverStopCode);
            job.stopTime = now;
            Save();
            Notify(job, MsgFinished, 0);
        }

        private void UpdateBusy()
        {
            bool running = jobs.Any(j => j.Status == 1 || j.Status == 2);
            if (running != busy)
            {
                busy = running;
                BusyChanged?.Invoke();
            }
        }

        private void Notify(RipJobData job, int message, int code)
        {
            notifier?.Invoke(job, message, code);
        }

        private void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("RecordingTimers");
            doc.AppendChild(root);
            foreach (RipJobData job in jobs)
            {
                XmlElement element = doc.CreateElement("Job");
                root.AppendChild(element);
                string[,] values = {
                    { "StationName", job.stationName }, { "StartTime", ToOle(job.startDate) }, { "EndTime", ToOle(job.endDate) },
                    { "Status", job.Status.ToString(CultureInfo.InvariantCulture) }, { "StationId", job.stationId.ToString(CultureInfo.InvariantCulture) },
                    { "RecordingPath", job.recordingPath }, { "StopCode", job.stopCode.ToString(CultureInfo.InvariantCulture) }, { "StopTime", ToOle(job.stopTime) } };
                for (int i = 0; i < values.GetLength(0); i++)
                    element.AppendChild(doc.CreateElement(values[i, 0])).InnerText = values[i, 1];
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(jobsFile)));
            doc.Save(jobsFile);
        }

        private static string ToOle(DateTime date)
        {
            return date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Text(XmlElement job, string tag)
        {
            string text = (job[tag] == null) ? null : job[tag].InnerText;
            return string.IsNullOrEmpty(text) ? null : text;
        }

        private static void ReadValue(XmlElement job, string tag, ref string value)
        {
            value = Text(job, tag) ?? value;
        }

        private static void ReadValue(XmlElement job, string tag, ref int value)
        {
            if (Text(job, tag) != null)
                value = int.Parse(Text(job, tag), CultureInfo.InvariantCulture);
        }

        private static void ReadValue(XmlElement job, string tag, ref DateTime value)
        {
            if (Text(job, tag) != null)
                value = DateTime.FromOADate(double.Parse(Text(job, tag), CultureInfo.InvariantCulture));
        }
    }
}
