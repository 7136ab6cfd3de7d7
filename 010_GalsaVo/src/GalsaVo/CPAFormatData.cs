/*
 * Keeps the in-memory contents of a .cpa format file: a location, one DWL2CommonCPASetting, and a
 * list of SDWRCustom entries that only grows through AddCustom.
 */
namespace GalsaVo {
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// *.cpaフォーマットのデータ
    /// </summary>
    public class CPAFormatData {
        private TypeOfLocation _Location;
        private DWL2CommonCPASetting _CPASetting;
        /// <summary>
        /// Untyped list; AddCustom only accepts SDWRCustom, so the cast in GetAtCustom always
        /// matches.
        /// </summary>
        private ArrayList _listCustom;

        public CPAFormatData() {
            _Location = TypeOfLocation.Unknown;
            _CPASetting = new DWL2CommonCPASetting();
            _listCustom = new ArrayList();
        }

        public TypeOfLocation Location {
            get {
                return _Location;
            }
            set {
                _Location = value;
            }
        }

        public DWL2CommonCPASetting CPASetting {
            get {
                return _CPASetting;
            }
            set {
                _CPASetting = value;
            }
        }

        public int CountCustom {
            get {
                return _listCustom.Count;
            }
        }

        /// <summary>
        /// Valid indexes are 0 to CountCustom minus 1; any other index makes ArrayList throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public SDWRCustom GetAtCustom(int nIndex) {
            return (SDWRCustom)_listCustom[nIndex];
        }

        /// <summary>
        /// Always returns true; U1 marshals the bool as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddCustom(SDWRCustom custom) {
            _listCustom.Add(custom);
            return true;
        }
    }
}
