/*
 * Keeps a user-defined file name and a growing list of frequencies.
 */
namespace GalsaVo {
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// User define file infomation.
    /// </summary>
    public class DWL2CommonCPAUserDefineInfo {
        private string _USER_DEFINE_FILE_NAME;
        /// <summary>
        /// Holds boxed uint values.
        /// </summary>
        private ArrayList _listFrequency;

        public DWL2CommonCPAUserDefineInfo() {
            // The name starts empty, not null.
            _USER_DEFINE_FILE_NAME = "";
            _listFrequency = new ArrayList();
        }

        public int CountFrequency {
            get {
                return _listFrequency.Count;
            }
        }

        /// <summary>
        /// Unboxing needs the element to be exactly a uint; AddFrequency only takes uint, so the
        /// cast matches. Out-of-range indexes throw ArgumentOutOfRangeException.
        /// </summary>
        public uint GetAtFrequency(int nIndex) {
            return (uint)_listFrequency[nIndex];
        }

        /// <summary>
        /// Always returns true; repeated frequencies are kept.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddFrequency(uint unFrequency) {
            _listFrequency.Add(unFrequency);
            return true;
        }

        public string USER_DEFINE_FILE_NAME {
            get {
                return _USER_DEFINE_FILE_NAME;
            }
            set {
                _USER_DEFINE_FILE_NAME = value;
            }
        }
    }
}
