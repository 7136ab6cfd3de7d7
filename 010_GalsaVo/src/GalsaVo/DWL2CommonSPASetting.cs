/*
 * Models spectrum analyzer settings: scan conditions held as plain values, two lists of named
 * scans, and a list pairing band codes with receiver IP addresses. A scan is a DWL2CommonSPAScan
 * holding an index, a name and frequency-level pairs. Callers first call AddScan or AddFile and
 * keep the list position it returns. They then pass that position to AddScanData or AddFileData to
 * append pairs to that scan. The scan and file lists share the same element type and code path but
 * are stored and counted separately.
 */
namespace GalsaVo {
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// scan data
    /// </summary>
    public class DWL2CommonSPAScanData {
        private uint _Frequency;
        private byte _Level;

        /// <summary>
        /// Stores one frequency and level pair exactly as given, with no range check.
        /// </summary>
        public DWL2CommonSPAScanData(uint unFrequency, byte btLevel) {
            _Frequency = unFrequency;
            _Level = btLevel;
        }

        public DWL2CommonSPAScanData() {
            _Frequency = 0;
            _Level = 0;
        }

        public uint Frequency {
            get {
                return _Frequency;
            }
            set {
                _Frequency = value;
            }
        }

        /// <summary>
        /// Level is a byte, so its values run from 0 to 255.
        /// </summary>
        public byte Level {
            get {
                return _Level;
            }
            set {
                _Level = value;
            }
        }
    }

    /// <summary>
    /// Scan
    /// </summary>
    public class DWL2CommonSPAScan {
        /// <summary>
        /// Stored as given and never used to look the scan up; lookups go by list position.
        /// </summary>
        private int _Index_Scan_and_File;
        private string _NAME;
        /// <summary>
        /// Holds DWL2CommonSPAScanData objects, appended only by Add.
        /// </summary>
        private ArrayList _listData;

        public DWL2CommonSPAScan(int nIndex, string strName) {
            _Index_Scan_and_File = nIndex;
            _NAME = strName;
            _listData = new ArrayList();
        }

        /// <summary>
        /// The parameterless form starts with index 0, an empty name and no data.
        /// </summary>
        public DWL2CommonSPAScan() {
            _Index_Scan_and_File = 0;
            _NAME = "";
            _listData = new ArrayList();
        }

        public int Index_Scan_and_File {
            get {
                return _Index_Scan_and_File;
            }
            set {
                _Index_Scan_and_File = value;
            }
        }

        public string NAME {
            get {
                return _NAME;
            }
            set {
                _NAME = value;
            }
        }

        public int CountData {
            get {
                return _listData.Count;
            }
        }

        /// <summary>
        /// Index runs from 0 to CountData minus 1; other values make ArrayList throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DWL2CommonSPAScanData GetAtData(int nIndex) {
            return (DWL2CommonSPAScanData)_listData[nIndex];
        }

