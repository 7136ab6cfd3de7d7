/*
 * Stores a channel's internal SG value in that channel's metadata and can send it to the device.
 * GetValue reads the metadata, SetValue and SetLocalValue only write the metadata, and
 * SendValueToRemove issues TX_INTERNAL_SG for the channel index. None is reported as the invalid
 * value.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 内部SG(Selectable形式デバイスプロパティ)のValueSourceオブジェクトを表現するクラス
    /// </summary>
    internal class InternalSGPropertyValueSource : IDevicePropertyValueSource<InternalSG>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiverChannelStatus"></param>
        /// <param name="receiverCommand"></param>
        internal InternalSGPropertyValueSource(IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
        {
            // Both dependencies are required, and a null one throws before any field is set.
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
        }

        /// <summary>
        /// レシーバのバンク固有のステートオブジェクト
        /// </summary>
        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        /// <summary>
        /// レシーバのコマンド送受信オブジェクト
        /// </summary>
        private IReceiverCommand ReceiverCommand { get; }

        /// <summary>
        /// 値を取得する。
        /// </summary>
        /// <returns>値</returns>
        public InternalSG GetValue()
        {
            return this.ReceiverChannelStatus.Metadata.InternalSG;
        }

        /// <summary>
        /// 無効な値を参照する。
        /// </summary>
        /// <returns>無効な値</returns>
        public InternalSG GetInvalidValue()
        {
            return InternalSG.None;
        }

        /// <summary>
        /// 値を設定する。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>設定結果</returns>
        public CommonResult SetValue(InternalSG value)
        {
            // Setting the value touches only local metadata and does not contact the device.
            return this.SetLocalValue(value);
        }

        /// <summary>
        /// ローカル状態を更新する。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>更新結果</returns>
        public CommonResult SetLocalValue(InternalSG value)
        {
            // The write is unconditional, so the result is always Succeeded.
            this.ReceiverChannelStatus.Metadata.InternalSG = value;

            return CommonResult.Succeeded;
        }

        /// <summary>
        /// リモート状態を更新する。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>更新結果</returns>
        public CommonResult SendValueToRemove(InternalSG value)
        {
            // Sends to the device without updating metadata, converting the command's true or
            // false into a CommonResult.
            return CommonResult.FromBool(this.ReceiverCommand.TX_INTERNAL_SG(this.ReceiverChannelStatus.ChannelIndex, value));
        }
    }
}
