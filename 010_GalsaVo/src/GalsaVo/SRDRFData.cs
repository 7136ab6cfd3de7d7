/*
 * Describes one RF status record. SRDRFStatisticalValue holds an average, minimum and maximum
 * byte. SRDRFData holds a data flag, five such triples, a QL value and three single-byte readings.
 * The parameterless SRDRFData constructor gives every triple its own zeroed instance, so no two
 * branches share one object until a setter assigns one.
 */
namespace GalsaVo {
    /// <summary>
    /// 統計値
    /// </summary>
    public class SRDRFStatisticalValue {
        /// <summary>
        /// Each field is a byte, so every statistic lies between 0 and 255.
        /// </summary>
        private byte _Ave; // AVE値
        private byte _Min; // MIN値
        private byte _Max; // MAX値

        /// <summary>
        /// Stores the three bytes as given; nothing checks that Min is at most Ave and Ave at most
        /// Max.
        /// </summary>
        public SRDRFStatisticalValue(byte btAve, byte btMin, byte btMax) {
            _Ave = btAve;
            _Min = btMin;
            _Max = btMax;
        }

        public SRDRFStatisticalValue() {
            _Ave = 0;
            _Min = 0;
            _Max = 0;
        }

        public byte Ave {
            get {
                return _Ave;
            }
            set {
                _Ave = value;
            }
        }

        public byte Min {
            get {
                return _Min;
            }
            set {
                _Min = value;
            }
        }

        public byte Max {
            get {
                return _Max;
            }
            set {
                _Max = value;
            }
        }
    }

    /// <summary>
    /// RFデータ
    /// </summary>
    public class SRDRFData {
        /// <summary>
        /// Starts as Disable until a caller changes it.
        /// </summary>
        private TypeOfStatusDataFlag _DataFlag; // データ有効フラグ
        private SRDRFStatisticalValue _RF_a_branch; // RFデータ_Aブランチ
        private SRDRFStatisticalValue _RF_b_branch; // RFデータ_Bブランチ
        private SRDRFStatisticalValue _RF_c_branch; // RFデータ_Cブランチ
        private SRDRFStatisticalValue _RF_d_branch; // RFデータ_Dブランチ
        private SRDRFStatisticalValue _RF_diversity; // RFデータ_ダイバーシチ値
        private ushort _QL; // QL値
        private byte _AFLevel; // 音量
        private byte _BatteryStatus; // 電池残量
        private byte _RFRemote; // RFリモコン情報

        /// <summary>
        /// QL starts at 0, while AF level, battery status and RF remote start at 255, the largest
        /// byte. A freshly built record therefore holds 255 in those three rather than 0.
        /// </summary>
        public SRDRFData() {
            _DataFlag = TypeOfStatusDataFlag.Disable;
            _RF_a_branch = new SRDRFStatisticalValue();
            _RF_b_branch = new SRDRFStatisticalValue();
            _RF_c_branch = new SRDRFStatisticalValue();
            _RF_d_branch = new SRDRFStatisticalValue();
            _RF_diversity = new SRDRFStatisticalValue();
            _QL = 0;
            _AFLevel = 255;
            _BatteryStatus = 255;
            _RFRemote = 255;
        }

        public TypeOfStatusDataFlag DataFlag {
            get {
                return _DataFlag;
            }
            set {
                _DataFlag = value;
            }
        }

        /// <summary>
        /// The setter stores the given reference, so assigning the same SRDRFStatisticalValue to
        /// two branches makes them change together.
        /// </summary>
        public SRDRFStatisticalValue RF_a_branch {
            get {
                return _RF_a_branch;
            }
            set {
                _RF_a_branch = value;
            }
        }

        public SRDRFStatisticalValue RF_b_branch {
            get {
                return _RF_b_branch;
            }
            set {
                _RF_b_branch = value;
            }
        }

        public SRDRFStatisticalValue RF_c_branch {
            get {
                return _RF_c_branch;
            }
            set {
                _RF_c_branch = value;
            }
        }

        public SRDRFStatisticalValue RF_d_branch {
            get {
                return _RF_d_branch;
            }
            set {
                _RF_d_branch = value;
            }
        }

        /// <summary>
        /// The diversity value is a separate triple, not derived here from the four branches.
        /// </summary>
        public SRDRFStatisticalValue RF_diversity {
            get {
                return _RF_diversity;
            }
            set {
                _RF_diversity = value;
            }
        }

        /// <summary>
        /// A ushort, so values run from 0 to 65535, wider than the byte fields.
        /// </summary>
        public ushort QL {
            get {
                return _QL;
            }
            set {
                _QL = value;
            }
        }

        public byte AFLevel {
            get {
                return _AFLevel;
            }
            set {
                _AFLevel = value;
            }
        }

        /// <summary>
        /// Like AFLevel and RFRemote, holds a single byte that starts at 255.
        /// </summary>
        public byte BatteryStatus {
            get {
                return _BatteryStatus;
            }
            set {
                _BatteryStatus = value;
            }
        }

        public byte RFRemote {
            get {
                return _RFRemote;
            }
            set {
                _RFRemote = value;
            }
        }
    }
}