        /// <summary>
        /// Creates a fresh data object for each call and always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(uint unFrequency, byte btLevel) {
            DWL2CommonSPAScanData newDataOnlyOne = new DWL2CommonSPAScanData(unFrequency, btLevel);
            _listData.Add(newDataOnlyOne);
            return true;
        }
    }

    /// <summary>
    /// BandとReceiverの一覧
    /// </summary>
    public class DWL2CommonSPABandAndReceiver {
        private TypeOfBandCode _BandCode;
        private string _ReceiverIPAddress;

        /// <summary>
        /// The IP address is kept as a string with no format check.
        /// </summary>
        public DWL2CommonSPABandAndReceiver(TypeOfBandCode eBandCode, string strIpAddress) {
            _BandCode = eBandCode;
            _ReceiverIPAddress = strIpAddress;
        }

        public DWL2CommonSPABandAndReceiver() {
            _BandCode = TypeOfBandCode.Unknown;
            _ReceiverIPAddress = "";
        }

        public TypeOfBandCode BandCode {
            get {
                return _BandCode;
            }
            set {
                _BandCode = value;
            }
        }

        public string ReceiverIPAddress {
            get {
                return _ReceiverIPAddress;
            }
            set {
                _ReceiverIPAddress = value;
            }
        }
    }

    /// <summary>
    /// SpectrumAnalyzerのSettings情報
    /// </summary>
    public class DWL2CommonSPASetting {
        private TypeOfLocation _Location;
        private int _ScanCondition_ScanMode;
        private int _ScanCondition_RepeatCount;
        private int _ScanCondition_FrequencyInterval;
        private bool _ScanCondition_SleepEnable;
        private int _ScanCondition_PeakHold;
        private int _ScanCondition_ScanPriority;
        private int _Other_TopLayer;
        private int _Other_Data1_Index;
        private int _Other_Data2_Index;
        private ArrayList _listScan;
        private ArrayList _listFile;
        private ArrayList _listBandAndReceiver;

        /// <summary>
        /// Only scan mode, repeat count and frequency interval start non-zero; every other scalar
        /// starts at 0 or false, and every list starts empty.
        /// </summary>
        public DWL2CommonSPASetting() {
            _Location = TypeOfLocation.Unknown;
            _ScanCondition_ScanMode = 1;
            _ScanCondition_RepeatCount = 1;
            _ScanCondition_FrequencyInterval = 125;
            _ScanCondition_SleepEnable = false;
            _ScanCondition_PeakHold = 0;
            _ScanCondition_ScanPriority = 0;
            _Other_TopLayer = 0;
            _Other_Data1_Index = 0;
            _Other_Data2_Index = 0;
            _listScan = new ArrayList();
            _listFile = new ArrayList();
            _listBandAndReceiver = new ArrayList();
        }

        public TypeOfLocation Location {
            get {
                return _Location;
            }
            set {
                _Location = value;
            }
        }

        public int ScanCondition_ScanMode {
            get {
                return _ScanCondition_ScanMode;
            }
            set {
                _ScanCondition_ScanMode = value;
            }
        }

        public int ScanCondition_RepeatCount {
            get {
                return _ScanCondition_RepeatCount;
            }
            set {
                _ScanCondition_RepeatCount = value;
            }
        }

        public int ScanCondition_FrequencyInterval {
            get {
                return _ScanCondition_FrequencyInterval;
            }
            set {
                _ScanCondition_FrequencyInterval = value;
            }
        }

        /// <summary>
        /// The U1 attributes marshal the bool as one byte on both the getter and the setter.
        /// </summary>
        public bool ScanCondition_SleepEnable {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return _ScanCondition_SleepEnable;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                _ScanCondition_SleepEnable = value;
            }
        }

        public int ScanCondition_PeakHold {
            get {
                return _ScanCondition_PeakHold;
            }
            set {
                _ScanCondition_PeakHold = value;
            }
        }

        public int ScanCondition_ScanPriority {
            get {
                return _ScanCondition_ScanPriority;
            }
            set {
                _ScanCondition_ScanPriority = value;
            }
        }

        public int Other_TopLayer {
            get {
                return _Other_TopLayer;
            }
            set {
                _Other_TopLayer = value;
            }
        }

        /// <summary>
        /// Plain stored ints; this class does not check them against CountScan, CountFile or any
        /// list.
        /// </summary>
        public int Other_Data1_Index {
            get {
                return _Other_Data1_Index;
            }
            set {
                _Other_Data1_Index = value;
            }
        }

        public int Other_Data2_Index {
            get {
                return _Other_Data2_Index;
            }
            set {
                _Other_Data2_Index = value;
            }
        }

        /// <summary>
        /// The three counts are separate; CountScan and CountFile can differ, since each list grows
        /// only through its own Add method.
        /// </summary>
        public int CountScan {
            get {
                return _listScan.Count;
            }
        }

        public int CountFile {
            get {
                return _listFile.Count;
            }
        }

        public int CountBandAndReceiver {
            get {
                return _listBandAndReceiver.Count;
            }
        }

        /// <summary>
        /// Returns the scan at list position nIndex, which is the value AddScan returned, not the
        /// nIndexScan stored inside it.
        /// </summary>
        public DWL2CommonSPAScan GetAtScan(int nIndex) {
            return (DWL2CommonSPAScan)_listScan[nIndex];
        }

        /// <summary>
        /// Records the list count before appending, so the returned value is the new scan's
        /// position. On an empty list, AddScan(7, name) returns 0 and the next call returns 1,
        /// while 7 stays in Index_Scan_and_File.
        /// </summary>
        public int AddScan(int nIndexScan, string strName) {
            int retIndex = _listScan.Count;
            DWL2CommonSPAScan newScan = new DWL2CommonSPAScan(nIndexScan, strName);
            _listScan.Add(newScan);
            return retIndex;
        }

        /// <summary>
        /// nListIndex must be a position from AddScan; an out-of-range value throws
        /// ArgumentOutOfRangeException before any data is added. Returns the scan's Add result,
        /// which is always true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddScanData(int nListIndex, uint unFrequency, byte btLevel) {
            return ((DWL2CommonSPAScan)_listScan[nListIndex]).Add(unFrequency, btLevel);
        }

        /// <summary>
        /// Reads the file list, not the scan list, though both hold DWL2CommonSPAScan.
        /// </summary>
        public DWL2CommonSPAScan GetAtFile(int nIndex) {
            return (DWL2CommonSPAScan)_listFile[nIndex];
        }

        /// <summary>
        /// Same position rule as AddScan, counted in the file list.
        /// </summary>
        public int AddFile(int nIndexFile, string strName) {
            int retIndex = _listFile.Count;
            DWL2CommonSPAScan newFile = new DWL2CommonSPAScan(nIndexFile, strName);
            _listFile.Add(newFile);
            return retIndex;
        }

        /// <summary>
        /// The position must come from AddFile; a position from AddScan points into the other list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddFileData(int nListIndex, uint unFrequency, byte btLevel) {
            return ((DWL2CommonSPAScan)_listFile[nListIndex]).Add(unFrequency, btLevel);
        }

        public DWL2CommonSPABandAndReceiver GetAtBandAndReceiver(int nIndex) {
            return (DWL2CommonSPABandAndReceiver)_listBandAndReceiver[nIndex];
        }

        /// <summary>
        /// Always returns true; the same band code can be added with several addresses.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddBandAndReceiver(TypeOfBandCode eBandCode, string strIpAddress) {
            DWL2CommonSPABandAndReceiver newBandAndReceiver = new DWL2CommonSPABandAndReceiver(eBandCode, strIpAddress);
            _listBandAndReceiver.Add(newBandAndReceiver);
            return true;
        }
    }
}
