/*
 * Blocking waits for a task by polling IsRunning on the calling thread; the one-argument form
 * polls every 20 ms with no limit.
 */
using System.Threading;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal static class TaskExtension
    {
        public static TTask WaitUntilDone<TTask>(this TTask @this) where TTask : ITask
        {
            return @this.WaitUntilDone(20, 0);
        }

        public static TTask WaitUntilDone<TTask>(this TTask @this, int sleepTime, int checkCount) where TTask : ITask
        {
            // A positive checkCount caps the checks, e.g. 20 and 5 wait at most about 100 ms, and
            // the task may still be running on return.
            if (checkCount <= 0)
            {
                while (@this.IsRunning)
                    Thread.Sleep(sleepTime);
            }
            else
            {
                for (int it = 0; it < checkCount; it++)
                {
                    if (!@this.IsRunning)
                        break;

                    Thread.Sleep(sleepTime);
                }
            }
            return @this;
        }
    }
}
