/*
 * Extends a task result with read-only counts of detected devices, keyed by DeviceType.
 */
namespace Sony.WirelessStudio.Models
{
    using System.Collections.Generic;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Fundamental;


    internal interface ISearchDevicesTaskResult : ModelInterfaces.ITaskResult
    {
        IReadOnlyDictionary<DeviceType, int> NumberOfDetectedDevicesInfo { get; }
    }
}
