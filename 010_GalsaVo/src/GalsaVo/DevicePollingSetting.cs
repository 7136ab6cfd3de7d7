/*
 * Groups the polling intervals, response timeout and retry count used when polling one kind of
 * device. PollingConfig holds one instance per device type and sets the status interval through
 * the constructor: 50 and 3000 there, 1000 by default. All values are plain ints with no range
 * checks in the setters.
 */
namespace GalsaVo
{
    /// <summary>
    /// デバイスから情報を取得する間隔、TIMEOUT 時間、リトライ回数を設定するクラス。
    /// </summary>
    public class DevicePollingSetting
    {
        private int _BasicInfoPollingInterval;
        private int _StatusPollingInterval;
        private int _Timeout;
        private int _RetryCount;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public DevicePollingSetting(int nStatusPollingInterval)
        {
            // Differs from the parameterless constructor only in the status interval; the basic
            // info interval of 3600, timeout of 1000 and 3 retries are the same in both.
            _BasicInfoPollingInterval = 3600;
            _StatusPollingInterval = nStatusPollingInterval;
            _Timeout = 1000;
            _RetryCount = 3;
        }
        /// <summary>
        /// コンストラクター。
        /// </summary>
        public DevicePollingSetting()
        {
            _BasicInfoPollingInterval = 3600;
            // 1000 is the status interval PollingConfig ends up with for PB and BC, which use this
            // constructor.
            _StatusPollingInterval = 1000;
            _Timeout = 1000;
            _RetryCount = 3;
        }

        /// <summary>
        /// 基本情報要求送出間隔。
        /// </summary>
        public int BasicInfoPollingInterval
        {
            get{ return _BasicInfoPollingInterval; }
            set{ _BasicInfoPollingInterval = value; }
        }

        /// <summary>
        /// ステータス要求送出間隔。
        /// </summary>
        public int StatusPollingInterval
        {
            get{ return _StatusPollingInterval; }
            set{ _StatusPollingInterval = value; }
        }

        /// <summary>
        /// コマンドレスポンスが受信できないと判断する時間。
        /// </summary>
        public int Timeout
        {
            get{ return _Timeout; }
            set{ _Timeout = value; }
        }

        /// <summary>
        /// デバイスへのコマンド送信リトライ回数。
        /// </summary>
        public int RetryCount
        {
            get{ return _RetryCount; }
            set{ _RetryCount = value; }
        }
        
    }
}
