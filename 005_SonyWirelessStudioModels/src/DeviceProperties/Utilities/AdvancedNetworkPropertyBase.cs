using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

using DeviceModel = Sony.WirelessStudio.DeviceModel;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities
{
    /// <summary>
    ///     A base class of the device property of the receiver's Advanced Network configuration.
    /// </summary>
    /// <typeparam name="TValue">The type of the property value.</typeparam>
    internal abstract class AdvancedNetworkPropertyBase<TValue>
        : StandardReceiverPropertyBase<TValue>
    {
        /// <summary>
        ///     Initialize a new instance of the <see cref="AdvancedNetworkPropertyBase{TValue}" /> class.
        /// </summary>
        /// <param name="configuration">IConfiguration instance.</param>
        /// <param name="receiverCommand">Target receiver command. It cannot be null.</param>
        /// <param name="receiverStatus">Target receiver status. It cannot be null.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="receiverCommand" /> is null.,  or
        ///     <paramref name="receiverStatus" /> is null.
        /// </exception>
        public AdvancedNetworkPropertyBase(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        /// <inheritdoc />
        /// <summary>
        ///     <para>Checks whether this instance doesn't have the device property function.</para>
        ///     <para>Default implementation of this method returns false.</para>
        /// </summary>
        /// <returns>
        ///     True if this instance doesn't have the device property function; otherwise, false.
        /// </returns>
        protected override bool CheckNoFunction()
        {
            // Only the DWR_R03D model has this function; every other model reports no
            // function.
            if (this.DeviceStatus.DeviceModel
                == DeviceModel.DWR_R03D)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Called after a property of <see cref="IDeviceStatus" /> has been changed.
        /// </summary>
        /// <param name="propertyName">Target property name.</param>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverStatus.DeviceModel))
            {
                // A model change can switch no-function, so it is marked dirty to be recomputed,
                // which also marks the value dirty.
                this.MakeIsNoFunctionDirty();
            }
        }
    }
}
