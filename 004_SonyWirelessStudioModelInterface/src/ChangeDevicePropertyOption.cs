namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスのプロパティを変更するときに使用する変更オプション。
    /// </summary>
    public class ChangeDevicePropertyOption
    {
        /// <summary>
        /// <see cref="ChangeDevicePropertyOption"/>を初期化する。
        /// </summary>
        /// <param name="waitStatusTimeout">デバイスからの全ての必要なステータスが返るまでに待つ時間を指定する。</param>
        public ChangeDevicePropertyOption(int waitStatusTimeout)
        {
            // The value is stored as given, with no range check, so zero or a negative timeout
            // reaches whatever consumer reads it; its unit is not fixed here.
            WaitStatusTimeout = waitStatusTimeout;
        }

        /// <summary>
        /// デバイスからの全ての必要なステータスが返るまでに待つ時間を取得する。
        /// </summary>
        /// <value>
        /// デバイスからの全ての必要なステータスが返るまでに待つ時間。
        /// </value>
        public int WaitStatusTimeout { get; }
    }
}
