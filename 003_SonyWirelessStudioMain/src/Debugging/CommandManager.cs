/*
 * Builds and owns the debug command subsystem for one device repository. It holds a fixed table of
 * commands, a processor that dispatches to that table, and two command sources: a named-pipe
 * server and a watcher on a file in the debug directory. The constructor wires up and starts
 * everything, and Cleanup tears it down in reverse.
 */
using System.Collections.Generic;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Main.Debugging
{
    internal class CommandManager
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public CommandManager(IDeviceRepository deviceRepository, string debugDirectory)
        {
            if (deviceRepository == null)
            {
                throw new System.ArgumentNullException(nameof(deviceRepository));
            }
            if (debugDirectory == null)
            {
                throw new System.ArgumentNullException(nameof(debugDirectory));
            }

            CommandDictionary = MakeCommandDictionary(deviceRepository);
            CommandProcessor = new CommandProcessor(CommandDictionary);

            // Each source is registered with the processor before Start, so no line arrives before
            // the handler is attached.
            IpcCommandServer = new IpcCommandServer();
            CommandProcessor.AddCommandRetriever(IpcCommandServer);
            IpcCommandServer.Start();

            CommandFileReader = new CommandFileReader(debugDirectory);
            CommandProcessor.AddCommandRetriever(CommandFileReader);
            CommandFileReader.Start();
        }

        /// <summary>
        /// For each source the order is: stop producing, unsubscribe, then release. Afterwards the
        /// processor drops its remaining handlers, and any command that implements ICleanup is
        /// cleaned up.
        /// </summary>
        public void Cleanup()
        {
            if (IpcCommandServer != null)
            {
                IpcCommandServer.Stop();
                CommandProcessor.RemoveCommandRetriever(IpcCommandServer);
                IpcCommandServer.Cleanup();
            }

            if (CommandFileReader != null)
            {
                CommandFileReader.Stop();
                CommandProcessor.RemoveCommandRetriever(CommandFileReader);
                CommandFileReader.Cleanup();
            }

            CommandProcessor.Cleanup();

            foreach (Command command in CommandDictionary.Values)
            {
                CleanupUtility.Cleanup(command);
            }
        }

        private CommandProcessor CommandProcessor { get; }

        private IDictionary<string, Command> CommandDictionary { get; }

        private CommandFileReader? CommandFileReader { get; }

        private IpcCommandServer IpcCommandServer { get; }

        /// <summary>
        /// Keys must equal the canonical names returned by CommandTextParser.ResolveAlias. A name
        /// that resolves there but is missing here is logged as command not found.
        /// </summary>
        private static IDictionary<string, Command> MakeCommandDictionary(IDeviceRepository deviceRepository)
        {
            return new Dictionary<string, Command>
                {
                    {"getstatus", new GetStatusCommand(deviceRepository)},
                    {"setstatus", new SetStatusCommand(deviceRepository)},
                    {"pause", new PauseCommand()}
                };
        }
    }
}
