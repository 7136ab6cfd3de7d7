/*
 * Holds the status object of one device together with a numeric handle. The status is typed by the
 * generic parameter for callers of this class and exposed as plain IDeviceStatus to callers of
 * IDeviceContext.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    class DeviceContext<TDeviceStatus> : ObservableObject, IDeviceContext
            where TDeviceStatus : IDeviceStatus
    {
        public DeviceContext(TDeviceStatus status)
        {
            if (status == null)
            {
                throw new ArgumentNullException("status");
            }

            Status = status;
        }
        
        /// <summary>
        /// Read and written under a lock on this instance, and zero until a value is set.
        /// </summary>
        public uint CoreDeviceHandle
        {
            get
            {
                lock (this)
                    return coreDeviceHandle;
            }

            set
            {
                lock (this)
                {
                    if (coreDeviceHandle != value)
                        coreDeviceHandle = value;
                }
            }
        }

        IDeviceStatus IDeviceContext.Status
        {
            get { return Status; }
        }

        public TDeviceStatus Status { get; }

        uint coreDeviceHandle;
    }
}
