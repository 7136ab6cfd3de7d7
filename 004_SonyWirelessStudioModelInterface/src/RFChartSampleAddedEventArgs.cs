using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// サンプルが追加されたときのイベント引数。
    /// </summary>
    public class RFChartSampleAddedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="RFChartSampleAddedEventArgs"/>を初期化する。
        /// </summary>
        /// <param name="index">データのインデックス</param>
        /// <param name="sample"><see cref="RFChartSample"/>。</param>
        /// <param name="isFlushing">フラッシュ中かどうか。</param>
        public RFChartSampleAddedEventArgs(int index, RFChartSample sample, bool isFlushing)
        {
            // Values are stored unchecked; index is used as given and is not tied to any
            // collection here.
            Index = index;
            Sample = sample;
            IsFlushing = isFlushing;
        }

        /// <summary>
        /// データのインデックスを取得する。
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// サンプルを取得する。
        /// </summary>
        public RFChartSample Sample { get; }

        /// <summary>
        /// フラッシュ中かどうかを取得する。
        /// </summary>
        public bool IsFlushing { get; }
    }
}
