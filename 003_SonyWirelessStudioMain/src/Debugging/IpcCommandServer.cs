/*
 * Receives debug command lines from another process over a named pipe and raises CommandRetrieved
 * once per line. Start launches one background task that loops. Each pass creates an inbound pipe,
 * waits for a client, reads lines until the client goes away or the server is stopped, then
 * disposes the pipe and starts over. IsRunning and PipeServer are the state shared between the
 * caller and the worker, both guarded by lock(this). Stop clears IsRunning and then waits until
 * the worker has cleared PipeServer.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class IpcCommandServer : ICommandRetriever, ICleanup
    {
        /// <summary>
        /// Clients must connect to a local pipe with this exact name.
        /// </summary>
        private static string PipeName => "Sony.WirelessStudio.Main.Debugging";

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public bool IsRunning { get; private set; }

        private object? PipeServer { get; set; }

        public event EventHandler<CommandRetrievedEventArgs>? CommandRetrieved;

        public void Start()
        {
            lock (this)
            {
                // A second Start while running returns without starting another worker.
                if (IsRunning)
                {
                    return;
                }
                IsRunning = true;
            }

            // NOTE: skip asynchronous
            Task.Factory.StartNew(() =>
            {
                Func<bool> checkAbort;

                do
                {
                    // Reads IsRunning under the lock. It is passed down so that every wait loop in
                    // Process can exit once Stop has been called.
                    checkAbort = () =>
                    {
                        lock (this)
                        {
                            return !IsRunning;
                        }
                    };

                    Process(checkAbort);
                } while (checkAbort() == false);
            });
        }

        public void Stop()
        {
            lock (this)
            {
                if (IsRunning == false)
                {
                    return;
                }
                IsRunning = false;
            }

            // Polls every 100 ms until the worker sets PipeServer back to null, which it does as
            // it leaves the pipe's using block.
            while (true)
            {
                lock (this)
                {
                    // NOTE: can't access PipeServer during it is disposed
                    if (PipeServer == null)
                    {
                        break;
                    }
                }

                Thread.Sleep(100);
            }
        }
        private void Process(Func<bool> checkAbort)
        {
            bool errorOccurred;

            // With one allowed instance and PipeDirection.In, the server only reads, and a second
            // client cannot connect while one is being served.
            using (NamedPipeServerStream pipeServer = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            {
                lock (this)
                {
                    PipeServer = pipeServer;
                }

                Task connectTask = pipeServer.WaitForConnectionAsync();
                // The wait runs in 100 ms slices, so a Stop during the wait is noticed within
                // about that time. On abort, PipeServer is cleared and the using block disposes
                // the pipe.
                while (connectTask.Wait(100) == false)
                {
                    if (checkAbort())
                    {
                        lock (this)
                        {
                            PipeServer = null;
                        }
                        return;
                    }
                }
                Log.Debug("Client connected.");

                using (StreamReader reader = new StreamReader(pipeServer))
                {
                    errorOccurred = false;
                    // Watchdog thread: once a second it checks whether the client has
                    // disconnected. If so, it closes the reader so the reading loop stops waiting
                    // on it.
                    Thread watchThread = new Thread(() =>
                    {
                        while (true)
                        {
                            if (errorOccurred || checkAbort())
                            {
                                break;
                            }

                            if (pipeServer.IsConnected == false)
                            {
                                Log.Debug("Pipe server disconnected.");
                                reader.Close();
                                return;
                            }
                            Thread.Sleep(1000);
                        }
                    });
                    watchThread.Start();

                    try
                    {
                        Process(reader, checkAbort);
                    }
                    catch (Exception e)
                    {
                        Log.DebugFormat("Exception: {0}", e.Message);
                        // Any exception from reading or from an event handler lands here. It sets
                        // errorOccurred, which tells the watchdog to exit so the Join below
                        // returns.
                        errorOccurred = true;
                    }
                    watchThread.Join();
                }

                lock (this)
                {
                    PipeServer = null;
                }
            }
        }
        private void Process(TextReader reader, Func<bool> checkAbort)
        {
            try
            {
                while (true)
                {
                    if (checkAbort())
                    {
                        break;
                    }

                    // Lines are raised on this worker thread, so subscribers run off the UI
                    // thread, and a slow handler delays the next read. A null from ReadLine is
                    // skipped, and the loop continues until abort or an exception.
                    string? line = reader.ReadLine();
                    if (line != null)
                    {
                        CommandRetrieved?.Invoke(this, new CommandRetrievedEventArgs(line));
                    }
                }
            }
            catch (IOException e)
            {
                Log.DebugFormat("IOException: {0}", e.Message);
            }
        }

        //  ---- ICleanup ------------------------------------------------

        public void Cleanup()
        {
            // Cleanup does the same as Stop; event subscribers are not removed here.
            Stop();
        }
    }
}
