using System.Threading;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The view-models' copy of the models' task waiting (the models keep theirs internal).
    /// </summary>
    internal static class TaskExtension
    {
        /// <summary>
        /// Blocks until the task is no longer running and returns it.
        /// </summary>
        public static TTask WaitUntilDone<TTask>(this TTask @this) where TTask : ITask
        {
            while (@this.IsRunning)
            {
                Thread.Sleep(20);
            }

            return @this;
        }
    }
}
