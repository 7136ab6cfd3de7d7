namespace MelsaZo
{
    /// <summary>
    /// Notifications from the native Dante proxy, in the order DanteBridge handles them. Param1 is
    /// the result code (for DanteStateChange the state change kind, for DanteGetAddress the
    /// request id). The numbers cross to the native module: add new ones at the end.
    /// </summary>
    public enum Notification
    {
        DanteHostDetect = 0,
        DanteDeviceDetectBegin = 1,
        DanteDeviceDetectEnd = 2,
        DanteChSetBegin = 3,
        DanteChSet = 4,
        DanteChSetEnd = 5,
        DanteStateChange = 6,
        DanteGetAddress = 7,
        DanteOnlineModeChange = 8
    }

    /// <summary>
    /// Dante channel of a receiver; ChNone is 0 as CH_Unspecified is in the device engine.
    /// </summary>
    public enum TypeOfChannel
    {
        ChNone = 0,
        Ch1 = 1,
        Ch2 = 2
    }

    /// <summary>
    /// Settings handed to the native proxy by Initialize.
    /// </summary>
    public class DanteControlConfig
    {
        /// <summary>
        /// Interval of the Dante status polling, in milliseconds.
        /// </summary>
        private int _StatusPollingInterval;

        public DanteControlConfig()
        {
            _StatusPollingInterval = 1000;
        }

        public int StatusPollingInterval
        {
            get { return _StatusPollingInterval; }
            set { _StatusPollingInterval = value; }
        }
    }
}
