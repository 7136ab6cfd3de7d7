/*
 * Holds what preparation needs to know about one receiver. The constructor always creates a new
 * receiver-specific prepare result. The RXProfile and RXPrepareResult properties cast the base
 * profile and result to their receiver types, and return null if the stored objects are of another
 * type. ShouldConnectToReceiver is read and written under a lock, because the preparation task
 * sets it while other code reads it.
 */
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using IDevice = Sony.WirelessStudio.Models.Internal.IDevice;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティング準備用のデバイス情報を提供するクラスです。
    /// </summary>
    internal class LoadSettingsRXDeviceInfo : LoadSettingsDeviceInfo
    {
        public LoadSettingsRXDeviceInfo(IDevice device, LoadSettingsDeviceProfile deviceProfile)
            : base(device, deviceProfile, new LoadSettingsRXPrepareResult())
        {
        }

        /// <summary>
        /// 対象機器のプロファイル情報を取得します。
        /// </summary>
        public LoadSettingsRXDeviceProfile RXProfile
        {
            get { return this.DeviceProfile as LoadSettingsRXDeviceProfile; }
        }

        /// <summary>
        /// セットアップ処理の結果を取得します。
        /// </summary>
        public LoadSettingsRXPrepareResult RXPrepareResult
        {
            get { return this.PrepareResult as LoadSettingsRXPrepareResult; }
        }

        /// <summary>
        /// Starts false. LoadSettingsRXPrepareTask sets it to true in its constructor.
        /// </summary>
        private bool shouldConnectToReceiver;

        /// <summary>
        /// 本インスタンスが保持するレシーバーに接続する必要があるか（Preparing TaskにおいてTXのチェックを行う必要があるか）を
        /// 取得または設定します。
        /// レシーバーが未装着の場合は falseをセットします。
        /// </summary>
        public bool ShouldConnectToReceiver
        {
            get { lock (this) return this.shouldConnectToReceiver; }
            set
            {
                lock (this)
                {
                    // Assigns only when the value changes; the visible effect is the same as a
                    // plain assignment.
                    if (this.shouldConnectToReceiver != value)
                    {
                        this.shouldConnectToReceiver = value;
                    }
                }
            }
        }
    }
}
