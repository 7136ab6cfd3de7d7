using System;
using System.Linq;

namespace GalsaVo
{
    /// <summary>
    /// 指定されたTv Band上での受信機、外づけアンテナ、プレイバック間の同期に使用するGuard Band の下限／上限周波数設定。
    /// 限定で使用可能です。
    /// </summary>
    public class SDWRCustomTvBand
    {
        /// <summary>
        /// The properties do not clamp the 0 to 10 MHz limits stated in the docs, so callers must
        /// keep values in that range.
        /// </summary>
        private bool _Enabled;
        private byte _Guard_Band_Lower;
        private byte _Guard_Band_Upper;

        public SDWRCustomTvBand()
        {
            // Disabled by default with both guard values at zero.
            _Enabled = false;
            _Guard_Band_Lower = 0x00;
            _Guard_Band_Upper = 0x00;
        }

        /// <summary>
        /// 以下の設定が有効／無効かを選択します。
        /// FALSE = 以下の設定が 0 にクリアされます。
        /// TRUE = 以下の設定が有効になります
        /// </summary>
        public bool Enabled
        {
            set { _Enabled = value; }
            get { return _Enabled; }
        }

        /// <summary>
        /// Guard Band Lower Freq [MHz]
        /// Guard Band として付加する下側周波数の MHz単位の大きさ。 近似値で設定されます。
        /// Min = 0, Max = 10
        /// </summary>
        public byte Guard_Band_Lower
        {
            // Stored as given, so a value such as 20 is kept and not limited to 10.
            set { _Guard_Band_Lower = value; }
            get { return _Guard_Band_Lower; }
        }

        /// <summary>
        /// Guard Band Upper Freq [MHz]
        /// Guard Band として付加する上側周波数の MHz単位の大きさ。 近似値で設定されます。
        /// Min = 0, Max = 10
        /// </summary>
        public byte Guard_Band_Upper
        {
            set { _Guard_Band_Upper = value; }
            get { return _Guard_Band_Upper; }
        }
    }

    /// <summary>
    /// 外部の TX 機器及びプレイバックとシンクロするための周波数ユーザー / プリセット グループ設定。
    /// GP バンドが有効な場合は、 グループが有効になりチャンネル間のギャップ が 100 kHz 以下となるすべての周波数は指定された Band において送信 / 受信可能になります。
    /// 限定で使用可能です。
    /// </summary>
    public class SDWRCustomGP
    {
        /// <summary>
        /// Frequencies start as an empty array and never as null, unless a caller sets null.
        /// </summary>
        private bool _Enabled;
        private byte _Band;
        private UInt16[] _ArrayFrequency;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SDWRCustomGP()
        {
            _Enabled = false;
            _Band = 0x00;
            _ArrayFrequency = new UInt16[0];
        }

        /// <summary>
        /// 以下の設定が有効／無効かを選択します。
        /// FALSE = 以下の設定が 0 にクリアされます。
        /// TRUE = 以下の設定が有効になります。
        /// </summary>
        public bool Enabled
        {
            set { _Enabled = value; }
            get { return _Enabled; }
        }

        /// <summary>
        /// Band
        /// GPに対応したBandを選択します。
        /// </summary>
        public Byte Band
        {
            set { _Band = value; }
            get { return _Band; }
        }

        /// <summary>
        /// Frequency (MHz)
        /// GPとして割り当てる、使用する周波数リストを選択します。
        /// </summary>
        public UInt16[] Frequencies
        {
            // Keeps the caller's array reference, so later changes to that array show up here.
            set { _ArrayFrequency = value; }
            get { return _ArrayFrequency; }
        }
    }

    /// <summary>
    /// Customization for a region. It holds lists of guard-band and custom GP entries, each limited
    /// to 255 items.
    /// </summary>
    public class SDWRCustom
    {
        private bool _CustomFlag;
        private TypeOfLocation _Location;
        private TypeOfDestination _Destination;
        private int _CustomType;
        private System.Collections.ArrayList _listTvBand;
        private System.Collections.ArrayList _listCustomGP;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bCustomFlag">Customizeを行うかどうか</param>
        /// <param name="eLocation">ロケーション</param>
        /// <param name="eDestination">国、地域（テレビバンド）</param>
        /// <param name="nCustomType">上位4WORDをカスタマイズするときは、1</param>
        public SDWRCustom(bool bCustomFlag, TypeOfLocation eLocation, TypeOfDestination eDestination, int nCustomType)
        {
            _CustomFlag = bCustomFlag;
            _Location = eLocation;
            _Destination = eDestination;
            _CustomType = nCustomType;
            _listTvBand = new System.Collections.ArrayList();
            _listCustomGP = new System.Collections.ArrayList();
        }

