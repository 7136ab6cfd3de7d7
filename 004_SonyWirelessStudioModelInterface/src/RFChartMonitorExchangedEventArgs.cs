using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RFチャートのモニターが交換された時のイベント引数。
    /// </summary>
    public class RFChartMonitorExchangedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="RFChartMonitorExchangedEventArgs"/>を初期化する。
        /// </summary>
        /// <param name="index1">モニタの入れ替え想定要素のインデックス。</param>
        /// <param name="index2">モニタの入れ替え想定要素のインデックス。</param>
        public RFChartMonitorExchangedEventArgs(int index1, int index2)
        {
            // The two indices are stored in the order given; nothing checks that they differ or
            // that they are in range.
            Index1 = index1;
            Index2 = index2;
        }

        /// <summary>
        /// 入れ替え想定要素のインデックスを取得する。
        /// </summary>
        public int Index1 { get; }

        /// <summary>
        /// 入れ替え想定要素のインデックスを取得する。
        /// </summary>
        public int Index2 { get; }
    }
}
