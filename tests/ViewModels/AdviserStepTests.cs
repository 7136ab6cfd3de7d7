using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Tests.ModelsChannelPlan;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;
using Xunit;

namespace Sony.WirelessStudio.Tests.ViewModels
{
    /// <summary>
    /// Channel plan adviser steps over the real models. (The status viewer's group/channel retry can't run here:
    /// its channel view-model subscribes through the generic WeakEventManager, which Mono lacks.)
    /// </summary>
    public class AdviserStepTests : IContext, IDisposable
    {
        public AdviserStepTests()
        {
            DispatcherHelper.Reset();
            DispatcherHelper.Initialize();
            Context.Instance = this;
        }

        public void Dispose() => DispatcherHelper.Reset();

        public IServiceLocator ModelLocator { get; private set; }

        public IServiceLocator ViewModelLocator => null;

        [Fact]
        public void RevertedScanStepTakesTheStoredInterval()
        {
            using (var world = new ChannelPlanWorld())
            {
                ModelLocator = world.Manager.ServiceLocator;
                var data = new CPACommonData(new List<TVChannelItem>(), Enumerable.Empty<ITargetBandItem>(), world.Get<IConfiguration>());
                var step = new DetectOccupiedChannelsStepViewModel(data, world, world.Get<IDeviceRepository>(), world.Cpa, world.Cpa.GetCPAGraphData());
                Assert.Equal(125, step.FrequencyIntervals[step.SelectedIntervalIndex]);
                world.Cpa.SetScanCondition(new ScanCondition(1, 25, 20, false));

                step.RevertEdit();

                Assert.Equal(25, step.FrequencyIntervals[step.SelectedIntervalIndex]);
                Assert.Equal(25, world.Cpa.GetScanCondition().FrequencyInterval);
            }
        }

        /// <summary>
        /// A receiver in 2CH 2-diversity shows one channel; auto-assign gives it the first free plan row of its
        /// region, here the last row (the one before it is of region 2 only, which only the fallback pass takes).
        /// </summary>
        [Fact]
        public void AutoAssignTriesTheLastPlanRowForAOneChannelReceiver()
        {
            using (var world = new DevicesWorld())
            {
                ModelLocator = world.Locator;
                var formats = ((ChannelPlanWorld)world.Get<ICPAFormatDatabase>()).Formats;
                formats[3].SimukeCode = 2; // DO channel 4 (473.5 MHz): region 2 only
                world.Get<ICPAFormatDataProvider>().Initialize();
                var receiver = world.ConnectReceiver();
                ((IDevicePropertyEditor<DiversitySetting>)receiver.GetProperty(RXPropertyIDs.DiversitySetting)).SetValue(DiversitySetting._2Ch2Diver);
                Assert.True(DevicesWorld.WaitFor(() => !receiver.ChannelAt(1).IsDisplayable));
                var cpa = world.Get<ICPADataManager>();
                cpa.SetTargetBands(new List<TargetBand> { ChannelPlanWorld.TargetBandA });
                cpa.SetAvailableChannelPlanByCPAFormatItems(formats.Where(f => f.CPAGroupIndex == 1 && f.ChannelIndex >= 4).ToList<ICPAFormatItem>());
                cpa.SetProgressStatusStep7(true);
                var data = new CPACommonData(new List<TVChannelItem>(), Enumerable.Empty<ITargetBandItem>(), world.Get<IConfiguration>());
                var step = new AssignChannelsToReceiversStepViewModel(data, world.Devices, cpa, cpa.GetCPAGraphData());
                step.IsSelected = true;

                // What AutoAssignCommand runs with no filter (the command is a RelayCommand<Window>: PresentationFramework).
                step.GetType().GetMethod("ProcAutoAssignPlansToReceivers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(step, null);

                Assert.Equal(new[] { 473.5, 475.75 }, step.ChannelPlanRowItems.Select(x => (double)x.Frequency));
                Assert.Equal(475.75, step.ReceiverChannelRowItems.Single().AssignedChannel.Channel.Frequency);
            }
        }
    }
}
