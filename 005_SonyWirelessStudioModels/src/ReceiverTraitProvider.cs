/*
 * Maps each receiver device model to a trait object that is built once here and shared on every
 * request. Any model that is not in the table gets one common unknown-model trait instead of null
 * or an exception.
 */
using Sony.WirelessStudio.Models.Traits;
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverTraitProvider : IReceiverTraitProvider
    {
        internal ReceiverTraitProvider()
        {
            Traits = new Dictionary<DeviceModel, IReceiverTrait>();
            // Dictionary.Add throws on a duplicate key, so each model can be registered only once
            // in this list.
            Traits.Add(DeviceModel.DWR_R01D, new DWR_R01D_Trait());
            Traits.Add(DeviceModel.DWR_R02D, new DWR_R02D_Trait());
            Traits.Add(DeviceModel.DWR_R02DN, new DWR_R02DN_Trait());
            Traits.Add(DeviceModel.DWR_P01DN, new DWR_P01DN_Trait());
            Traits.Add(DeviceModel.DWR_R03D, new DWR_R03D_Trait());
            UnknownReceiverTrait = new UnknownReceiverTrait();
        }

        private Dictionary<DeviceModel, IReceiverTrait> Traits { get; }

        private UnknownReceiverTrait UnknownReceiverTrait { get; }

        public IReceiverTrait Request(DeviceModel deviceModel)
        {
            // For example, a model outside these five entries returns the same
            // UnknownReceiverTrait instance on every call.
            if (Traits.ContainsKey(deviceModel))
            {
                return Traits[deviceModel];
            }
            else
            {
                return UnknownReceiverTrait;
            }
        }
    }
}
