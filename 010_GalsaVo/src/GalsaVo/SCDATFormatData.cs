/*
 * Holds scan data from an SCDAT file as a location plus a typed list of frequency and level
 * results.
 */
namespace GalsaVo {
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// SCDAT
    /// </summary>
    public class SCDATFormatData {
        private TypeOfLocation _Location;

        /// <summary>
        /// A typed list, so GetAtScanData needs no cast.
        /// </summary>
        List<DWL2CommonCPAScanResult> _listScanData;

        /// <summary>
        /// There is no parameterless constructor, so every instance gets its location up front; the
        /// list starts empty.
        /// </summary>
        public SCDATFormatData(TypeOfLocation eLocation) {
            _Location = eLocation;

            _listScanData = new List<DWL2CommonCPAScanResult>();
        }

        public TypeOfLocation Location {
            get {
                return _Location;
            }
            set {
                _Location = value;
            }
        }

        public int CountScanData {
            get {
                return _listScanData.Count;
            }
        }

        public DWL2CommonCPAScanResult GetAtScanData(int nIndex) {
            return _listScanData[nIndex];
        }

        /// <summary>
        /// Builds a new result from the pair; always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddScanData(UInt32 unFrequency, byte btLevel) {
            DWL2CommonCPAScanResult result = new DWL2CommonCPAScanResult(unFrequency, btLevel);
            _listScanData.Add(result);
            return true;
        }

        /// <summary>
        /// Stores the given object itself, not a copy, so later changes to it show in this list;
        /// always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddScanData(DWL2CommonCPAScanResult scanData) {
            _listScanData.Add(scanData);
            return true;
        }
    }
}
