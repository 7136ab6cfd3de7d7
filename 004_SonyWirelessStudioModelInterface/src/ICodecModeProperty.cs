namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Codec Mode プロパティのインターフェースです。
    /// </summary>
    /// <seealso cref="ISelectableDeviceProperty{CodecMode}" />
    public interface ICodecModeProperty : ISelectableDeviceProperty<CodecMode>
    {
        /// <summary>
        /// 指定された codec mode が送信機に送信可能かどうかを判断します。
        /// </summary>
        /// <param name="codecMode">送信するかを判断する codec mode</param>
        /// <returns>送信可能な場合は <see langword="true" />、送信できない場合は <see langword="false" /></returns>
        bool CanSendDataToTransmitter(CodecMode codecMode);

        /// <summary>
        /// 送信機に codec mode を送信するタスクを開始します。
        /// </summary>
        /// <returns>実行開始したタスク</returns>
        ITask<ITaskResult> SendDataToTransmitter();
    }
}
