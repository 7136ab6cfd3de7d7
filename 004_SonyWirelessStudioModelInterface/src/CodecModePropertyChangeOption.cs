namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante、USBの設定を変更するときに使用する変更オプション。
    /// </summary>
    public class CodecModePropertyChangeOption
    {
        /// <summary>
        /// 変更内容をデバイスに送信するかどうかを表す。
        /// </summary>
        public bool ShouldSendDataToTransmitter { get; set; }
    }
}
