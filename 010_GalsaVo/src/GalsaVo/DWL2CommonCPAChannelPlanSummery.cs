
/*
 * Stores one channel plan summary record: a location code, a destination code, a band code and
 * three indices, each in a plain mutable field with no validation. A record is filled either by
 * the six-argument constructor or by the default constructor followed by property setters. Each
 * property reads or writes its field directly.
 */
namespace GalsaVo
{
    /// <summary>
    /// インキャプチャチャンネルプラン概要情報クラス
    /// </summary>
    public class DWL2CommonCPAChannelPlanSummery
    {

        #region メンバ変数群

        /// <summary>
        /// Only the constructors and the matching setters write these fields, and nothing here
        /// checks that the codes and indices agree with one another.
        /// </summary>
        private TypeOfLocation _LOCATION_CODE;
        private TypeOfDestination _SIMUKE_CODE;
        private TypeOfBandCode _BAND_CODE;
        /// <summary>
        /// The group indices are byte (0 to 255) and the channel index is ushort (0 to 65535); an
        /// int cast to byte in an unchecked context wraps, so 300 is stored as 44.
        /// </summary>
        private byte _CPA_GP_INDEX;
        private ushort _CH_INDEX;
        private byte _GP_INDEX;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eLocation">DB化チャンネル使用地域情報</param>
        /// <param name="eDestination">DB化チャンネル仕向け地情報</param>
        /// <param name="eBandCode">DB化チャンネル帯域情報</param>
        /// <param name="btCPA_GP_INDEX">CPA用グループインデックス</param>
        /// <param name="wCH_INDEX">チャンネルインデックス</param>
        /// <param name="btGP_INDEX">グループインデックス</param>
        public DWL2CommonCPAChannelPlanSummery(TypeOfLocation eLocation, TypeOfDestination eDestination, TypeOfBandCode eBandCode, byte btCPA_GP_INDEX, ushort wCH_INDEX, byte btGP_INDEX)
        {
            // Arguments are stored exactly as given, so an enum value cast from an undefined
            // integer is also kept.
            _LOCATION_CODE = eLocation;
            _SIMUKE_CODE = eDestination;
            _BAND_CODE = eBandCode;
            _CPA_GP_INDEX = btCPA_GP_INDEX;
            _CH_INDEX = wCH_INDEX;
            _GP_INDEX = btGP_INDEX;
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DWL2CommonCPAChannelPlanSummery()
        {
            // The codes start as Unknown; the indices start at 0, a value the constructor above
            // also accepts.
            _LOCATION_CODE = TypeOfLocation.Unknown;
            _SIMUKE_CODE = TypeOfDestination.Unknown;
            _BAND_CODE = TypeOfBandCode.Unknown;
            _CPA_GP_INDEX = 0;
            _CH_INDEX = 0;
            _GP_INDEX = 0;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// DB化チャンネル使用地域情報を取得／設定する
        /// </summary>
        public TypeOfLocation LOCATION_CODE
        {
            get { return _LOCATION_CODE; }
            set { _LOCATION_CODE = value; }
        }
        /// <summary>
        /// DB化チャンネル仕向け地情報を取得／設定する
        /// </summary>
        public TypeOfDestination SIMUKE_CODE
        {
            get { return _SIMUKE_CODE; }
            set { _SIMUKE_CODE = value; }
        }
        /// <summary>
        /// DB化チャンネル帯域情報を取得／設定する
        /// </summary>
        public TypeOfBandCode BAND_CODE
        {
            get { return _BAND_CODE; }
            set { _BAND_CODE = value; }
        }
        /// <summary>
        /// CPA用グループインデックスを取得／設定する
        /// </summary>
        public byte CPA_GP_INDEX
        {
            get { return _CPA_GP_INDEX; }
            set { _CPA_GP_INDEX = value; }
        }
        /// <summary>
        /// チャンネルインデックスを取得／設定する
        /// </summary>
        public ushort CH_INDEX
        {
            get { return _CH_INDEX; }
            set { _CH_INDEX = value; }
        }
        /// <summary>
        /// グループインデックスを取得／設定する
        /// </summary>
        public byte GP_INDEX
        {
            get { return _GP_INDEX; }
            set { _GP_INDEX = value; }
        }
        #endregion
    }
}
