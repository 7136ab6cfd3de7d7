// Stand-in support shared by the engine (stubs/engine) and Dante (stubs/dante) stand-ins, compiled
// into both assemblies: the thread on which a native library raises its notifications, in order and
// never under the caller's lock, and the log file of StartLogger/EndLogger.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

internal class NotificationQueue
{
    private readonly Queue<int[]> _queue = new Queue<int[]>();
    private readonly Action<int, int, int> _raise;
    private readonly Func<int, string> _name;
    private volatile bool _stopping;
    private bool _noNativeLibrary;

    /// <summary>raise calls the native export that reaches the registered callback.</summary>
    internal NotificationQueue(string threadName, Action<int, int, int> raise, Func<int, string> name)
    {
        _raise = raise;
        _name = name;
        new Thread(Deliver) { IsBackground = true, Name = threadName }.Start();
    }

    internal void Enqueue(int notification, int param1, int param2)
    {
        lock (_queue)
        {
            _queue.Enqueue(new[] { notification, param1, param2 });
            Monitor.Pulse(_queue);
        }
    }

    internal void Stop()
    {
        _stopping = true;
        lock (_queue)
            Monitor.PulseAll(_queue);
    }

    private void Deliver()
    {
        while (true)
        {
            int[] next;
            lock (_queue)
            {
                while (_queue.Count == 0 && !_stopping)
                    Monitor.Wait(_queue);
                if (_stopping)
                    return;
                next = _queue.Dequeue();
            }
            StandInLog.Write("Notify {0} ({1}, {2})", _name(next[0]), next[1], next[2]);
            if (_noNativeLibrary)
                continue;
            try
            {
                _raise(next[0], next[1], next[2]);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // Without the native library nobody has registered a callback to reach.
                _noNativeLibrary = true;
            }
        }
    }
}

internal static class StandInLog
{
    private static readonly object s_sync = new object();
    private static StreamWriter s_writer;

    internal static bool Start(string path, int level)
    {
        try
        {
            lock (s_sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                s_writer?.Dispose();
                s_writer = new StreamWriter(path, true, Encoding.UTF8) { AutoFlush = true };
            }
            Write("Logger started, level {0}", level);
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
        {
            return false;
        }
    }

    internal static void Stop()
    {
        lock (s_sync)
        {
            s_writer?.Dispose();
            s_writer = null;
        }
    }

    internal static void Write(string format, params object[] args)
    {
        lock (s_sync)
            s_writer?.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + string.Format(format, args));
    }
}
