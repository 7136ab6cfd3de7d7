/*
 * Holds whether a slot is enabled and the slot's IP address string; a new slot starts disabled
 * with an empty address.
 */
using System.Runtime.InteropServices;

namespace GalsaVo
{
public class PBSlotInfo
{
    private bool _Enabled;
    private string _IPAddress;

    public PBSlotInfo() {
        _Enabled = false;
        _IPAddress = "";
    }

    public bool Enabled {
        // U1 asks interop marshaling to pass this bool as one byte.
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get { return _Enabled; }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set { _Enabled = value; }
    }
    
    public string IPAddress {
        get { return _IPAddress; }
        set { _IPAddress = value; }
    }
}
}
