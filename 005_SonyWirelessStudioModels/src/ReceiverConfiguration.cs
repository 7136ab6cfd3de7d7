/*
 * An immutable record of one receiver configuration: its device model, its type name and a sub
 * flag. TypeName must not be null, but an empty string passes this check.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverConfiguration : IReceiverConfiguration
    {
        public ReceiverConfiguration(DeviceModel deviceModel, string typeName, bool subFlag)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }

            DeviceModel = deviceModel;
            TypeName = typeName;
            SubFlag = subFlag;
        }

        public DeviceModel DeviceModel { get; }

        public string TypeName { get; }

        public bool SubFlag { get; }
    }
}
