/*
 * Holds a channel plan adviser setting as a location, a general condition, five item lists, a file
 * name and user-defined frequency data. Each list has a Count property, a GetAt accessor that
 * casts the stored object back, and an Add method that builds the item from raw values, appends it
 * and returns true. Items can only be appended; none are removed, reordered or checked for
 * duplicates here.
 */
namespace GalsaVo {
    using System.Collections;
    using System.Runtime.InteropServices;

    public class DWL2CommonCPASetting {
        private TypeOfLocation _Location;
        private DWL2CommonCPAGeneralCondition _GeneralCondition;
        /// <summary>
        /// The five lists are untyped ArrayLists, and each is filled only by its matching Add
        /// method, so every GetAt cast meets the type it expects.
        /// </summary>
        private ArrayList _listTargetBand;
        private ArrayList _listTVChannel;
        private ArrayList _listOtherWirelessDevice;
        private ArrayList _listScanResult;
        private ArrayList _listChannelPlanSummery;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _Filename;
        /// <summary>
        /// Get-only; its contents change through the returned object.
        /// </summary>
        private DWL2CommonCPAUserDefineInfo _UserDefineInformation;

        public DWL2CommonCPASetting() {
            _Location = TypeOfLocation.Unknown;
            _GeneralCondition = new DWL2CommonCPAGeneralCondition();
            _listTargetBand = new ArrayList();
            _listTVChannel = new ArrayList();
            _listOtherWirelessDevice = new ArrayList();
            _listScanResult = new ArrayList();
            _listChannelPlanSummery = new ArrayList();
            _Filename = "";
            _UserDefineInformation = new DWL2CommonCPAUserDefineInfo();
        }

        /// <summary>
        /// Separate from the location each target band, TV channel or summary receives as an
        /// argument; this class does not compare or sync them.
        /// </summary>
        public TypeOfLocation Location {
            get {
                return _Location;
            }
            set {
                _Location = value;
            }
        }

        public DWL2CommonCPAGeneralCondition GeneralCondition {
            get {
                return _GeneralCondition;
            }
            // The setter replaces the whole condition object, unlike UserDefineInformation, which
            // has no setter.
            set {
                _GeneralCondition = value;
            }
        }

        public int CountTargetBand {
            get {
                return _listTargetBand.Count;
            }
        }

        /// <summary>
        /// Index must be 0 to CountTargetBand minus 1, or ArrayList throws
        /// ArgumentOutOfRangeException; the same holds for every GetAt method in this class.
        /// </summary>
        public DWL2CommonCPATargetBand GetAtTargetBand(int nIndex) {
            return (DWL2CommonCPATargetBand)_listTargetBand[nIndex];
        }

        /// <summary>
        /// Builds a new target band from the three codes, so calling it twice with the same codes
        /// stores two equal entries; always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddTargetBand(TypeOfLocation eLocation, TypeOfDestination eDestination, TypeOfBandCode eBandCode) {
            DWL2CommonCPATargetBand newBand = new DWL2CommonCPATargetBand(eLocation, eDestination, eBandCode);
            _listTargetBand.Add(newBand);
            return true;
        }

        public int CountTVChannel {
            get {
                return _listTVChannel.Count;
            }
        }

        public DWL2CommonCPATVChannel GetAtTVChannel(int nIndex) {
            return (DWL2CommonCPATVChannel)_listTVChannel[nIndex];
        }

        /// <summary>
        /// Wraps the location and TV index byte in a new channel object; the return value is always
        /// true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddTVChannel(TypeOfLocation eLocation, byte btTV_INDEX) {
            DWL2CommonCPATVChannel newChannel = new DWL2CommonCPATVChannel(eLocation, btTV_INDEX);
            _listTVChannel.Add(newChannel);
            return true;
        }

        public int CountOtherWirelessDevice {
            get {
                return _listOtherWirelessDevice.Count;
            }
        }

        public DWL2CommonCPAOtherWirelessDevice GetAtOtherWirelessDevice(int nIndex) {
            return (DWL2CommonCPAOtherWirelessDevice)_listOtherWirelessDevice[nIndex];
        }

        /// <summary>
        /// Stores a single frequency per device entry and always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddOtherWirelessDevice(uint unFrequency) {
            DWL2CommonCPAOtherWirelessDevice newDevice = new DWL2CommonCPAOtherWirelessDevice(unFrequency);
            _listOtherWirelessDevice.Add(newDevice);
            return true;
        }

        public int CountScanResult {
            get {
                return _listScanResult.Count;
            }
        }

        public DWL2CommonCPAScanResult GetAtScanResult(int nIndex) {
            return (DWL2CommonCPAScanResult)_listScanResult[nIndex];
        }

        /// <summary>
        /// Each call appends one frequency and level pair in call order; the list is not sorted by
        /// frequency.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddScanResult(uint unFrequency, byte btLevel) {
            DWL2CommonCPAScanResult newResult = new DWL2CommonCPAScanResult(unFrequency, btLevel);
            _listScanResult.Add(newResult);
            return true;
        }

        public int CountChannelPlanSummery {
            get {
                return _listChannelPlanSummery.Count;
            }
        }

        public DWL2CommonCPAChannelPlanSummery GetAtChannelPlanSummery(int nIndex) {
            return (DWL2CommonCPAChannelPlanSummery)_listChannelPlanSummery[nIndex];
        }

        /// <summary>
        /// Passes all six values, in this order, to the summary constructor; always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddChannelPlanSummery(TypeOfLocation eLocation, TypeOfDestination eDestination, TypeOfBandCode eBandCode, byte btCPA_GP_INDEX, ushort wCH_INDEX, byte btGP_INDEX) {
            DWL2CommonCPAChannelPlanSummery newSummery = new DWL2CommonCPAChannelPlanSummery(eLocation, eDestination, eBandCode, btCPA_GP_INDEX, wCH_INDEX, btGP_INDEX);
            _listChannelPlanSummery.Add(newSummery);
            return true;
        }

        public string Filename {
            get {
                return _Filename;
            }
            set {
                _Filename = value;
            }
        }

        public DWL2CommonCPAUserDefineInfo UserDefineInformation {
            get {
                return _UserDefineInformation;
            }
        }
    }
}
