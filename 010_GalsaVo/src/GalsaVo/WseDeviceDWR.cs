/*
 * Extends WseDevice with type DWR and adds a parent handle, a destination, a delay sample list, a
 * common status and two channel statuses, all created or given defaults in the constructor.
 * IsMounted is the only derived value.
 */
namespace GalsaVo
{
    /// <summary>
    /// 受信機
    /// </summary>
    public class WseDeviceDWR : WseDevice
    {
        private uint _HandleParentPB;
        private TypeOfDestination _eDestination;
        private DelaySampleList _delaySamples;
        private DWRCommonStatus _commonStatus;
        private DWRChannelStatus _statusChannel1;
        private DWRChannelStatus _statusChannel2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WseDeviceDWR()
            : base(TypeOfDevice.DWR)
        {
            // A zero parent handle means no parent PB, which IsMounted reads as not mounted.
            _HandleParentPB = 0x00000000;
            _eDestination = TypeOfDestination.Unknown;
            _delaySamples = new DelaySampleList();
            _commonStatus = new DWRCommonStatus();
            _statusChannel1 = new DWRChannelStatus();
            _statusChannel2 = new DWRChannelStatus();
        }

        /// <summary>
        /// プレイバックの正規受信機かどうかを調べる
        /// </summary>
        /// <value>正規受信機の場合true</value>
        public bool IsMounted
        {
            // Any nonzero handle counts, so 0x00000000 gives false and 0x00000001 gives true. The
            // handle is not checked against any list of PB devices.
            get { return ((_HandleParentPB != 0x00000000)) ? true : false; }
        }

        public uint HandleParentPB
        {
            set { _HandleParentPB = value; }
            get { return _HandleParentPB; }
        }

        public TypeOfDestination Destination
        {
            set { _eDestination = value; }
            get { return _eDestination; }
        }

        public DelaySampleList DelaySamples
        {
            set { _delaySamples = value; }
            get { return _delaySamples; }
        }

        public DWRCommonStatus CommonStatus
        {
            set { _commonStatus = value; }
            get { return _commonStatus; }
        }

        /// <summary>
        /// The two channel statuses are separate objects, so changes made through StatusChannel1
        /// never reach StatusChannel2 unless a caller assigns the same object to both.
        /// </summary>
        public DWRChannelStatus StatusChannel1
        {
            set { _statusChannel1 = value; }
            get { return _statusChannel1; }
        }

        public DWRChannelStatus StatusChannel2
        {
            set { _statusChannel2 = value; }
            get { return _statusChannel2; }
        }
    }
}
