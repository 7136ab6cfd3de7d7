/*
 * Debug command that reads one status value of a device and logs it at info level.
 */
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class GetStatusCommand : StatusCommandBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public GetStatusCommand(IDeviceRepository deviceRepository) : base(deviceRepository)
        {
        }

        protected override void InternalExecute(string[] args)
        {
            // Needs the device's IP address text and the status path; any further arguments are
            // ignored.
            if (args.Length < 2)
            {
                Log.DebugFormat("@ERROR too few arguments");
                return;
            }

            DeviceStatusProcessInfo processInfo = new DeviceStatusProcessInfo(DeviceStatusProcessType.Get);
            Process(args[0], args[1], processInfo);
            // Logs whatever Value holds after Process, including when no device matched.
            Log.InfoFormat("getstatus {0} {1} = {2}", args[0], args[1], processInfo.Value);
        }
    }
}
