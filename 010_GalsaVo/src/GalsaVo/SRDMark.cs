/*
 * Records one activity mark: an enable flag, a mark number, a time and a label.
 */
namespace GalsaVo {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// アクティビティマーク記録データ
    /// </summary>
    public class SRDMark {
        /// <summary>
        /// Both the constructor and the property marshal this bool as one byte through U1.
        /// </summary>
        private bool _EnableFlag;
        private int _MarkNo;
        /// <summary>
        /// Boxed as ValueType; the parameterless constructor stores a default DateTime, so reading
        /// it back needs an unbox to DateTime.
        /// </summary>
        private ValueType _TimeMark;
        private string _Label;

        public SRDMark([MarshalAs(UnmanagedType.U1)] bool bEnable, int nMarkNo, ValueType timeMark, string strLabel) {
            _EnableFlag = bEnable;
            _MarkNo = nMarkNo;
            _TimeMark = timeMark;
            _Label = strLabel;
        }

        /// <summary>
        /// Unlike the other fields, the enable flag defaults to true, and the label defaults to an
        /// empty string rather than null.
        /// </summary>
        public SRDMark() {
            _EnableFlag = true; // 有効フラグ [0:無効 1:有効]
            _MarkNo = 0;
            _TimeMark = new DateTime();
            _Label = "";
        }

        public bool EnableFlag {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return _EnableFlag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                _EnableFlag = value;
            }
        }

        public int MarkNo {
            get {
                return _MarkNo;
            }
            set {
                _MarkNo = value;
            }
        }

        public ValueType TimeMark {
            get {
                return _TimeMark;
            }
            set {
                _TimeMark = value;
            }
        }

        public string Label {
            get {
                return _Label;
            }
            set {
                _Label = value;
            }
        }
    }
}
