/*
 * Holds one device type with the lowest and highest IP address of its range, both kept as plain
 * strings.
 */
namespace GalsaVo
{
public class DeviceIPAddressRange {

    private TypeOfDevice _DeviceType;
    private string _MinimumIPAddress;
    private string _MaximumIPAddress;

    /// <summary>
    /// Starts as Unknown with empty, non-null addresses; the setters store values as given, so
    /// nothing checks their format or their order.
    /// </summary>
    public DeviceIPAddressRange() {
        _DeviceType = TypeOfDevice.Unknown;
        _MinimumIPAddress = "";
        _MaximumIPAddress = "";
    }

    public TypeOfDevice DeviceType {
        get { return _DeviceType; }
        set { _DeviceType = value; }
    }

    public string MinimumIPAddress {
        get { return _MinimumIPAddress; }
        set { _MinimumIPAddress = value; }
    }

    public string MaximumIPAddress {
        get { return _MaximumIPAddress; }
        set { _MaximumIPAddress = value; }
    }
}
}
