using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプラン情報に対するクエリオブジェクトを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanQuery
    {
        /// <summary>
        /// 検索条件の場所を取得または設定します。
        /// </summary>
        Location? Location
        {
            // Every condition is nullable so that it can be left unset. Reset clears the
            // conditions.
            get;
            set;
        }

        /// <summary>
        /// 検索条件の受信機の種類を取得または設定します。
        /// </summary>
        ChannelPlanReceiverType? ReceiverType
        {
            get;
            set;
        }

        /// <summary>
        /// 検索条件の仕向けコードを取得または設定します。
        /// </summary>
        DestinationCode? DestinationCode
        {
            get;
            set;
        }

        /// <summary>
        /// 検索条件のバンドブロックコードを取得または設定します。
        /// </summary>
        BandBlockCode? BandBlockCode
        {
            get;
            set;
        }

        /// <summary>
        /// 検索条件のバンドコードを取得または設定します。
        /// </summary>
        BandCode? BandCode
        {
            get;
            set;
        }

        /// <summary>
        /// 検索条件のグループインデックスを取得または設定します。
        /// </summary>
        ushort? GroupIndex
        {
            // A ushort filter here, even though IChannelPlanGroup.Index is a byte.
            get;
            set;
        }

        /// <summary>
        /// 検索条件のチャンネルインデックスを取得または設定します。
        /// </summary>
        ushort? ChannelIndex
        {
            get;
            set;
        }

        /// <summary>
        /// クエリを実行します。
        /// </summary>
        void Execute();

        /// <summary>
        /// 検索条件をリセットします。
        /// </summary>
        void Reset();

        /// <summary>
        /// クエリの実行結果を取得します。
        /// </summary>
        IEnumerable<IChannelPlanItem> Result
        {
            // Holds the outcome of Execute, so set the conditions and call Execute before reading
            // it.
            get;
        }
    }
}
