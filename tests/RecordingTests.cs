/*
 * Exercises the recording scheduler with a clock the test controls. The ripper engine is built
 * from a stations file and a jobs file in a temporary folder, a lambda that returns the now field,
 * and an infinite timer period, so time moves only when a test changes now and calls Tick itself.
 * Jobs are added and removed through the component's data model, and a restart, done by disposing
 * and calling Start again, shows what the jobs file kept. The model reports refusals as integer
 * codes, and jobs move through status values 0, 2 and 3 as Tick reaches their start and end times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AutoRip;
using Xunit;

namespace CytaRo.Tests
{
    public class RecordingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RecordingTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Starting value of the clock; tests advance it by minutes before each Tick.
        /// </summary>
        private DateTime now = new DateTime(2030, 5, 1, 12, 0, 0);
        private RipperEngine ripper;
        private RipperTormeraComponent component;

        public RecordingTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "stations.xml"),
                "<Stations><Station id=\"7\" name=\"Jazz\" url=\"http://radio.example.org/jazz\" />"
                + "<Station id=\"5\" name=\"News\" url=\"http://radio.example.org/news\" /></Stations>");
            component = Start();
        }

        // As the kernel does: the ripper stand-in, the component, and its model.
        private RipperTormeraComponent Start()
        {
            // Timeout.InfiniteTimeSpan keeps the engine from ticking on its own, and () => now
            // reads the field at every call, so later changes to now are seen.
            ripper = new RipperEngine(Path.Combine(folder, "stations.xml"), Path.Combine(folder, "jobs.xml"), () => now, Timeout.InfiniteTimeSpan);
            return new RipperTormeraComponent(ripper);
        }

        private IAutoRipDataModel Model => component.GetDataModel();

        private IRecordingTimer AddJob(int startMinutes, int endMinutes)
        {
            // Station 7 is in the stations file, so the job is accepted and AddRecordingTimer
            // returns 0.
            Model.CurrentSelectedServerID = 7;
            Assert.Equal(0, Model.AddRecordingTimer(now.AddMinutes(startMinutes), now.AddMinutes(endMinutes)));
            // Finds the new job by its start time, which each test keeps unique.
            return Model.RecordingTimers.Single(t => t.StartDate == now.AddMinutes(startMinutes));
        }

        public void Dispose()
        {
            component.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AddedJobsAreListedByStartDateAndKeptBetweenRuns()
        {
            AddJob(90, 120);
            AddJob(10, 20);
            AddJob(30, 40);
            Assert.Equal("Jazz", Model.RecordingTimers[0].StationName);
            SortRecTimerByStartDate sort = new SortRecTimerByStartDate();
            List<IRecordingTimer> sorted = Model.RecordingTimers.ToList();
            sorted.Sort(sort.Compare);
            // The comparer orders jobs by start date; SwitchSortDirection reverses the same
            // instance, turning 10, 30, 90 into 90, 30, 10.
            Assert.Equal(new[] { 10, 30, 90 }, sorted.Select(t => (int)(t.StartDate - now).TotalMinutes));
            sort.SwitchSortDirection();
            sorted.Sort(sort.Compare);
            Assert.Equal(new[] { 90, 30, 10 }, sorted.Select(t => (int)(t.StartDate - now).TotalMinutes));

            component.Dispose();
            component = Start();

            // After a restart the jobs come back in the order they were added, not sorted, with
            // their end dates kept and status 0.
            Assert.Equal(new[] { now.AddMinutes(90), now.AddMinutes(10), now.AddMinutes(30) }, Model.RecordingTimers.Select(t => t.StartDate));
            Assert.Equal(now.AddMinutes(120), Model.RecordingTimers[0].EndDate);
            Assert.All(Model.RecordingTimers, t => Assert.Equal(0, t.Status));
        }

        [Fact]
        public void ModelListsTheStationsOfTheStationsFile()
        {
            // Stations maps each station id in the file to its name.
            Assert.Equal(new Dictionary<int, string> { { 7, "Jazz" }, { 5, "News" } }, Model.Stations);
        }

        [Fact]
        public void EachRuleRefusesItsCase()
        {
            Model.CurrentSelectedServerID = 7;
            // Each refusal has its own code: a start in the past gives 1, an end before the start
            // 2, a span of two days 4, and a station id missing from the file 3.
            Assert.Equal(1, Model.AddRecordingTimer(now.AddMinutes(-1), now.AddMinutes(30)));
            Assert.Equal(2, Model.AddRecordingTimer(now.AddMinutes(30), now.AddMinutes(10)));
            Assert.Equal(4, Model.AddRecordingTimer(now.AddMinutes(10), now.AddDays(2)));
            Model.CurrentSelectedServerID = 8;
            Assert.Equal(3, Model.AddRecordingTimer(now.AddMinutes(10), now.AddMinutes(30)));

            // Refused jobs leave no entry, and no jobs file is written.
            Assert.Empty(Model.RecordingTimers);
            Assert.False(File.Exists(Path.Combine(folder, "jobs.xml")));
        }

        [Fact]
        public void RemovedJobLeavesTheListAndTheFile()
        {
            IRecordingTimer kept = AddJob(10, 20);
            // Removal also updates the jobs file, as the restart below shows.
            Model.RemoveRecordingTimer(AddJob(30, 40));

            Assert.Equal(new[] { kept }, Model.RecordingTimers);
            component.Dispose();
            component = Start();
            Assert.Equal(now.AddMinutes(10), Model.RecordingTimers.Single().StartDate);
        }

        [Fact]
        public void JobRecordsFromItsStartAndFinishesAtItsEnd()
        {
            RipJobData job = (RipJobData)AddJob(10, 20);
            int changes = 0;
            job.PropertyChanged += (s, e) => changes++;

            // Before the start time, Tick leaves the job waiting at status 0.
            ripper.Tick();
            Assert.Equal(0, job.Status);

            now = now.AddMinutes(10);
            ripper.Tick();
            Assert.Equal(2, job.Status);
            Assert.True(component.IsBusy);
            // Starting a recording raises two property changes on the job, and finishing it raises
            // one more.
            Assert.Equal(2, changes);
            long size = new FileInfo(job.RecordingPath).Length;
            now = now.AddMinutes(5);
            ripper.Tick();
            // The recording file grows between ticks while the job runs.
            Assert.True(new FileInfo(job.RecordingPath).Length > size);

            now = now.AddMinutes(5);
            ripper.Tick();
            Assert.Equal(3, job.Status);
            // At the end time the job finishes with StopCode 2 and a StopTime equal to the clock
            // at that tick.
            Assert.Equal(2, job.StopCode);
            Assert.Equal(now, job.StopTime);
            Assert.False(component.IsBusy);
            Assert.Equal(3, changes);
        }

        [Fact]
        public void StopAllEndsRunningJobsAsStoppedByTheUser()
        {
            RipJobData running = (RipJobData)AddJob(1, 30);
            IRecordingTimer waiting = AddJob(20, 40);
            int busyChanges = 0;
            component.BusyChanged += () => busyChanges++;
            now = now.AddMinutes(1);
            ripper.Tick();

            // StopAll ends only the running job, giving it StopCode 1; the job that has not
            // started stays at 0.
            component.StopAll();

            Assert.Equal(3, running.Status);
            Assert.Equal(1, running.StopCode);
            Assert.Equal(0, waiting.Status);
            Assert.False(component.IsBusy);
            // BusyChanged fires once when recording starts and once when StopAll ends it.
            Assert.Equal(2, busyChanges);
        }

        [Fact]
        public void StateWordMovesOnlyByTheRecordingRules()
        {
            // A new job starts at status 0; TryBeginRecording and TryEndRecording each succeed
            // only from their own starting state, and a finished job at 3 accepts neither.
            RipJobData job = new RipJobData();
            Assert.False(job.TryEndRecording());
            Assert.True(job.TryBeginRecording());
            Assert.False(job.TryBeginRecording());
            Assert.True(job.TryEndRecording());
            Assert.False(job.TryEndRecording());
            Assert.Equal(3, job.Status);

            // Setting status to 2 directly shows that TryEndRecording works from that value even
            // when TryBeginRecording was not used to reach it.
            job.status = 2;
            Assert.True(job.TryEndRecording());
            Assert.False(job.TryBeginRecording());
        }
    }
}
