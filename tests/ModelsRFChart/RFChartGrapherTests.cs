using System;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsRFChart
{
    /// <summary>
    /// The grapher's capture over the engine stand-in. Receivers cannot be built under Mono (see
    /// README), so the chart here is one for a receiver channel the program cannot reach: every
    /// second it gets is blank.
    /// </summary>
    public class RFChartGrapherTests : IClassFixture<DevicesWorld>
    {
        private readonly DevicesWorld world;
        private readonly RFChartGrapherCaptureStatus status = new RFChartGrapherCaptureStatus();
        private readonly RFChartGrapherMaterial material;
        private readonly RFChartGrapherCaptureTask capture;
        private int samplings;

        public RFChartGrapherTests(DevicesWorld world)
        {
            this.world = world;
            material = new RFChartGrapherMaterial(status, world.Engine);
            capture = new RFChartGrapherCaptureTask(new RFChartFixedMaterialsSource(new[] { material }), status, world.Engine);
            capture.SamplingFinished += (s, e) => samplings++;
        }

        private IRFChartContent Content => material.Content;

        private void Stop()
        {
            capture.Abort();
            Assert.True(DevicesWorld.WaitFor(() => !capture.IsRunning));
        }

        [Fact]
        public void CaptureAddsASampleASecondAndCompletesThemWhenStopped()
        {
            capture.ExecuteAsync();
            Assert.True(DevicesWorld.WaitFor(() => Content.NumberOfSamples >= 2));
            Assert.True(status.Active);
            Assert.Equal(status.StartTime, Content.FirstSampleTime.Value);
            Assert.False(Content.SampleAt(1).IsEnabled);
            // Only the first second without data, after none with data, is an alert.
            var alert = (Models.Internal.IRFChartAlert)Content.Alerts.Single();
            Assert.Equal(RFChartAlertType.AcquiringDataFailed, alert.AlertType);
            Assert.Equal(status.StartTime.DateTime, alert.DateTime);

            Stop();

            Assert.False(status.Active);
            Assert.Equal(status.NumberOfSamples, Content.NumberOfSamples);
            material.Cleanup();
        }

        [Fact]
        public void AnAutoSaveThatComesDueWhileSuspendedRunsOnResume()
        {
            var setting = world.Get<IRFChartGrapherSaveSetting>();
            setting.SaveTiming = RFChartGrapherSaveTiming.Interval;
            setting.IntervalTime = new RFChartGrapherSaveTimeInfo(0, 0);
            var autoSave = new RFChartGrapherAutoSaveManager(setting);
            var saves = 0;
            autoSave.AutoSaveExecutor = () => saves++;
            setting.AutoSaveEnabled = true;
            autoSave.SuspendAutoSave();
            try
            {
                autoSave.CaptureTask = capture;
                capture.ExecuteAsync();
                Assert.True(DevicesWorld.WaitFor(() => samplings >= 2));
                Assert.Equal(0, saves);

                autoSave.ResumeAutoSave();
                Assert.True(DevicesWorld.WaitFor(() => saves > 0));
            }
            finally
            {
                setting.AutoSaveEnabled = false;
                autoSave.Cleanup();
                Stop();
                material.Cleanup();
            }
        }
    }
}
