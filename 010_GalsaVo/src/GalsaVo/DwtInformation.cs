/*
 * Stores a band code, an RF power table, an attenuation step with maximum and minimum, an LCF
 * table, and single-byte input level and phantom entries. Nothing is validated, so ATT_MIN may
 * exceed ATT_MAX if a caller sets them that way.
 */
namespace GalsaVo
{
    public class DwtInformation
    {
        private TypeOfBandCode _BAND_CODE;
        private ushort[] _RF_POWER_TABLE;
        private byte _INPUT_LEVEL_TABLE;
        private byte _ATT_STEP;
        private byte _ATT_MAX;
        private byte _ATT_MIN;
        private byte[] _LCF_TABLE;
        private byte  _PHANTOM_TABLE;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DwtInformation()
        {
            _BAND_CODE = TypeOfBandCode.Unknown;
            // The array tables start empty rather than null, so reading Length is valid before any
            // assignment.
            _RF_POWER_TABLE = new ushort[0];
            _INPUT_LEVEL_TABLE = 0x00;
            _ATT_STEP = 0x00;
            _ATT_MAX = 0x00;
            _ATT_MIN = 0x00;
            _LCF_TABLE = new byte[0];
            _PHANTOM_TABLE = 0x00;
        }

        public TypeOfBandCode BAND_CODE
        {
            set { _BAND_CODE = value; }
            get { return _BAND_CODE; }
        }

        public ushort[] RF_POWER_TABLE
        {
            // Stores the caller's array reference, so later edits to that array show through this
            // property.
            set { _RF_POWER_TABLE = value; }
            get { return _RF_POWER_TABLE; }
        }

        public byte INPUT_LEVEL_TABLE
        {
            set { _INPUT_LEVEL_TABLE = value; }
            get { return _INPUT_LEVEL_TABLE; }
        }

        public byte ATT_STEP
        {
            set { _ATT_STEP = value; }
            get { return _ATT_STEP; }
        }

        public byte ATT_MAX
        {
            set { _ATT_MAX = value; }
            get { return _ATT_MAX; }
        }

        public byte ATT_MIN
        {
            set { _ATT_MIN = value; }
            get { return _ATT_MIN; }
        }

        public byte[] LCF_TABLE
        {
            set { _LCF_TABLE = value; }
            get { return _LCF_TABLE; }
        }

        public byte PHANTOM_TABLE
        {
            set { _PHANTOM_TABLE = value; }
            get { return _PHANTOM_TABLE; }
        }
    }
}
