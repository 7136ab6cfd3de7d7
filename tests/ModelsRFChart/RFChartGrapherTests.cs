/*
 * Tests the RF chart grapher against one connected receiver, through one DevicesWorld that the
 * class fixture shares across all the tests. The constructor runs before each test but does the
 * connection setup only while the world is offline, and it always waits until the grapher lists
 * two materials. Capture starts capturing and waits until every chart holds enough samples. Each
 * test that captures ends it by stopping or by going offline. EngineLog reads the engine's status
 * recorder for the receiver, so charts can be compared with it. The last two tests build
 * materials, capture tasks and sources by hand, without the registered grapher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsRFChart
{
    /// <summary>
    /// The RF chart grapher of ModelManager's registrations, online with one receiver of the
    /// engine stand-in connected: one chart a receiver channel, filled from the engine's status
    /// recorder.
    /// </summary>
    public class RFChartGrapherTests : IClassFixture<DevicesWorld>
    {
        /// <summary>
        /// Also the address EngineLog uses to find the receiver's core device handle.
        /// </summary>
        private const string ReceiverAddress = "127.0.0.12";

        private readonly DevicesWorld world;

        public RFChartGrapherTests(DevicesWorld world)
        {
            this.world = world;
            // OnlineMode stays set after the first test, so later tests skip the ranges, the
            // connection and the save folder.
            if (!world.Get<IConfiguration>().OnlineMode)
            {
                world.SetRanges(DeviceType.DWR, ReceiverAddress);
                world.GoOnline();
                var receiver = world.Device<IReceiver>(ReceiverAddress);
                world.Run(world.Get<IDeviceConnector>().Execute(receiver));
                Assert.True(DevicesWorld.WaitFor(() => receiver.Alive));
                // Saves default to the configuration's message log folder, which the auto-save
                // test later searches.
                world.Get<IRFChartGrapherSaveSetting>().DefaultSaveFolder = world.Get<IConfiguration>().MessageLogDirectoryPath;
            }
            // Every test starts from two materials, one for each chart.
            Assert.True(DevicesWorld.WaitFor(() => Grapher.Materials.Count() == 2));
        }

        private IRFChartGrapherManager Grapher => world.Get<IRFChartGrapherManager>();

        private IRFChartContent Content => Grapher.Materials.First().Content;

        /// <summary>
        /// The cast assumes the registered grapher's materials are RFChartGrapherMaterial
        /// instances.
        /// </summary>
        private static IReceiverChannel ChannelOf(IRFChartMaterial material) => ((RFChartGrapherMaterial)material).ReceiverChannel;

        private GalsaVo.SRDFormatData EngineLog() =>
            (GalsaVo.SRDFormatData)world.Engine.gr_GetDWRStatusLog(world.Device<IReceiver>(ReceiverAddress).CoreDeviceHandle, 0, false);

        private void Capture(int samples)
        {
            Grapher.StartCapture();
            Assert.True(Grapher.IsCapturing);
            // Each chart must hold at least the requested number of samples; the wait allows the
            // default 10 s.
            Assert.True(DevicesWorld.WaitFor(() => Grapher.Materials.All(x => x.Content.NumberOfSamples >= samples)));
        }

        [Fact]
        public void CaptureFillsEachChartWithTheRecordersSamplesUntilGoingOffline()
        {
            Capture(2);
            // Going offline ends the capture and also stops a new one from starting, as the next
            // two asserts show.
            world.GoOffline();

            Assert.False(Grapher.IsCapturing);
            Assert.False(Grapher.CanStartCapture);
            // Each second of the chart holds the recorder's sample of that second.
            var log = EngineLog();
            // Whole seconds between the recorder's start and the chart's first sample; for
            // example, a chart starting 3 s later compares its sample i with recorder sample 3 +
            // i.
            var offset = (int)(Content.FirstSampleTime.Value.DateTime - (DateTime)log.TimeFrom).TotalSeconds;
            for (var i = 0; i < 2; i++)
            {
                Assert.True(Content.SampleAt(i).IsEnabled);
                // Samples are compared by their string forms.
                Assert.Equal(log.GetAtData(offset + i).ToRFChartSample().ToString(), Content.SampleAt(i).ToString());
            }
            // Puts the shared world back online; offline, the next constructor would redo the
            // whole connection setup.
            world.GoOnline();
        }

        [Fact]
        public void AChartForOneChannelShowsThatChannelsMaterial()
        {
            var material = Grapher.Materials.Last();
            // The main monitor shows the first material, while the new monitor is given the last
            // one's channel, so the check below shows the selection follows that channel.
            Grapher.MainMonitor.SelectedMaterialIndex = 0;

            Grapher.AddMonitor(ChannelOf(material));

            var chart = Grapher.Monitors.Last();
            Assert.False(chart.IsMainMonitor);
            Assert.Same(material, chart.SelectedMaterial);
            // Removing the extra monitor leaves the monitor list as it was for the other tests.
            Grapher.RemoveMonitor(chart);
        }

        [Fact]
        public void AlertsAndMarksDuringCaptureReachTheChartAndTheEngine()
        {
            Capture(2);
            ChannelOf(Grapher.Materials.First()).Status.AlertStatus.Add(DeviceAlertType.RFLow);
            // The time of the last sample: FirstSampleTime moved forward by NumberOfSamples − 1
            // steps, which is one step for a chart of two samples.
            var last = Content.FirstSampleTime.Value.AddDuration(Content.NumberOfSamples - 1).DateTime;
            Grapher.AddMark(Content, "cue", last);
            // The first chart gets one mark from each call, so it holds two; the last chart gets
            // only the shared one.
            Grapher.AddMarkToAllContents("scene", last);
            Assert.True(DevicesWorld.WaitFor(() => Content.NumberOfAlerts == 1));
            Grapher.StopCapture();

            Assert.Equal(RFChartAlertType.RFLow, ((Models.Internal.IRFChartAlert)Content.Alerts.Single()).AlertType);
            Assert.Equal(2, Content.NumberOfMarks);
            Assert.Single(Grapher.Materials.Last().Content.Marks);
            var log = EngineLog();
            // The engine's recorder counted one alert, one mark and one mark on all charts.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { log.CountAlert, log.CountMark, log.CountMarkAll });
        }

        [Fact]
        public void SaveAllWritesAFileAndACsvForEachChart()
        {
            Capture(2);
            Grapher.StopCapture();
            var folder = Path.Combine(world.Get<IConfiguration>().MessageLogDirectoryPath, "saved");
            var saveSetting = world.Get<IRFChartGrapherSaveSetting>();
            // CSV output is on only for this save; the finally block turns it off again for the
            // other tests.
            saveSetting.OutputCSVFilesEnabled = true;
            try
            {
                Assert.Equal(TaskResultCode.Complete, world.Run(Grapher.SaveAllContents(folder, false)).ResultCode);
            }
            finally
            {
                saveSetting.OutputCSVFilesEnabled = false;
            }

            // One file for each chart, and saving clears the dirty state.
            Assert.Equal(2, Directory.GetFiles(folder, "*.srd4").Length);
            Assert.False(Grapher.DirtyContentExists);
            using (var csv = File.OpenRead(Directory.GetFiles(folder, "*.csv").First()))
            {
                // A CSV's sample count is checked against the first chart's.
                Assert.Equal(Content.NumberOfSamples, RFChartCSVDocument.ReadSamples(csv).Count());
            }
        }

        [Fact]
        public void AnAutoSaveDueWhileSuspendedRunsOnResumeIntoTheDatedMessageFolder()
        {
            var setting = world.Get<IRFChartGrapherSaveSetting>();
            setting.SaveTiming = RFChartGrapherSaveTiming.Interval;
            // A zero interval makes a save due as soon as auto-save may run.
            setting.IntervalTime = new RFChartGrapherSaveTimeInfo(0, 0);
            var saves = 0;
            EventHandler<GenericEventArgs<ITask<ITaskResult>>> started = (s, e) => saves++;
            Grapher.AutoSaveTaskStarted += started;
            // Suspending before enabling means no save can start before the zero-count check.
            Grapher.SuspendAutoSave();
            setting.AutoSaveEnabled = true;
            try
            {
                Capture(2);
                Assert.Equal(0, saves);

                Grapher.ResumeAutoSave();
                // Resuming starts the save that came due while auto-save was suspended.
                Assert.True(DevicesWorld.WaitFor(() => saves > 0));
            }
            finally
            {
                // Disabled and unsubscribed again, and capture stopped, even when an assert fails.
                setting.AutoSaveEnabled = false;
                Grapher.AutoSaveTaskStarted -= started;
                Grapher.StopCapture();
            }

            var dated = world.Get<IConfiguration>().MessageLogDirectoryPath;
            // The save runs after its start event, so this waits for a dated RF_Chart_Grapher_
            // folder holding both chart files.
            Assert.True(DevicesWorld.WaitFor(() => Directory.GetDirectories(dated, "RF_Chart_Grapher_*")
                .Any(x => Directory.GetFiles(x, "*.srd4").Length == 2)));
        }

        [Fact]
        public void AChartWhoseChannelCannotBeReachedGetsBlankSecondsAndOneAlert()
        {
            var status = new RFChartGrapherCaptureStatus();
            // A material built only from a status and the engine, fed by a fixed source that holds
            // just this material.
            var material = new RFChartGrapherMaterial(status, world.Engine);
            var capture = new RFChartGrapherCaptureTask(new RFChartFixedMaterialsSource(new[] { material }), status, world.Engine);

            // The capture runs in the background, and the test polls the material's sample count.
            capture.ExecuteAsync();
            Assert.True(DevicesWorld.WaitFor(() => material.Content.NumberOfSamples >= 2));
            capture.Abort();
            Assert.True(DevicesWorld.WaitFor(() => !capture.IsRunning));

            // A second that could not be acquired is stored as a disabled sample.
            Assert.False(material.Content.SampleAt(1).IsEnabled);
            var alert = (Models.Internal.IRFChartAlert)material.Content.Alerts.Single();
            Assert.Equal(RFChartAlertType.AcquiringDataFailed, alert.AlertType);
            // The single alert carries the capture's start time.
            Assert.Equal(status.StartTime.DateTime, alert.DateTime);
            // The content's length follows the sample count in the shared status.
            Assert.Equal(status.NumberOfSamples, material.Content.NumberOfSamples);
            // Not owned by the grapher, so the test cleans the material up itself.
            material.Cleanup();
        }

        [Fact]
        public void WhenTheCatalogSwapsOneChannelForAnotherTheOldChannelsChartGoes()
        {
            var channels = Grapher.Materials.Select(ChannelOf).ToArray();
            // The hand-made catalog starts with only the first registered channel.
            var catalog = new Catalog { ReceiverChannels = new[] { channels[0] } };
            var source = new RFChartGrapherMaterialsSource(new RFChartGrapherCaptureStatus(), catalog);
            var shown = new RFChartDisplayableMaterialsSource(source);

            catalog.ReceiverChannels = new[] { channels[1] };
            // The source rebuilds its materials only when the changed event fires.
            catalog.Raise();

            Assert.Same(channels[1], ChannelOf(source.Materials.Single()));
            // The displayable source follows its inner source's swap as well.
            Assert.Same(channels[1], ChannelOf(shown.Materials.Single()));
            shown.Cleanup();
            source.Cleanup();
        }

        /// <summary>
        /// A catalog whose channel list can be replaced and whose change event fires only when
        /// Raise is called.
        /// </summary>
        private class Catalog : IReceiverChannelCatalog
        {
            public IReadOnlyCollection<IReceiverChannel> ReceiverChannels { get; set; }

            public event EventHandler ReceiverChannelsChanged;

            public void Raise() => ReceiverChannelsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
