/*
 * Debug command that writes one status value on a device found by its IP address.
 */
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class SetStatusCommand : StatusCommandBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SetStatusCommand(IDeviceRepository deviceRepository) : base(deviceRepository)
        {}

        protected override void InternalExecute(string[] args)
        {
            if (args.Length < 3)
            {
                Log.DebugFormat("@ERROR too few arguments");
                return;
            }

            // args[2] is the value. Because the parser splits on spaces, a value cannot contain a
            // space, and any fourth argument is ignored.
            Process(args[0], args[1], new DeviceStatusProcessInfo(DeviceStatusProcessType.Set) { Value = args[2] });
        }
    }
}
