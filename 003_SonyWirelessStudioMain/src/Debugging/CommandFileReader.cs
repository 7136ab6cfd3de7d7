/*
 * Watches the debug directory for writes to a file named cmd and replays its contents as commands.
 * After each change it reads the file from the start and raises CommandRetrieved once per line,
 * blank lines included. Start configures and enables the watcher, Stop disables it, and Cleanup
 * only unhooks the handler.
 */
using System.IO;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Main.Utilities;

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class CommandFileReader : ICommandRetriever, ICleanup
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public CommandFileReader(string debugDirectory)
        {
            if (debugDirectory == null)
            {
                throw new System.ArgumentNullException(nameof(debugDirectory));
            }
    
            FileSystemWatcher = new FileSystemWatcher(debugDirectory);
        }

        private FileSystemWatcher FileSystemWatcher { get; }

        public event System.EventHandler<CommandRetrievedEventArgs>? CommandRetrieved;

        public void Start()
        {
            FileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
            // A filter without wildcards matches only that exact file name, and only in the
            // directory itself, since subdirectories are excluded.
            FileSystemWatcher.Filter = "cmd";
            FileSystemWatcher.Changed += FileSystemWatcher_Changed;
            FileSystemWatcher.IncludeSubdirectories = false;
            FileSystemWatcher.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            FileSystemWatcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread. Lines are dispatched there in
        /// order, and each change sends every line in the file again.
        /// </summary>
        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            string path = e.FullPath;

            // The file may be gone by the time the event is handled; that case is logged and
            // skipped.
            if (File.Exists(path) == false)
            {
                Log.DebugFormat("@ERROR File not found: {0}", path);
                return;
            }

            using (StreamReader reader = new StreamReader(e.FullPath))
            {
                string? line;

                while ((line = reader.ReadLine()) != null)
                {
                    CommandRetrieved?.Invoke(this, new CommandRetrievedEventArgs(line));
                }
            }
        }

        //  ---- ICleanup ------------------------------------------------

        public void Cleanup()
        {
            FileSystemWatcher.Changed -= FileSystemWatcher_Changed;
        }
    }
}
