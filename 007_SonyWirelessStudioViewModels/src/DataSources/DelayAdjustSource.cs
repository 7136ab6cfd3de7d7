using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Binding値を提供するクラス
    /// </summary>
    public class DelayAdjustSource : BoolDevicePropertySource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DelayAdjustSource"/> class.
        /// </summary>
        /// <param name="receiver">有効なIReceiverインターフェース</param>
        public DelayAdjustSource(IReceiver receiver)
                : base(receiver, RXPropertyIDs.DelayAdjust)
        {
        }

        public DelayAdjustSource(IDeviceProperty<bool> deviceProperty)
            : base(deviceProperty)
        {
        }
    }
}
