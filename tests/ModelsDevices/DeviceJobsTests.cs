/*
 * Drives the device jobs end to end over the world's engine: going online and offline,
 * address-range searches, hand registration and its limits, connecting and auto-connect, a
 * property change, identification and task sequencing. Each test builds its own DevicesWorld and
 * disposes it, so ranges and registered devices start fresh. Results and status arrive on other
 * threads, so the tests poll them with DevicesWorld.WaitFor rather than reading them at once.
 * Tests that block an engine handler or a command release their ManualResetEventSlim in finally,
 * so the blocked thread ends before the world goes away.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsDevices
{
    /// <summary>
    /// One test a device job, each in a fresh world: ModelManager's registrations over the engine stand-in.
    /// </summary>
    public class DeviceJobsTests
    {
        [Fact]
        public void GoingOnlineSearchesTheNetworkAndGoingOfflineStopsMonitoring()
        {
            using (var world = new DevicesWorld())
            {
                var charger = world.ConnectCharger();
                Assert.True(world.Get<IConfiguration>().OnlineMode);

                // Going offline clears OnlineMode and marks the charger not alive, but the
                // repository still holds that same instance as its only root device.
                world.GoOffline();

                Assert.False(world.Get<IConfiguration>().OnlineMode);
                Assert.False(charger.Alive);
                Assert.Same(charger, world.Devices.RootDevices.Single());
            }
        }

        [Fact]
        public void SearchingAnAddressRangeRegistersTheNewDevicesOfThatRange()
        {
            using (var world = new DevicesWorld())
            {
                // A single charger address first, so the first search registers exactly one
                // device.
                world.SetRanges(DeviceType.BC, "127.0.0.30");
                world.GoOnline();
                Assert.Equal(new[] { DeviceType.BC }, world.Devices.RootDevices.Select(d => d.Type).ToArray());

                // The new ranges add the remote's address; searching again registers only the
                // device not yet known, and the types are sorted before comparing so the
                // repository's order does not matter.
                world.SetRanges(DeviceType.BC, "127.0.0.30", DeviceType.RMU, "127.0.0.40");
                var result = world.Run(world.Get<IDeviceManager>().SearchDevices());

                Assert.Equal(TaskResultCode.Complete, result.ResultCode);
                Assert.Equal(new[] { DeviceType.RMU, DeviceType.BC }, world.Devices.RootDevices.Select(d => d.Type).OrderBy(t => t).ToArray());
            }
        }

        [Fact]
        public void AZeroPaddedRangeTypedInTheSettingsSearchesTheAddressAsWritten()
        {
            using (var world = new DevicesWorld())
            {
                var settings = world.Get<IIPAddressRangeSettings>();
                var state = settings.CreateCurrentState();
                state.Clear();
                Assert.True(state.AddItem(DeviceType.BC).TryUpdateRageWithString("127.0.0.030-127.0.0.030"));
                settings.Commit(state);

                world.GoOnline();

                Assert.Equal(new[] { DeviceType.BC }, world.Devices.RootDevices.Select(d => d.Type).ToArray());
            }
        }

        [Fact]
        public void CommittingTheRangesOutsideJapanKeepsTheHiddenBatteryRanges()
        {
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.PB, "127.0.0.20", DeviceType.BC, "127.0.0.30");
                // SetLocation writes the location's backing field by reflection, since the
                // configuration fixes it at start-up.
                world.SetLocation(Location.Europe);
                var settings = world.Get<IIPAddressRangeSettings>();

                // Committing the unchanged state under Europe must keep the PB range in Items,
                // while AvailableItems lists only BC.
                settings.Commit(settings.CreateCurrentState());

                Assert.Equal(new[] { DeviceType.PB, DeviceType.BC }, settings.Items.Select(i => i.DeviceType).ToArray());
                Assert.Equal(new[] { DeviceType.BC }, settings.AvailableItems.Select(i => i.DeviceType).ToArray());
            }
        }

        [Fact]
        public void SearchingLeavesOutTheOmittedAddresses()
        {
            using (var world = new DevicesWorld())
            {
                // The omitted address lies inside the RMU range, so the search has to skip it and
                // still complete.
                world.Get<IOmittedIPAddressRepository>().AddOmittedIPAddress(IPAddress.Parse("127.0.0.40"));
                world.SetRanges(DeviceType.BC, "127.0.0.30", DeviceType.RMU, "127.0.0.40");

                Assert.Equal(TaskResultCode.Complete, world.GoOnline().ResultCode);

                Assert.Equal(new[] { DeviceType.BC }, world.Devices.RootDevices.Select(d => d.Type).ToArray());
            }
        }

        [Fact]
        public void StatusViewerPagesAreAddedRenamedAndRemoved()
        {
            using (var world = new DevicesWorld())
            {
                var viewer = world.Get<IStatusViewerManager>();
                // A fresh viewer has only the all-tuners page.
                Assert.Same(viewer.AllTunersPage, viewer.Pages.Single());

                var page = viewer.AddPage("Stage");
                page.Name = "Stage 2";

                Assert.Equal(new[] { viewer.AllTunersPage, page }, viewer.Pages.ToArray());
                Assert.True(page.IsEditable);
                Assert.All(page.Channels, channel => Assert.True(channel.IsEmpty));
                Assert.Equal("Stage 2", viewer.Pages.Last().Name);
                Assert.True(viewer.RemovePage(page));
                Assert.Same(viewer.AllTunersPage, viewer.Pages.Single());

                // After the removal, sixteen more pages all fit; the asserts after the loop show
                // that no further page does, with AddPage answering null instead of throwing.
                for (var i = 0; i < 16; i++)
                {
                    Assert.NotNull(viewer.AddPage("Page " + i));
                }
                Assert.False(viewer.CanAddPage);
                Assert.Null(viewer.AddPage("One too many"));
            }
        }

        [Fact]
        public void RegisteringEditingAndUnregisteringADeviceByHand()
        {
            using (var world = new DevicesWorld())
            {
                var manager = world.Get<IDeviceManager>();
                var result = world.Run(manager.RegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.40")));
                Assert.Equal(TaskResultCode.Complete, result.ResultCode);
                var device = world.Device<IDevice>("127.0.0.40");

                // A blueprint made from the registered device carries its settings; only the
                // address changes, and UpdateDevice moves the same device object to it instead of
                // replacing it.
                var edited = world.Get<IDeviceBlueprintProvider>().CreateDeviceBlueprint(device);
                edited.IPAddress = IPAddress.Parse("127.0.0.41");
                Assert.True(manager.UpdateDevice(device, edited));
                Assert.Same(device, world.Device<IDevice>("127.0.0.41"));

                // UnregisterDevice returns its result directly, unlike RegisterDevice, whose task
                // Run has to wait on.
                Assert.Equal(TaskResultCode.Complete, manager.UnregisterDevice(device).ResultCode);
                Assert.Empty(world.Devices.RootDevices);
            }
        }

        [Fact]
        public void ARegistrationWhoseNoticeNeverComesEndsWithATimeout()
        {
            using (var late = new ManualResetEventSlim())
            using (var world = new DevicesWorld())
            {
                // The extra handler blocks the thread raising DeviceRegistered for up to ten
                // seconds; the test expects the registration to end with a single Timeout error
                // before then.
                world.Engine.DeviceRegistered += (sender, e) => late.Wait(10000);
                try
                {
                    var result = world.Run(world.Get<IDeviceManager>().RegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.40")));

                    Assert.Equal((int)CommonError.Code.Timeout, result.Errors.Single().Code);
                }
                finally
                {
                    // Released in finally so the blocked engine thread goes on even when an assert
                    // fails, before the world is disposed.
                    late.Set();
                }
            }
        }

        [Fact]
        public void AnUnregistrationWhoseNoticeNeverComesEndsWithATimeout()
        {
            using (var late = new ManualResetEventSlim())
            using (var world = new DevicesWorld())
            {
                var manager = world.Get<IDeviceManager>();
                world.Run(manager.RegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.40")));
                // Subscribed only after the registration has finished, so only the unregistration
                // notice is held back.
                world.Engine.DeviceUnregistered += (sender, e) => late.Wait(10000);
                try
                {
                    var result = manager.UnregisterDevice(world.Device<IDevice>("127.0.0.40"));

                    Assert.Equal((int)CommonError.Code.Timeout, result.Errors.Single().Code);
                }
                finally
                {
                    late.Set();
                }
            }
        }

        [Fact]
        public void ConnectingTheChargerAndTheRemoteBringsTheirStatus()
        {
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.BC, "127.0.0.30", DeviceType.RMU, "127.0.0.40");
                world.GoOnline();
                var charger = world.Device<IBatteryCharger>("127.0.0.30");
                var remote = world.Device<IRemoteControlUnit>("127.0.0.40");

                // Both devices are connected in one call; Alive is polled afterwards because it
                // may be set after the task completes.
                var result = world.Run(world.Get<IDeviceConnector>().Execute(new IDevice[] { charger, remote }));

                Assert.Equal(TaskResultCode.Complete, result.ResultCode);
                Assert.True(DevicesWorld.WaitFor(() => charger.Alive && remote.Alive));
                // The names and charge level checked are the ones the engine reports for these
                // addresses; the percent is checked as a range since it is not a fixed value.
                Assert.Equal("Charger", charger.Status.CommonStatus.BCName);
                Assert.InRange(charger.SlotAt(0).Status.ChargeStatus.Percent, 40, 100);
                Assert.Equal("Remote", remote.Status.RMUName);
            }
        }

        [Fact]
        public void AutoConnectConnectsTheRegisteredDevicesOnItsTimer()
        {
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.BC, "127.0.0.30");
                world.GoOnline();
                var charger = world.Device<IBatteryCharger>("127.0.0.30");
                // The search registers the charger without connecting it, so it starts not alive.
                Assert.False(charger.Alive);

                // Auto-connect is enabled through DWL_NC with a one-second interval; the
                // fifteen-second wait leaves room for its timer on the UI dispatcher to fire and
                // for the connection to finish.
                Assert.True(world.StartAutoConnect(1).AutoConnectEnabled);

                Assert.True(DevicesWorld.WaitFor(() => charger.Alive, 15000));
            }
        }

        [Fact]
        public void ADeviceThatDoesNotAnswerTheConnectionShowsTheCommunicationTimeoutAlert()
        {
            using (var world = new DevicesWorld())
            {
                world.Run(world.Get<IDeviceManager>().RegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.41")));
                world.SetRanges(DeviceType.BC, "127.0.0.30");
                world.GoOnline();
                var remote = world.Device<IRemoteControlUnit>("127.0.0.41");

                // The connection must fail and leave the remote not alive.
                var result = world.Run(world.Get<IDeviceConnector>().Execute(remote));

                Assert.NotEqual(TaskResultCode.Complete, result.ResultCode);
                Assert.False(remote.Alive);
                // AlertInformation is reached through the Models interface; the
                // CommunicationTimeout alert may appear after the task ends, so it is polled.
                var alerts = ((Models.IDeviceAlertInformationProvider)remote).AlertInformation;
                Assert.True(DevicesWorld.WaitFor(() => alerts.DeviceAlerts.Any(a => a.Type == DeviceAlertType.CommunicationTimeout)));
            }
        }

        [Fact]
        public void ChangingTheChargeModeComesBackFromTheCharger()
        {
            using (var world = new DevicesWorld())
            {
                var charger = world.ConnectCharger();
                // The same property object is read as a selectable property and written through
                // its editor interface.
                var chargeMode = (ISelectableDeviceProperty<BCChargeMode>)charger.GetProperty(BCPropertyIDs.ChargeMode);

                ((IDevicePropertyEditor<BCChargeMode>)chargeMode).SetValue(BCChargeMode.Slow);

                // The first wait checks the engine's own copy of the charger, a WseDeviceBC whose
                // CHARGE_MODE is SLOW, so the command reached the device; the next checks the
                // value came back to the property.
                Assert.True(DevicesWorld.WaitFor(() => world.Engine.GetDevice(charger.CoreDeviceHandle) is GalsaVo.WseDeviceBC bc && bc.CommonStatus.CHARGE_MODE == GalsaVo.TypeOfBCChargeMode.SLOW));
                Assert.True(DevicesWorld.WaitFor(() => chargeMode.Value == BCChargeMode.Slow));
            }
        }

        [Fact]
        public void RegistrationRefusesATakenOrOmittedAddressAndATypeAtItsLimit()
        {
            using (var world = new DevicesWorld())
            {
                var manager = world.Get<IDeviceManager>();
                world.Run(manager.RegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.40")));
                world.Get<IOmittedIPAddressRepository>().AddOmittedIPAddress(IPAddress.Parse("127.0.0.41"));
                IError error;

                Assert.False(manager.CanRegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.40"), out error));
                Assert.Equal((int)DeviceRegistrationError.Code.IPAddressConflicted, error.Code);
                // An omitted address is refused as IPAddressOmitted even for a different device
                // type.
                Assert.False(manager.CanRegisterDevice(world.Blueprint(DeviceType.BC, DeviceModel.BC_DWX1, "127.0.0.41"), out error));
                Assert.Equal((int)DeviceRegistrationError.Code.IPAddressOmitted, error.Code);
                Assert.True(manager.CanRegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.42"), out error));
                // The limit is a static value shared by all tests, so it is saved here and
                // restored in finally; lowered to 1, which the one registered remote already
                // reaches, the next remote is refused as OverMaximumCount.
                var limit = DeviceConstants.MaximumNumberOfRemoteControlUnits;
                try
                {
                    DeviceConstants.MaximumNumberOfRemoteControlUnits = 1;
                    Assert.False(manager.CanRegisterDevice(world.Blueprint(DeviceType.RMU, DeviceModel.RMU_01, "127.0.0.42"), out error));
                    Assert.Equal((int)DeviceRegistrationError.Code.OverMaximumCount, error.Code);
                }
                finally
                {
                    DeviceConstants.MaximumNumberOfRemoteControlUnits = limit;
                }
            }
        }

        [Fact]
        public void AFailedEngineCallEndsTheTaskWithAnError()
        {
            using (var world = new DevicesWorld())
            {
                var charger = world.ConnectCharger();
                // Removing the charger from the engine while the model still holds its handle
                // makes the identification command fail, ending the task with Error and a single
                // ConnectionError.
                world.Engine.UnregisterDevice(charger.CoreDeviceHandle);

                var result = world.Run(charger.SlotAt(0).IdentificationOperation.Execute(null));

                Assert.Equal(TaskResultCode.Error, result.ResultCode);
                Assert.Equal((int)CommonError.Code.ConnectionError, result.Errors.Single().Code);
            }
        }

        [Fact]
        public void AStatusChangeWhileAnIdentificationWaitsForTheLastOneIsNotHeldUp()
        {
            using (var blinking = new ManualResetEventSlim())
            using (var world = new DevicesWorld())
            {
                var charger = world.ConnectCharger();
                // The operation is built over a command stub whose IDENTIFICATION blocks, with the
                // connected charger's status and slot 0; Initialize is paired with Cleanup in
                // finally.
                var operation = new BCIdentificationOperation(new SlowIdentification(blinking), charger.Status, 0);
                operation.Initialize();
                try
                {
                    // The first Execute starts an identification that blocks in the stub; the
                    // second, on another thread, waits behind it, and the half-second sleep gives
                    // it time to start waiting.
                    operation.Execute(null);
                    Task.Run(() => operation.Execute(null));
                    Thread.Sleep(500);

                    // Setting Alive on another task must finish within three seconds; if the
                    // waiting identification held the status up, Wait would return false and the
                    // message says so.
                    Assert.True(Task.Run(() => charger.Status.Alive = false).Wait(3000), "status change held up");
                }
                finally
                {
                    // Set before Cleanup so the blocked commands return.
                    blinking.Set();
                    operation.Cleanup();
                }
            }
        }

        [Fact]
        public void TwoTasksStartedAtOnceRunOneAtATime()
        {
            using (var running = new ManualResetEventSlim())
            using (var storing = new ManualResetEventSlim())
            {
                var container = new TaskContainer<ITask<ITaskResult>>();
                var first = new SimpleTask<ITaskResult>(() => { running.Wait(10000); return TaskResultConstants.Complete; });
                var second = new SimpleTask<ITaskResult>(() => TaskResultConstants.Complete);
                // The factory starts the first task and then stalls on storing before handing it
                // back, so the container is still inside ExecuteTask when the second call arrives.
                var starting = Task.Run(() => container.ExecuteTask(() => { first.ExecuteAsync(); storing.Wait(10000); return first; }));
                Assert.True(DevicesWorld.WaitFor(() => first.IsRunning));

                var starting2 = Task.Run(() => container.ExecuteTask(() => { second.ExecuteAsync(); return second; }));
                // The second call comes while the first task is running but not yet handed back;
                // the one-second wait gives it time to return or block before storing is released.
                starting2.Wait(1000);
                storing.Set();

                // Only the first call reports success; the second returns false and the
                // container's running task stays the first.
                Assert.True(starting.Result);
                Assert.False(starting2.Result);
                Assert.Same(first, container.RunningTask);
                running.Set();
                // Once the first task finishes, the container clears RunningTask.
                Assert.True(DevicesWorld.WaitFor(() => container.RunningTask == null));
            }
        }

        /// <summary>
        /// Charger command stub: CHARGE_MODE succeeds at once, while IDENTIFICATION blocks until
        /// blinking is set or ten seconds pass and returns whether it was set.
        /// </summary>
        private sealed class SlowIdentification : IBatteryChargerCommand
        {
            private readonly ManualResetEventSlim blinking;

            public SlowIdentification(ManualResetEventSlim blinking)
            {
                this.blinking = blinking;
            }

            public bool CHARGE_MODE(BCChargeMode bcChargeMode) => true;

            public bool IDENTIFICATION(int channelIndex, bool blinkOn) => blinking.Wait(10000);
        }
    }
}
