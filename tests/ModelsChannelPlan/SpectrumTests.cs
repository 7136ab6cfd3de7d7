/*
 * Runs the spectrum scan, channel assignment, spectrum analyzer and scan data file models end to
 * end. The receiver tests go online through DevicesWorld and connect the two rack receivers with
 * ConnectReceivers. They read each receiver's first channel as a "group/channel" string with GpCh,
 * so a test can check that a scan left the tuning as it found it. The analyzer and file tests need
 * no devices and use ChannelPlanWorld's adviser and engine directly. Each test disposes its world
 * before it ends, so no state passes from one test to the next.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsChannelPlan
{
    public class SpectrumTests
    {
        /// <summary>
        /// Online, with the engine stand-in's two rack receivers (R03D and R02DN, band A) connected.
        /// </summary>
        private static List<IReceiver> ConnectReceivers(DevicesWorld devices)
        {
            // SetRanges takes type and address pairs and replaces every range, so going online
            // finds only these two receivers.
            devices.SetRanges(DeviceType.DWR, "127.0.0.11", DeviceType.DWR, "127.0.0.12");
            devices.GoOnline();
            // Device returns null for an address that was not discovered, which would make the
            // connect step or the Alive wait fail.
            var receivers = new[] { "127.0.0.11", "127.0.0.12" }.Select(devices.Device<IReceiver>).ToList();
            // One connector task covers both receivers; Run waits up to 30 s for it to stop before
            // its result is read.
            Assert.Equal(TaskResultCode.Complete, devices.Run(devices.Get<IDeviceConnector>().Execute(receivers.ToArray<IDevice>())).ResultCode);
            // A completed connect task does not mean the receivers already report Alive, so this
            // polls with the default 10 s limit.
            Assert.True(DevicesWorld.WaitFor(() => receivers.All(r => r.Alive)));
            return receivers;
        }

        private static string GpCh(IReceiver receiver)
        {
            var property = (IGroupAndChannelProperty)receiver.ChannelAt(0).GetProperty(RXPropertyIDs.GroupAndChannel);
            // Group index 1 with channel index 4 gives "1/4", the form the assignment test waits
            // for.
            return property.Group.Value.Index + "/" + property.Channel.Value.Index;
        }

        /// <summary>
        /// The spectrum analyzer's continuous scan (a counted scan sums its progress in an AggregateProgress,
        /// whose weak subscription needs the generic WeakEventManager that Mono lacks).
        /// </summary>
        [Fact]
        public void SpectrumScanOfSeveralReceiversRunsUntilAbortedThenRestores()
        {
            using (var devices = new DevicesWorld())
            {
                var receivers = ConnectReceivers(devices);
                // Snapshot of every receiver's group and channel, compared again after the abort.
                var before = receivers.Select(GpCh).ToList();
                var parameter = devices.Get<ISpectrumScanParameterForAnalyzer>();
                parameter.IsContinuous = true;
                parameter.FrequencyInterval = 125;
                // One pair for each connected receiver, all of them on band A.
                parameter.ScanReceiverAndBandPairs = receivers.Select(r => Tuple.Create(r, BandCode.A)).ToList();
                var manager = devices.Get<ISpectrumChannelScanManager>();

                var task = manager.Execute(parameter, false);
                // The task's status detail is cast to the multiple-scan status, which raises the
                // per-scan result events.
                var status = (IMultipleSpectrumChannelScanStatus)task.Status.Detail;
                // What the analyzer's view-model collects while the scan runs: group 1, then group 2 of band A.
                var seen = new ConcurrentQueue<ISpectrumChannelScanResult>();
                // Added and updated results go into the same queue, so the wait below sees a
                // result whether it arrives as new or as an update.
                status.SingleScanResultAdded += (sender, e) => seen.Enqueue(e.Content);
                status.SingleScanResultUpdated += (sender, e) => seen.Enqueue(e.Content);
                // Waits up to 30 s for a group 2 result with exactly two detected items, which
                // shows the scan has moved past group 1.
                Assert.True(DevicesWorld.WaitFor(() => seen.Any(r => r.Group == 2 && r.DetectedItems.Count() == 2), 30000));
                // Just before the abort, the status code still reads as a running spectrum scan.
                Assert.Equal((int)MultipleSpectrumChannelScanStatusType.RunningSpectrumScan, task.Status.Code);
                Assert.True(manager.IsExecuting);
                manager.Abort();

                // Once Abort returns the task has stopped, yet it ends as Complete with progress
                // 1.0: ending a continuous scan counts as a normal finish.
                Assert.False(task.IsRunning);
                Assert.Equal(TaskResultCode.Complete, task.Result.ResultCode);
                Assert.Equal(1.0, task.Status.Progress);
                // Single shows that the results hold one entry for band A even though two
                // receivers scanned it.
                Assert.Equal(BandCode.A, status.SingleScanResults.Single().Band);
                // Every frequency detected in any pass and by either receiver, with duplicates
                // removed and sorted, so repeated passes don't change the list.
                Assert.Equal(new[] { 470.5, 470.75, 471.5, 472, 473.5, 475.75, 476.25 },
                    seen.SelectMany(r => r.DetectedItems).Select(d => d.Channel.Frequency).Distinct().OrderBy(f => f));
                Assert.Equal(before, receivers.Select(GpCh));
            }
        }

        /// <summary>
        /// The stand-in shows a scan's mode with the next status poll (500 ms): a stop sent at once meets a status
        /// that never showed the receiver scanning, so the single scan must end without a ScanMode.Stop.
        /// </summary>
        [Fact]
        public void SpectrumScanStoppedBeforeTheStatusShowsItRunningEndsAndRestores()
        {
            using (var devices = new DevicesWorld())
            {
                var receiver = ConnectReceivers(devices)[0];
                var before = GpCh(receiver);
                var parameter = devices.Get<ISpectrumScanParameterForAnalyzer>();
                parameter.IsContinuous = true;
                parameter.FrequencyInterval = 125;
                parameter.ScanReceiverAndBandPairs = new List<Tuple<IReceiver, BandCode>> { Tuple.Create(receiver, BandCode.A) };
                var manager = devices.Get<ISpectrumChannelScanManager>();
                // This per-channel operation exposes the single scan through RunningTask once the
                // manager starts it.
                var operation = receiver.ChannelAt(0).SpectrumChannelScanOperation;

                var task = manager.Execute(parameter, false);
                // SpinUntil returns as soon as the single scan exists, before any status poll
                // could show the receiver scanning.
                Assert.True(SpinWait.SpinUntil(() => operation.RunningTask != null, 30000));
                var scan = (ITask<ITaskResult>)operation.RunningTask;
                // Abort runs on a pool thread, so a hang shows up as a failed 15 s wait instead of
                // blocking the test run.
                Assert.True(Task.Run(() => manager.Abort()).Wait(15000), "Abort never returned");

                // The single scan ends as Aborted while the manager's task still stops and the
                // channel goes back to its old setting.
                Assert.Equal(TaskResultCode.Aborted, scan.Result.ResultCode);
                Assert.False(task.IsRunning);
                Assert.Equal(before, GpCh(receiver));
            }
        }

        [Fact]
        public void AdvisersPlanIsAssignedToAReceiverChannel()
        {
            using (var devices = new DevicesWorld())
            {
                var receiver = ConnectReceivers(devices)[0];
                var cpa = devices.Get<ICPADataManager>();
                // The adviser is limited to band A, and every available format item then becomes
                // the plan.
                cpa.SetTargetBands(new List<TargetBand> { ChannelPlanWorld.TargetBandA });
                List<ICPAFormatItem> available = null, disabled = null;
                cpa.GetAvailableCPAFormatItems(ChannelPlanWorld.BandA, ref available, ref disabled);
                cpa.SetAvailableChannelPlanByCPAFormatItems(available);
                // Single fails if the generated plan holds no channel, or more than one, with
                // index 4.
                var channel = cpa.GenerateAvailableChannels().Single(c => c.Channel.Index == 4);

                // The band, the first band block's code, the group and the channel come straight
                // from the chosen plan channel.
                var task = receiver.ChannelAt(0).AssignBandGpChOperation.ExecuteAssignBandGpCh(receiver, receiver.ChannelAt(0), channel.Band.Code,
                    channel.BandBlockContexts.First().BandBlock.Code, channel.Group.Index, channel.Channel.Index, false);

                Assert.Equal(TaskResultCode.Complete, devices.Run(task).ResultCode);
                // The new group and channel show up in the receiver's property only after the task
                // completes, hence the wait.
                Assert.True(DevicesWorld.WaitFor(() => GpCh(receiver) == "1/4"));
            }
        }

        [Fact]
        public void SpectrumAnalyzerShowsScansAndTheAdvisersPlan()
        {
            using (var world = new ChannelPlanWorld())
            {
                var cpa = world.Cpa;
                cpa.SetTargetBands(new List<TargetBand> { ChannelPlanWorld.TargetBandA });
                cpa.SetTVChannels(new List<TVChannel> { new TVChannel { Location = 1, TvIndex = 20 } });
                cpa.SetOtherWirelessDeviceFrequencies(new List<int> { 471400 });
                cpa.SetAvoidCondition(new AvoidCondition(ConditionType.Custom, true, 250, true, 125, false, 125));
                List<ICPAFormatItem> available = null, disabled = null;
                cpa.GetAvailableCPAFormatItems(ChannelPlanWorld.BandA, ref available, ref disabled);
                cpa.SetAvailableChannelPlanByCPAFormatItems(available);
                var analyzer = world.Get<ISpectrumAnalyzerManager>();

                // The plan is set, yet the graph lists no available frequencies until step 7 is
                // marked done.
                Assert.Empty(analyzer.GetGraphData().AvailableChannelFrequencies);
                cpa.SetProgressStatusStep7(true);
                var graph = analyzer.GetGraphData();
                // The TV channel, the other device's frequency and the avoid condition leave two
                // plan frequencies.
                Assert.Equal(new[] { 470.5, 473.5 }, graph.AvailableChannelFrequencies);
                // These are the avoid condition's 250, 125 and 125 divided by 1000, the same
                // scaling that turns 471400 into 471.4 below.
                Assert.Equal(new[] { 0.25, 0.125, 0.125 }, graph.GuardBands);
                Assert.Equal(20, graph.ActiveTVChannels.Single().TVIndex);
                Assert.Equal(new[] { 471.4 }, graph.OtherWirelessSystemFrequencies);

                var scans = analyzer.GetScanList(SPAScanListType.Scan);
                scans.AddItem("scan 1", new[] { new ScanResult { Frequency = 470600, RFLevel = 30 } });
                // The scan list keeps the frequency exactly as it was added, without the graph's
                // division by 1000.
                Assert.Equal(470600, scans.Items.Single().Results.Single().Frequency);
            }
        }

        [Fact]
        public void ScanDataFileIsSavedAndLoadedBackForItsRegionOnly()
        {
            using (var world = new ChannelPlanWorld())
            {
                var scdat = world.Get<ISCDATDataManager>();
                var file = Path.Combine(world.Directory, "scan.scdat");
                var results = new List<ScanResult> { new ScanResult { Frequency = 470125, RFLevel = 12 }, new ScanResult { Frequency = 470250, RFLevel = 40 } };
                Assert.True(scdat.SaveToSCDATFile(results, file));

                // The out flag reports whether the file's region matches the world's configured
                // location.
                var loaded = scdat.LoadFromSCDATFile(file, out var isMatchedLocation);
                Assert.True(isMatchedLocation);
                // Both the order and the frequency and RF level pairs survive the round trip.
                Assert.Equal(new[] { "470125:12", "470250:40" }, loaded.Select(r => r.Frequency + ":" + r.RFLevel));

                // The engine overwrites the same path with data tagged Europe, a region the world
                // is not configured for.
                Assert.True(world.Engine.SaveSCDATFile(new GalsaVo.SCDATFormatData(GalsaVo.TypeOfLocation.Europe), file));
                // A file from another region loads as null, not as an empty list, and clears the
                // flag.
                Assert.Null(scdat.LoadFromSCDATFile(file, out isMatchedLocation));
                Assert.False(isMatchedLocation);
            }
        }
    }
}
