namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルスキャンの実行結果コードを表します。
    /// </summary>
    /// <seealso cref="IChannelScanResult"/>
    public enum ChannelScanResultCode
    {
        /// <summary>
        /// 未検出
        /// </summary>
        NotDetected = 0,

        /// <summary>
        /// 検出
        /// </summary>
        Detected = 1,

        /// <summary>
        /// 中止
        /// </summary>
        Canceled = 2,
    }


    /// <summary>
    /// チャンネルスキャンの結果 API を定義します。
    /// </summary>
    public interface IChannelScanResult
    {

        /// <summary>
        /// スキャンを実行した結果のコードを取得します。
        /// </summary>
        ChannelScanResultCode Code
        {
            // NotDetected is zero, so a default result reads as not detected. Band and Group
            // describe a detection, so read them alongside Code.
            get;
        }

        /// <summary>
        /// 検出した受信機が属する Band を取得します。
        /// </summary>
        BandCode Band
        {
            get;
        }

        /// <summary>
        /// 検出した受信機が属する Band 内の Group を取得します。
        /// </summary>
        byte Group
        {
            // A byte index within Band.
            get;
        }
    }
}
