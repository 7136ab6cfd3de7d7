using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Battery Charger の挙動を表すインターフェースです。
    /// </summary>
    public interface IBatteryCharger : Sony.WirelessStudio.ModelInterfaces.IDevice, ITwoWayTreeNode<IDevice>, ITreeNode<IDevice>, IDevicePropertyBag
    {
        /// <summary>
        /// Battery Charger のステータスを表すインスタンスを取得します。
        /// </summary>
        IBatteryChargerStatus Status
        {
            get;
        }

        /// <summary>
        /// Battery Charger のコマンドを発行するためのインスタンスを取得します。
        /// </summary>
        IBatteryChargerCommand Command
        {
            get;
        }

        /// <summary>
        /// 接続可能なスロットの数を取得します。
        /// </summary>
        int NumberOfSlots
        {
            // This is the bound for SlotAt. The status object has its own NumberOfSlots for
            // SlotStatusAt, and nothing here ties the two together.
            get;
        }

        /// <summary>
        /// 指定したインデックスのスロットにアクセスするためのインスタンスを取得します。
        /// </summary>
        /// <param name="index">インデックス</param>
        IBatteryChargerSlot SlotAt(int index);
    }
}
