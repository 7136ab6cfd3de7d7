/*
 * Holds the settings for a device search: whether to probe with the FindPB flag, how many times a
 * request is repeated, how long to wait for replies, and which networks to search. Network
 * segments are kept as two parallel lists filled together by AddNetworkSegment, so an IP address
 * and its subnet mask share one index. Both are read back with GetAtIPAddress and GetAtSubnetMask
 * for indexes below CountNetworkSegment. The bool members carry MarshalAs U1 so they cross to
 * unmanaged code as one byte.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// デバイス探索で使用するパラメータ。
    /// </summary>
    public class DeviceFinderParam
    {
        private bool _FindPB;
        private int _RepeatCount;
        private int _WaitResponseTimeout;
        /// <summary>
        /// Index i here pairs with index i of _listSubnetMask; only AddNetworkSegment writes either
        /// list, which keeps their lengths equal.
        /// </summary>
        private ArrayList _listIPAddress;
        private ArrayList _listSubnetMask;
        private bool _UsesDetectDeviceCommand;
        /// <summary>
        /// Starts as an empty array rather than null; the setter stores whatever it is given, null
        /// included.
        /// </summary>
        DeviceIPAddressRange[] _IPAddressRanges;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public DeviceFinderParam()
        {
            _FindPB = true;
            _RepeatCount = 1;
            // Default wait of 1000 msec, per the WaitResponseTimeout summary, with a single
            // request sent because RepeatCount is 1.
            _WaitResponseTimeout = 1000;
            _listIPAddress = new ArrayList();
            _listSubnetMask = new ArrayList();
            _UsesDetectDeviceCommand = false;
            _IPAddressRanges = new DeviceIPAddressRange[0];
        }

        /// <summary>
        /// プロフェッショナルブロードキャストシンク探索を行うかどうか。
        /// </summary>
        public bool FindPB
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return _FindPB; }
            [param: MarshalAs(UnmanagedType.U1)]
            set{ _FindPB = value; }
        }

        /// <summary>
        /// 同じ探索リクエストを繰り返す回数。
        /// </summary>
        public int RepeatCount
        {
            get{ return _RepeatCount; }
            set{ _RepeatCount = value; }
        }

        /// <summary>
        /// 探索パケットを送出後、応答を待つ時間(単位：msec)。
        /// </summary>
        public int WaitResponseTimeout
        {
            get{ return _WaitResponseTimeout; }
            set{ _WaitResponseTimeout = value; }
        }

        /// <summary>
        /// ネットワークセグメントの数
        /// </summary>
        public int CountNetworkSegment
        {
            // Counts only the IP address list; this equals the mask count because both lists grow
            // together.
            get{ return _listIPAddress.Count; }
        }

        /// <summary>
        /// 探索する範囲を無線設定でDetectDevice を使用した範囲に合わせるか(True:Detect Device範囲を使用 False: IPAddress, SubnetMaskを使用)
        /// </summary>
        public bool UsesDetectDeviceCommand
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return _UsesDetectDeviceCommand; }
            [param: MarshalAs(UnmanagedType.U1)]
            set{ _UsesDetectDeviceCommand = value; }
        }

        /// <summary>
        /// 探索範囲 配列 UsesDetectDeviceCommandがTrueの時のみ有効
        /// </summary>
        public DeviceIPAddressRange[] IPAddressRanges
        {
            get{ return _IPAddressRanges; }
            set{ _IPAddressRanges = value; }
        }
        /// <summary>
        /// ネットワークセグメントを追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddNetworkSegment(string strIPAddress, string strSubnetMask)
        {
            // Strings are stored without parsing, so a malformed address is accepted here; the
            // result is true on every call.
            _listIPAddress.Add(strIPAddress);
            _listSubnetMask.Add(strSubnetMask);
            return true;
        }

        /// <summary>
        /// ネットワークセグメントのIPアドレスを取得する。
        /// </summary>
        public string GetAtIPAddress(int nIndex)
        {
            // An index outside 0..CountNetworkSegment-1 makes ArrayList throw
            // ArgumentOutOfRangeException; the same holds for GetAtSubnetMask.
            return (string)_listIPAddress[nIndex];
        }

        /// <summary>
        /// ネットワークセグメントのサブネットマスクを取得する。
        /// </summary>
        public string GetAtSubnetMask(int nIndex)
        {
            return (string)_listSubnetMask[nIndex];
        }
        
    }
}
