using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAグラフに表示するデータを提供するインターフェース
    /// </summary>
    public interface ICPAGraphData
    {
        /// <summary>
        /// 使用中テレビチャンネルリスト
        /// テレビチャンネルアイテムクラスコレクション
        /// </summary>
        ObservableCollection<TVChannelItem> ActiveTVChannels { get; set; }

        /// <summary>
        /// その他無線システムの周波数リスト
        /// </summary>
        List<double> OtherWirelessSystemFrequencies { get; set; }

        /// <summary>
        /// 電波検出しきい値
        /// </summary>
        ObservableCollection<byte> DetectThresholdLevel { get; set; }

        /// <summary>
        /// スキャン結果リスト
        /// スキャン結果クラスコレクション
        /// </summary>
        List<ScanResult> DetectedScanResults { get; set; }

        /// <summary>
        /// 使用可能な候補のチャンネルリスト
        /// </summary>
        List<double> AvailableChannelFrequencies { get; set; }

        /// <summary>
        /// 使用不可の候補のチャンネルリスト
        /// </summary>
        List<double> DisabledChannelFrequencies { get; set; }

        /// <summary>
        /// ガードバンドデータ
        /// </summary>
        ObservableCollection<double> GuardBands { get; set; }

        /// <summary>
        /// ハイライトするチャンネルの周波数
        /// ハイライトしない場合は、-1.7976931348623157E+308
        /// </summary>
        double HighlightedChannelFrequency { get; set; }

        /// <summary>
        /// その他無線システムの周波数変更通知イベント
        /// </summary>
        event System.EventHandler OtherWirelessSystemFrequenciesChanged;

        /// <summary>
        /// スキャン結果変更通知イベント
        /// </summary>
        event System.EventHandler DetectedScanResultsChanged;

        /// <summary>
        /// 利用可能チャンネル/利用不可チャンネル変更イベント
        /// </summary>
        event System.EventHandler AvailableOrDisabledChannelFrequenciesChanged;

        /// <summary>
        /// その他無線システムの周波数変更を通知する。
        /// </summary>
        void OnOtherWirelessSystemFrequenciesChanged();

        /// <summary>
        /// スキャン結果変更を通知する。
        /// </summary>
        void OnDetectedScanResultsChanged();

        /// <summary>
        /// 利用可能チャンネル/利用不可チャンネル変更を通知する。
        /// </summary>
        void OnAvailableOrDisabledChannelFrequenciesChanged();
    }
}
