/*
 * Checks receiver jobs against a simulated device world. Each test owns a DevicesWorld inside a
 * using block and connects a receiver. It then drives a property editor, loader or operation
 * through world.Run and asserts that the returned ITaskResult is Complete. A job that completes
 * does not yet prove the device answered, so each test also polls with DevicesWorld.WaitFor until
 * the model's status or property value shows the change. Properties come from GetProperty as
 * untyped objects and are cast first to the interface that reads them and then to the editor or
 * loader interface that changes them.
 */
using System;
using System.Linq;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsDevices
{
    /// <summary>
    /// The receiver jobs, each in a fresh world, on the simulated receiver "Stage Left" (127.0.0.11): channel 1
    /// on group 1 channel 3 with a DWT-B01N linked, channel 2 on group 1 channel 7.
    /// </summary>
    public class ReceiverJobsTests
    {
        /// <summary>
        /// Joins the result code with the errors as semicolon-separated Domain:Code pairs. For
        /// example, an aborted job with one error of domain D and code 4 gives "Aborted D:4", and a
        /// result with no errors ends in a trailing space.
        /// </summary>
        private static string Describe(ITaskResult result) =>
            result.ResultCode + " " + string.Join(";", result.Errors.Select(e => e.Domain + ":" + e.Code));

        /// <summary>
        /// Passes Describe as the failure message, so a failing job shows its code and errors
        /// instead of only false.
        /// </summary>
        private static void AssertComplete(ITaskResult result) =>
            Assert.True(result.ResultCode == TaskResultCode.Complete, Describe(result));

        /// <summary>
        /// A plain cast: an id whose property has another type throws InvalidCastException here,
        /// while a null property comes back as null.
        /// </summary>
        private static T Property<T>(IReceiverChannel channel, string id) where T : class => (T)channel.GetProperty(id);

        [Fact]
        public void ConnectingAReceiverBringsTheStatusOfItAndItsChannels()
        {
            using (var world = new DevicesWorld())
            {
                var receiver = world.ConnectReceiver();
                var channel = receiver.ChannelAt(0);

                Assert.Equal("Stage Left", receiver.Name);
                Assert.Equal(2, receiver.NumberOfChannels);
                // Channel index 0 reports group 1 channel 3 and index 1 reports channel 7, both
                // read from status at connection with no further job.
                Assert.Equal((byte)1, channel.Status.RxStatus.GP);
                Assert.Equal((ushort)3, channel.Status.RxStatus.CH);
                Assert.Equal((ushort)7, receiver.ChannelAt(1).Status.RxStatus.CH);
                Assert.Equal(TransmitterType.Dwtb01N, channel.Status.Metadata.TransmitterType);
                Assert.True(channel.Status.RmStatus.IsLink);
                // Only the range of link quality is checked, not a particular level.
                Assert.InRange(channel.Status.RmStatus.LinkQuality, LinkQuality.Level0, LinkQuality.Level3);
            }
        }

        [Fact]
        public void ReceiverChannelAndTransmitterPropertiesComeBackFromTheDevice()
        {
            using (var world = new DevicesWorld())
            {
                var receiver = world.ConnectReceiver();
                var channel = receiver.ChannelAt(0);
                var name = (IDevicePropertyAsyncEditor<string>)receiver.GetProperty(DevicePropertyIDs.DeviceName);
                var codec = Property<ISelectableDeviceProperty<CodecMode>>(channel, RXPropertyIDs.CodecMode);
                var rfPower = Property<ISelectableDeviceProperty<RFPowerInfo>>(channel, TXPropertyIDs.RFPower);
                // First picks the first offered value that differs from the current one, so the
                // change can be seen; it throws if the property offers nothing else.
                var newCodec = codec.AvailableValues.First(v => v != codec.Value);
                // RFPowerInfo is compared with Equals rather than ==.
                var newPower = rfPower.AvailableValues.First(v => !v.Equals(rfPower.Value));

                // The three edits run one after another, and each must complete before the next is
                // started.
                AssertComplete(world.Run(name.ChangeValue("Renamed", null)));
                AssertComplete(world.Run(((IDevicePropertyAsyncEditor<CodecMode>)codec).ChangeValue(newCodec, null)));
                AssertComplete(world.Run(((IDevicePropertyAsyncEditor<RFPowerInfo>)rfPower).ChangeValue(newPower, null)));

                // These waits show the device's answer came back into the model, which a complete
                // job alone does not show.
                Assert.True(DevicesWorld.WaitFor(() => receiver.Name == "Renamed"));
                Assert.True(DevicesWorld.WaitFor(() => codec.Value == newCodec));
                Assert.True(DevicesWorld.WaitFor(() => rfPower.Value.Equals(newPower)));
            }
        }

        /// <summary>The DWT-B01N takes only the power switch command; the RF power change brings its lock flags.</summary>
        [Fact]
        public void LoadingAllLockOntoATransmitterWithOnlyThePowerSwitchCommandLocksItsPowerSwitch()
        {
            using (var world = new DevicesWorld())
            {
                var channel = world.ConnectReceiver().ChannelAt(0);
                var rfPower = Property<ISelectableDeviceProperty<RFPowerInfo>>(channel, TXPropertyIDs.RFPower);
                // The RF power change is run to completion before the lock property is read.
                AssertComplete(world.Run(((IDevicePropertyAsyncEditor<RFPowerInfo>)rfPower).ChangeValue(rfPower.AvailableValues.First(v => !v.Equals(rfPower.Value)), null)));
                var txLock = Property<ISelectableDeviceProperty<TXLock>>(channel, TXPropertyIDs.Lock);
                // Load is only called once All is among the offered lock values.
                Assert.True(DevicesWorld.WaitFor(() => txLock.AvailableValues.Contains(TXLock.All)));

                // Goes through the loader interface, not the async editor; the result is read from
                // the channel's PowerSWLock metadata flag.
                AssertComplete(world.Run(((Models.IDevicePropertySettingLoader<TXLock>)txLock).Load(TXLock.All, null)));

                Assert.True(channel.Status.Metadata.PowerSWLock);
            }
        }

        [Fact]
        public void GroupAndChannelChangeComesBackAndIsSentToTheTransmitter()
        {
            using (var world = new DevicesWorld())
            {
                var channel = world.ConnectReceiver().ChannelAt(0);
                var groupAndChannel = Property<IGroupAndChannelProperty>(channel, RXPropertyIDs.GroupAndChannel);

                // Asks for group 1 channel 2.
                AssertComplete(world.Run(groupAndChannel.ChangeData(1, 2, true)));

                // The send to the transmitter runs only after the receiver's status shows channel
                // 2.
                Assert.True(DevicesWorld.WaitFor(() => channel.Status.RxStatus.CH == 2));
                AssertComplete(world.Run(groupAndChannel.SendDataToTransmitter()));
            }
        }

        [Fact]
        public void AnAntennaAttenuationMadeFromItsBranchesChangesABranch()
        {
            using (var world = new DevicesWorld())
            {
                // The concrete Models.Receiver type is needed so reflection can read its
                // non-public Command property.
                var receiver = (Models.Receiver)world.ConnectReceiver();
                var property = (IRXAntAttProperty)receiver.GetProperty(RXPropertyIDs.AntAtt);
                var branchA = property.Branch(AntAttBranch.A);
                // A lazy Select: Branch is called again each time the sequence is enumerated.
                var branches = new[] { AntAttBranch.A, AntAttBranch.B, AntAttBranch.C, AntAttBranch.D }.Select(property.Branch);
                var command = (IReceiverCommand)typeof(Models.Receiver).GetProperty("Command", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(receiver);
                // Builds a second AntAttProperty over the receiver's own command, status and four
                // branch properties; Initialize is called before EditAsync is used.
                var antAtt = new Models.DeviceProperties.AntAttProperty(world.Get<IConfiguration>(), command, receiver.Status, branches);
                antAtt.Initialize();
                var newValue = branchA.AvailableValues.First(v => v != branchA.Value);

                AssertComplete(world.Run(antAtt.EditAsync(AntAttBranch.A, newValue)));

                // The edit made through the new object is seen on branch A of the receiver's own
                // property, so both act on the same device state.
                Assert.True(DevicesWorld.WaitFor(() => branchA.Value == newValue));
            }
        }

        [Fact]
        public void AClearScanGivesItsResultAndAnActiveScanCanBeAborted()
        {
            using (var world = new DevicesWorld())
            {
                var channel = world.ConnectReceiver().ChannelAt(0);

                // The clear scan is run to completion, and its Detail carries the scan result.
                var clear = world.Run(channel.ClearChannelScanOperation.Execute());

                AssertComplete(clear);
                Assert.IsAssignableFrom<IChannelScanResult>(clear.Detail);
                // The active scan is started but not run yet. Waiting until ScanMode leaves Stop
                // makes sure it is running before Abort; running it afterwards then yields
                // Aborted.
                var active = channel.ActiveChannelScanOperation.Execute();
                Assert.True(DevicesWorld.WaitFor(() => channel.Status.RxStatus.ScanMode != ScanMode.Stop));
                active.Abort();
                Assert.Equal(TaskResultCode.Aborted, world.Run(active).ResultCode);
            }
        }

        /// <summary>
        /// The pairing itself (PairingTask, a BackgroundTaskBase) posts its status through DispatcherHelper.RunAsync,
        /// which Mono's Dispatcher doesn't implement: only the pairing list is shown here.
        /// </summary>
        [Fact]
        public void PairingListsTheWaitingTransmittersAndSearchTXFindsTheLinkedOne()
        {
            using (var world = new DevicesWorld())
            {
                var receiver = world.ConnectReceiver();
                var pairing = receiver.ChannelAt(1).PairingOperation;

                // The calls go in order: initialize, start the list scan, wait for the names, stop
                // the scan, finalize.
                Assert.True(pairing.InitializePairing().IsSuccess());
                Assert.True(pairing.StartPairingListScan());
                // SequenceEqual makes the order of the names part of the check, not only their
                // presence.
                Assert.True(DevicesWorld.WaitFor(() => pairing.GetPairingListScanTask().PairableTransmitterNames.SequenceEqual(new[] { "Spare Bodypack", "Spare Handheld" })));
                pairing.StopPairingListScan();
                Assert.True(pairing.FinalizePairing().IsSuccess());
                // Searches on channel index 0, which has the linked transmitter.
                AssertComplete(world.Run(receiver.ChannelAt(0).SearchTXOperation.Execute()));
            }
        }

        [Fact]
        public void AChannelWithNoTransmitterShowsItsRFLowAlertOnTheReceiver()
        {
            using (var world = new DevicesWorld())
            {
                // "Stage Right": a DWT-P01N on channel 1, nothing on channel 2.
                var receiver = world.ConnectReceiver("127.0.0.12");
                // i is a zero-based channel index, so rfLow(1) looks at channel 2; it is true when
                // that channel's alert information holds any RFLow alert.
                Func<int, bool> rfLow = i => ((Models.IDeviceAlertInformationProvider)receiver.ChannelAt(i)).AlertInformation.DeviceAlerts.Any(a => a.Type == DeviceAlertType.RFLow);

                // The alert on the empty channel is awaited; the channel with a transmitter is
                // then checked once, without waiting.
                Assert.True(DevicesWorld.WaitFor(() => rfLow(1)));
                Assert.False(rfLow(0));
            }
        }

        [Fact]
        public void AConnectedReceiverOffersItsAdvancedNetworkSettings()
        {
            using (var world = new DevicesWorld())
            {
                var receiver = world.ConnectReceiver();

                Assert.True(DevicesWorld.WaitFor(() => receiver.AdvancedNetworkSettingsProperty.IsEnabled));
            }
        }

        [Fact]
        public void EncryptionGoesThroughPasswordSecureKeyAes256AndOff()
        {
            using (var world = new DevicesWorld())
            {
                var channel = world.ConnectReceiver().ChannelAt(0);
                var encryption = Property<IEncryptionProperty>(channel, RXPropertyIDs.Encryption);

                foreach (var mode in new[] { EncryptionMode.Password, EncryptionMode.SecureKey, EncryptionMode.Aes256, EncryptionMode.Off })
                {
                    // Only Password gets a password string; the other modes pass null.
                    AssertComplete(world.Run(encryption.ChangeValue(mode, mode == EncryptionMode.Password ? "secret1" : null)));
                    // The mode name is the failure message, so a failure names the step of the
                    // sequence that went wrong.
                    Assert.True(DevicesWorld.WaitFor(() => channel.Status.RxStatus.EncryptionMode == mode), mode.ToString());
                }
            }
        }

        [Fact]
        public void SelectedChannelsGoOnAStatusViewerPage()
        {
            using (var world = new DevicesWorld())
            {
                var receiver = world.ConnectReceiver();
                var page = world.Get<IStatusViewerManager>().AddPage("Stage");
                // Adds the receiver with the value 1 to the shared channel selection before the
                // page takes the selected channels.
                world.Get<IChannelSelection>().Add(receiver, 1);

                Assert.True(page.AddSelectedChannels());

                // Empty slots are skipped; the first slot that holds a channel must belong to this
                // receiver.
                Assert.Same(receiver, page.Channels.First(c => !c.IsEmpty).AssociatedReceiver);
            }
        }

        /// <summary>
        /// A full page with channel 1 of the R03D in its last slot keeps it alone there when the receiver enters
        /// Diversity; leaving Diversity finds no slot after it for channel 2 and leaves the page as it is.
        /// </summary>
        [Fact]
        public void LeavingDiversityWithChannel1AloneInTheLastSlotLeavesThePageAsItIs()
        {
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.DWR, "127.0.0.11", DeviceType.DWR, "127.0.0.12");
                world.GoOnline();
                var receiver = world.Device<IReceiver>("127.0.0.11");
                var other = world.Device<IReceiver>("127.0.0.12");
                // Connects both receivers in one job, then waits until both report Alive.
                AssertComplete(world.Run(world.Get<IDeviceConnector>().Execute(new IDevice[] { receiver, other })));
                Assert.True(DevicesWorld.WaitFor(() => receiver.Alive && other.Alive));
                // The pages share one diversity watcher, made over the first page's device repository: this world's page
                // makes its own.
                world.Get<IStatusViewerManager>().GetType().Assembly.GetType("Sony.WirelessStudio.Models.StatusViewerPageBase")
                    .GetField("_diversitySettingPropertyChangedAggregator", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                var page = world.Get<IStatusViewerManager>().AddPage("Stage");
                var slots = page.Channels.ToList();
                // Fills every slot except the last with the other receiver's channels, alternating
                // indexes 0 and 1. With four slots, for example, the page gets 0, 1, 0 and then
                // this receiver's channel 0 in slot 4, so the page is full.
                for (var i = 0; i < slots.Count - 1; i++)
                {
                    slots[i].ReceiverChannel = other.ChannelAt(i % 2);
                }
                slots[slots.Count - 1].ReceiverChannel = receiver.ChannelAt(0);
                var diversity = (IDevicePropertyAsyncEditor<DiversitySetting>)receiver.DiversitySettingProperty;
                var relaidOut = 0;
                // Counts "Post-Channels" notifications, each taken as one relayout of the page.
                page.PropertyChanged += (sender, e) => { if (e.PropertyName == "Post-Channels") relaidOut++; };

                // Enters Diversity and waits for at least one relayout before leaving it.
                AssertComplete(world.Run(diversity.ChangeValue(DiversitySetting._1Ch4Diver, null)));
                Assert.True(DevicesWorld.WaitFor(() => relaidOut >= 1));
                // Keeps the count so the next wait needs a relayout caused by leaving Diversity.
                var before = relaidOut;
                AssertComplete(world.Run(diversity.ChangeValue(DiversitySetting._2Ch2Diver, null)));

                Assert.True(DevicesWorld.WaitFor(() => relaidOut > before));
                // The last slot still holds channel index 0 of the R03D.
                Assert.Same(receiver.ChannelAt(0), slots[slots.Count - 1].ReceiverChannel);
            }
        }

        [Fact]
        public void ConnectingAPortableBaseUnitBringsItsStatusItsReceiversAndItsProperties()
        {
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.PB, "127.0.0.20");
                world.GoOnline();
                var pb = world.Device<IPortableBaseUnit>("127.0.0.20");
                // Connects the portable base unit by itself, without the receiver ranges the other
                // tests use.
                AssertComplete(world.Run(world.Get<IDeviceConnector>().Execute(pb)));
                var level = (ISelectableDeviceProperty<AnalogOutputLevel>)pb.GetProperty(PBPropertyIDs.AnalogOutputLevel);
                // Takes the first offered level that differs from the current one; this throws if
                // only the current level is offered.
                var newLevel = level.AvailableValues.First(v => v != level.Value);

                Assert.True(DevicesWorld.WaitFor(() => pb.Alive));
                Assert.Equal("Camera Base", pb.Name);
                AssertComplete(world.Run(((IDevicePropertyAsyncEditor<AnalogOutputLevel>)level).ChangeValue(newLevel, null)));
                Assert.True(DevicesWorld.WaitFor(() => level.Value == newLevel));
                // ReceiverAt(0) may be null until the slot receiver appears, so ?. keeps WaitFor
                // polling instead of throwing.
                Assert.True(DevicesWorld.WaitFor(() => pb.ReceiverAt(0)?.Alive == true), "slot receiver");
                Assert.Equal("Slot 1", pb.ReceiverAt(0).Name);
            }
        }
    }
}
