/*
 * Debug command that sleeps the calling thread for a given number of milliseconds.
 */
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class PauseCommand : Command
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void InternalExecute(string[] args)
        {
            if (args.Length < 1)
            {
                Log.DebugFormat("@ERROR too few arguments");
                return;
            }

            int intervalInMilliSec;
            if (int.TryParse(args[0], out intervalInMilliSec) == false)
            {
                Log.DebugFormat("@ERROR invalid argument: {0}", args[0]);
                return;
            }

            // The sleep blocks the retriever thread that raised the command, so later lines from
            // that source wait. A value of -1 sleeps indefinitely, and any other negative value
            // makes Thread.Sleep throw.
            Pause(intervalInMilliSec);
        }

        private void Pause(int intervalInMilliSec)
        {
            Thread.Sleep(intervalInMilliSec);
        }
    }
}
