/*
 * Small device interfaces: a handle and status, an IP address identity, a load check, a value
 * loader returning a task, and a notifier.
 */
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IDeviceContext
    {
        uint CoreDeviceHandle { get; }
        IDeviceStatus Status { get; }
    }

    internal interface IDeviceIdentifier
    {
        IPAddress IPAddress { get; }
    }

    internal interface IDevicePropertyLoadChecker
    {
        /// <summary>
        /// Gives two answers: the bool return and the out flag shouldVerifyValue, which C# requires
        /// to be set on every return.
        /// </summary>
        bool CanLoad(bool ignoreEnabled, out bool shouldVerifyValue);
    }

    internal interface IDevicePropertySettingLoader<TValue>
    {
        ITask<ITaskResult> Load(TValue value, object additionalInfo);
    }

    internal interface IDeviceStatusNotifier
    {
        void NotifyDeviceStatusAlmostAllChanged();
    }
}
