/*
 * Two xUnit tests, each over a fresh AppWorld and a CommandManager built on its device repository
 * and root folder. The first test puts a log4net MemoryAppender on the repository of
 * CommandManager's assembly so it can read what the commands log. It then sends commands through
 * the named pipe, and afterwards through a cmd file in the root folder, checking status values,
 * timing and the error lines. Cleanup and removal of the appender run in finally, whatever the
 * outcome. The second test checks that Cleanup returns when no client ever connected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Sony.WirelessStudio.Main.Debugging;
using Sony.WirelessStudio.ModelInterfaces;
using Xunit;

namespace Sony.WirelessStudio.Tests.App
{
    /// <summary>
    /// The debugging commands as App starts them (CommandManager over the device repository), fed through the
    /// pipe by a client, then through the cmd file of the debug folder.
    /// </summary>
    public class DebuggingTests
    {
        [Fact]
        public void CommandsSetPauseAndGetAReceiversStatusByPath()
        {
            using (var world = new AppWorld())
            {
                var log = new MemoryAppender();
                var repository = (Hierarchy)log4net.LogManager.GetRepository(typeof(CommandManager).Assembly);
                repository.Root.AddAppender(log);
                repository.Configured = true;
                var manager = new CommandManager(world.Locator.GetInstance<IDeviceRepository>(), world.Root);
                try
                {
                    var rxStatus = world.Receiver.Status.ChannelStatusAt(0).RxStatus;
                    // Starting from 0 means the later value 5 can only have come from the
                    // commands.
                    rxStatus.RXAlert = 0;
                    // Used both as the wait condition and as the assertion message, so a failed
                    // wait shows everything logged.
                    string Logged() => string.Join("\n", log.GetEvents().Select(x => x.RenderedMessage));
                    var clock = Stopwatch.StartNew();
                    // The pipe name must match the one CommandManager serves, and this client only
                    // writes.
                    using (var client = new NamedPipeClientStream(".", "Sony.WirelessStudio.Main.Debugging", PipeDirection.Out))
                    {
                        // Throws TimeoutException if no server accepts within 5 seconds.
                        client.Connect(5000);
                        var writer = new StreamWriter(client) { AutoFlush = true };
                        // Each line exercises one case: an unknown command name, a device address
                        // that is not registered, setstatus without a value, a set to 5, a 300 ms
                        // pause, and a read back.
                        writer.WriteLine("launch 127.0.0.12");
                        writer.WriteLine("ss 127.0.0.99 ChannelStatus_1/RxStatus/RXAlert 9");
                        writer.WriteLine("setstatus 127.0.0.12 ChannelStatus_1/RxStatus/RXAlert");
                        writer.WriteLine("ss 127.0.0.12 ChannelStatus_1/RxStatus/RXAlert 5");
                        writer.WriteLine("pause 300");
                        writer.WriteLine("gs 127.0.0.12 ChannelStatus_1/RxStatus/RXAlert");
                        Assert.True(AppWorld.WaitFor(() => Logged().Contains("getstatus 127.0.0.12 ChannelStatus_1/RxStatus/RXAlert = 5")), Logged());
                    }

                    // The gs command follows the pause, so its log line arriving no earlier than
                    // 300 ms shows that the pause held back the later commands.
                    Assert.True(clock.ElapsedMilliseconds >= 300);
                    Assert.Equal(5, rxStatus.RXAlert);
                    Assert.Contains("@ERROR ResolveCommandAlias: launch", Logged());
                    Assert.Contains("@ERROR device not found: 127.0.0.99", Logged());
                    Assert.Contains("@ERROR too few arguments", Logged());

                    // Written after the pipe client is closed; ChannelStatus_2 reaches channel
                    // index 1, which is polled below.
                    File.WriteAllText(Path.Combine(world.Root, "cmd"), "ss 127.0.0.12 ChannelStatus_2/RxStatus/RXAlert 7\n");
                    Assert.True(AppWorld.WaitFor(() => world.Receiver.Status.ChannelStatusAt(1).RxStatus.RXAlert == 7));
                }
                finally
                {
                    // Runs even when an assertion fails, so the pipe server is stopped and this
                    // appender does not collect logs from later tests.
                    manager.Cleanup();
                    repository.Root.RemoveAppender(log);
                }
            }
        }

        [Fact]
        public void CleanupReturnsWhileNoClientIsConnected()
        {
            using (var world = new AppWorld())
            {
                var manager = new CommandManager(world.Locator.GetInstance<IDeviceRepository>(), world.Root);

                // Cleanup runs on another task so that a Cleanup blocked waiting for a client
                // fails the test after 5 seconds instead of hanging it.
                Assert.True(Task.Run(() => manager.Cleanup()).Wait(5000));
            }
        }
    }
}
