/*
 * Stores one alert as a time value and an integer code.
 */
namespace GalsaVo {
    using System;

    /// <summary>
    /// RDS情報 アラート データ
    /// </summary>
    public class SRDAlert {
        /// <summary>
        /// Typed as ValueType, so any boxed struct fits; callers must unbox to the right type, and
        /// the parameterless constructor puts a default DateTime here.
        /// </summary>
        private ValueType _TimeAlert;
        private int _AlertCode;

        public SRDAlert(ValueType timeAlert, int nAlertCode) {
            _TimeAlert = timeAlert;
            _AlertCode = nAlertCode;
        }

        public SRDAlert() {
            _TimeAlert = new DateTime();
            _AlertCode = 0;
        }

        public ValueType TimeAlert {
            get {
                return _TimeAlert;
            }
            set {
                _TimeAlert = value;
            }
        }

        public int AlertCode {
            get {
                return _AlertCode;
            }
            set {
                _AlertCode = value;
            }
        }
    }
}