        /// <summary>
        /// デフォルトコンストラクタ(newでインスタンスを生成できるようにしている)
        /// </summary>
        public SDWRCustom()
        {
            _CustomFlag = false;
            _Location = TypeOfLocation.Unknown;
            _Destination = TypeOfDestination.Unknown;
            _CustomType = 0;
            _listTvBand = new System.Collections.ArrayList();
            _listCustomGP = new System.Collections.ArrayList();
        }

        /// <summary>
        /// CustomFlag
        /// CustomSetting Flag選択
        /// 0 = Destination 固定。 「ロケーション:KOREA」の場合は、0x4000 のみ追加される。
        /// 1 = カスタマイズ行う。
        /// </summary>
        public bool CustomFlag
        {
            set { _CustomFlag = value; }
            get { return _CustomFlag; }
        }

        /// <summary>
        /// Location
        /// カスタマイズ設定を行うLocationを選択
        /// </summary>
        public TypeOfLocation Location
        {
            set { _Location = value; }
            get { return _Location; }
        }

        /// <summary>
        /// Destination
        /// カスタマイズ設定を行うDestinationを選択
        /// </summary>
        public TypeOfDestination Destination
        {
            set { _Destination = value; }
            get { return _Destination; }
        }

        /// <summary>
        /// Custom Type
        /// 0:UPPER WORD = 0X0000, LOWER WORD = 0X2000
        /// 1:UPPER WORD = 0X4000, LOWER WORD = 0X0000
        /// 2:UPPER WORD = 0X8000, LOWER WORD = 0X0000
        /// </summary>
        public int CustomType
        {
            set { _CustomType = value; }
            get { return _CustomType; }
        }

        /// <summary>
        /// TVBANDで設定しているGuardbandの設定数を取得する
        /// </summary>
        public int CountTvBand
        {
            get { return _listTvBand.Count; }
        }

        /// <summary>
        /// 登録されているCustomGPの数を取得する
        /// </summary>
        public int CountCustomGP
        {
            get { return _listCustomGP.Count; }
        }

        /// <summary>
        /// GUARD BANDの設定情報を取得する
        /// </summary>
        /// <param name="nIndex">何番目の情報を取得したいか指定</param>
        /// <returns>登録された情報</returns>
        public SDWRCustomTvBand GetAtTvBand(int nIndex)
        {
            return (SDWRCustomTvBand)_listTvBand[nIndex];
        }


        /// <summary>
        /// Guard Bandの下限／上限周波数設定を追加する
        /// </summary>
        /// <param name="bEnable">Guard Setting の追加</param>
        /// <param name="btGuardBandLower">Guard Band Lower Freq [MHz]</param>
        /// <param name="btGuardBandUpper">Guard Band Upper Freq [MHz]</param>
        /// <returns>成功したらtrue/失敗したらfalse</returns>
        public bool AddTvBand(bool bEnable, byte btGuardBandLower, byte btGuardBandUpper)
        {
            // This limits the list to 255 entries, the most a single byte count can hold; the
            // 256th add returns false.
            if (255 <= _listTvBand.Count)
            {
                return false;
            }

            SDWRCustomTvBand tvBand = new SDWRCustomTvBand();
            // Enabled is stored as given, and the guard values are kept even when it is false.
            tvBand.Enabled = bEnable;
            tvBand.Guard_Band_Lower = btGuardBandLower;
            tvBand.Guard_Band_Upper = btGuardBandUpper;
            _listTvBand.Add(tvBand);
            return true;
        }


        /// <summary>
        /// CUSTOM GPの設定情報を取得する
        /// </summary>
        /// <param name="nIndex">何番目の情報を取得したいか指定</param>
        /// <returns>登録された情報</returns>
        public SDWRCustomGP GetAtCustomGP(int nIndex)
        {
            return (SDWRCustomGP)_listCustomGP[nIndex];
        }


        /// <summary>
        /// Custom GPの設定を追加する
        /// </summary>
        /// <param name="bEnable">設定の有効／無効</param>
        /// <param name="btBand">GPに対応したBand</param>
        /// <param name="arrayFrequency">GPとして割り当てる周波数リスト</param>
        /// <returns>成功したらtrue/失敗したらfalse</returns>
        public bool AddCustomGP(bool bEnable, byte btBand, UInt16[] arrayFrequency)
        {
            // The same limit of 255 entries as AddTvBand; adding past it fails without changing
            // the list.
            if (255 <= _listCustomGP.Count)
            {
                return false;
            }

            SDWRCustomGP customGP = new SDWRCustomGP();
            customGP.Enabled = bEnable;
            customGP.Band = btBand;
            // The array is stored as given; it may be null or empty, and it is shared with the
            // caller.
            customGP.Frequencies = arrayFrequency;
            _listCustomGP.Add(customGP);
            return true;
        }
    }
}
