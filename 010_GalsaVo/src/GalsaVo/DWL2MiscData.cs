/*
 * Holds the content of a DWL file in memory: version info, lists of pages, omitted addresses,
 * labels and custom entries, and one DWL2Common with the shared settings. It also keeps a separate
 * custom count with a raw custom byte block. Lists are filled by Add methods and read back by
 * index; nothing is removed here.
 */
namespace GalsaVo {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DWLファイル
    /// </summary>
    public class DWL2MiscData {
        private VersionInfo _Version;
        private ArrayList _listPage;
        private ArrayList _listOmit;
        private ArrayList _listLabel;
        /// <summary>
        /// Holds DWL2Custom objects; its size is reported by CountCustom, which is separate from
        /// _CustomCount.
        /// </summary>
        private ArrayList _listCustom;
        private DWL2Common _COMMON;
        /// <summary>
        /// Set only through SetCustomCount; this class never compares it with _CustomData's length
        /// or with CountCustom, so the caller keeps them consistent.
        /// </summary>
        private int _CustomCount;
        private byte[] _CustomData;

        public DWL2MiscData() {
            _Version = new VersionInfo();
            _listPage = new ArrayList();
            _listOmit = new ArrayList();
            _listLabel = new ArrayList();
            _listCustom = new ArrayList();
            _COMMON = new DWL2Common();
            _CustomCount = 0;
            // Starts as an empty array, so GetCustomData returns a non-null value until
            // SetCustomData stores something else.
            _CustomData = new byte[0];
        }

        /// <summary>
        /// Get-only; the VersionInfo is created in the constructor and changed in place.
        /// </summary>
        public VersionInfo Version {
            get {
                return _Version;
            }
        }

        public int CountPage {
            get {
                return _listPage.Count;
            }
        }

        public int CountOmit {
            get {
                return _listOmit.Count;
            }
        }

        public int CountLabel {
            get {
                return _listLabel.Count;
            }
        }

        public int CountCustom {
            get {
                return _listCustom.Count;
            }
        }

        public DWL2Common COMMON {
            get {
                return _COMMON;
            }
        }

        public DWL2Page GetAtPage(int nIndex) {
            return (DWL2Page)_listPage[nIndex];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddPage(DWL2Page page) {
            _listPage.Add(page);
            return true;
        }

        /// <summary>
        /// The cast to string matches because AddOmit only stores strings; out-of-range indexes
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetAtOmit(int nIndex) {
            return (string)_listOmit[nIndex];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddOmit(string address) {
            _listOmit.Add(address);
            return true;
        }

        public DWL2Label GetAtLabel(int nIndex) {
            return (DWL2Label)_listLabel[nIndex];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddLabel(DWL2Label label) {
            _listLabel.Add(label);
            return true;
        }

        public DWL2Custom GetAtCustom(int nIndex) {
            return (DWL2Custom)_listCustom[nIndex];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddCustom(DWL2Custom custom) {
            _listCustom.Add(custom);
            return true;
        }

        public int GetCustomCount() {
            return _CustomCount;
        }

        public void SetCustomCount(int count) {
            _CustomCount = count;
        }

        public byte[] GetCustomData() {
            return _CustomData;
        }

        /// <summary>
        /// Stores the array reference itself, so later changes the caller makes to that array show
        /// here; always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCustomData(byte[] customData) {
            _CustomData = customData;
            return true;
        }
    }
}
