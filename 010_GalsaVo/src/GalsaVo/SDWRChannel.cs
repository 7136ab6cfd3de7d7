/*
 * Holds the settings of one channel as plain properties: tuner name, group and channel numbers,
 * encryption mode and password, output, ground lift, codec and band choices, two byte levels, a
 * label and an RM setting. There is no logic or validation, and each setter stores what it
 * receives.
 */
using System;

namespace GalsaVo
{
    public class SDWRChannel
    {
        private string _TUNER_NAME;
        private byte _GP;
        private ushort _CH;
        private TypeOfEncryptionMode _ENCRYPTION_MODE;
        private string _PASSWORD;
        private TypeOfAnalogOutputLevel _ANALOG_OUTPUT_LEVEL;
        private TypeOfUnbalOutAtt _UNBAL_Out;
        /// <summary>
        /// The field and property are named Grand_Lift while the type is TypeOfGroundLift, and both
        /// names refer to this one setting.
        /// </summary>
        private TypeOfGroundLift _Grand_Lift;
        private TypeOfCodecMode _Codec;
        private TypeOfBandCode _BAND_CODE;
        private byte _AF_Output;
        /// <summary>
        /// The two byte levels accept 0 to 255, and this class sets no narrower limit.
        /// </summary>
        private byte _MAIN_OUT_LEVEL;
        private string _CHANNEL_LABEL;
        private TypeOfRmSetting _RM_SETTING;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SDWRChannel()
        {
            // Strings start empty, GP, CH and the two byte levels start at 0, and every enum field
            // starts at its Unknown member, so an untouched instance shows Unknown for each
            // choice.
            _TUNER_NAME = "";
            _GP = 0x00;
            _CH = 0;
            _ENCRYPTION_MODE = TypeOfEncryptionMode.Unknown;
            // The password is kept as an ordinary string and the getter returns it as stored.
            _PASSWORD = "";
            _ANALOG_OUTPUT_LEVEL = TypeOfAnalogOutputLevel.Unknown;
            _UNBAL_Out = TypeOfUnbalOutAtt.Unknown;
            _Grand_Lift = TypeOfGroundLift.Unknown;
            _Codec = TypeOfCodecMode.Unknown;
            _BAND_CODE = TypeOfBandCode.Unknown;
            _AF_Output = 0x00;
            _MAIN_OUT_LEVEL = 0x00;
            _CHANNEL_LABEL = "";
            _RM_SETTING = TypeOfRmSetting.Unknown;
        }

        public string TUNER_NAME
        {
            set { _TUNER_NAME = value; }
            get { return _TUNER_NAME; }
        }

        public byte GP
        {
            set { _GP = value; }
            get { return _GP; }
        }
        /// <summary>
        /// UInt16 is the same type as the ushort field, so channel values range from 0 to 65535.
        /// </summary>
        public UInt16 CH
        {
            set { _CH = value; }
            get { return _CH; }
        }

        public TypeOfEncryptionMode ENCRYPTION_MODE
        {
            set { _ENCRYPTION_MODE = value; }
            get { return _ENCRYPTION_MODE; }
        }

        public string PASSWORD
        {
            set { _PASSWORD = value; }
            get { return _PASSWORD; }
        }

        public TypeOfAnalogOutputLevel ANALOG_OUTPUT_LEVEL
        {
            set { _ANALOG_OUTPUT_LEVEL = value; }
            get { return _ANALOG_OUTPUT_LEVEL; }
        }

        public TypeOfUnbalOutAtt UNBAL_Out
        {
            set { _UNBAL_Out = value; }
            get { return _UNBAL_Out; }
        }
        public TypeOfGroundLift Grand_Lift
        {
            set { _Grand_Lift = value; }
            get { return _Grand_Lift; }
        }
        public TypeOfCodecMode Codec
        {
            set { _Codec = value; }
            get { return _Codec; }
        }
        public TypeOfBandCode BAND_CODE
        {
            set { _BAND_CODE = value; }
            get { return _BAND_CODE; }
        }

        public byte AF_Output
        {
            set { _AF_Output = value; }
            get { return _AF_Output; }
        }
        public byte MAIN_OUT_LEVEL
        {
            set { _MAIN_OUT_LEVEL = value; }
            get { return _MAIN_OUT_LEVEL; }
        }
        public string CHANNEL_LABEL
        {
            set { _CHANNEL_LABEL = value; }
            get { return _CHANNEL_LABEL; }
        }

        public TypeOfRmSetting RM_SETTING
        {
            set { _RM_SETTING = value; }
            get { return _RM_SETTING; }
        }
    }
}
