/*
 * Holds one RF chart sample as an immutable struct: a QL value, five sets of average/max/min
 * statistics for the diversity path and branches A to D, an AF level, a battery status, an RF
 * remote value and a flag. The shorter constructor forwards to the full one with
 * RFChartSampleFlag.Enable, so only the full constructor can build a disabled sample, as Blank
 * does. IsEnabled reads the flag. ToString writes every field except the flag into one line of
 * text and hands each statistics set to RFStatisticsToString.
 */
using System.Text;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RF チャートデータの 1 サンプル相当の構造体。
    /// </summary>
    public struct RFChartSample
    {
        /// <summary>
        /// Blank <see cref="RFChartSample"/>。
        /// </summary>
        public static readonly RFChartSample Blank = new RFChartSample(
            InvalidQL,
            RFChartRFStatistics.Blank,
            RFChartRFStatistics.Blank,
            RFChartRFStatistics.Blank,
            RFChartRFStatistics.Blank,
            RFChartRFStatistics.Blank,
            AFLevelConstants.InvalidRawValue,
            InvalidRFRemote,
            InvalidRFRemote,
            RFChartSampleFlag.Disable);

        /// <summary>
        /// Being const, these values are fixed at compile time, so Blank above can use them even
        /// though it is declared first; static readonly fields here would be initialized after
        /// Blank and be read as 0 by it.
        /// </summary>
        private const ushort InvalidQL = 65535;
        /// <summary>
        /// Blank passes this marker for both the battery status and the RF remote arguments,
        /// alongside 65535 for QL and 255 in every statistics value through
        /// RFChartRFStatistics.Blank.
        /// </summary>
        private const byte InvalidRFRemote = 255;

        /// <summary>
        /// <see cref="RFChartSample"/>を初期化する。
        /// </summary>
        /// <param name="ql">QL。</param>
        /// <param name="rfDiversity">RFダイバーシティ。</param>
        /// <param name="rfBranchA">RFブランチA。</param>
        /// <param name="rfBranchB">RFブランチB。</param>
        /// <param name="rfBranchC">RFブランチC。</param>
        /// <param name="rfBranchD">RFブランチD。</param>
        /// <param name="afLevel">AFレベル。</param>
        /// <param name="batteryStatus">電池状態。</param>
        /// <param name="rfRemote">RFリモート。</param>
        public RFChartSample(
            ushort ql,
            RFChartRFStatistics rfDiversity,
            RFChartRFStatistics rfBranchA,
            RFChartRFStatistics rfBranchB,
            RFChartRFStatistics rfBranchC,
            RFChartRFStatistics rfBranchD,
            byte afLevel,
            byte batteryStatus,
            byte rfRemote)
            : this(ql, rfDiversity, rfBranchA, rfBranchB, rfBranchC, rfBranchD, afLevel, batteryStatus, rfRemote, RFChartSampleFlag.Enable)
        {
        }

        /// <summary>
        /// <see cref="RFChartSample"/>を初期化する。
        /// </summary>
        /// <param name="ql">QL。</param>
        /// <param name="rfDiversity">RFダイバーシティ。</param>
        /// <param name="rfBranchA">RFブランチA。</param>
        /// <param name="rfBranchB">RFブランチB。</param>
        /// <param name="rfBranchC">RFブランチC。</param>
        /// <param name="rfBranchD">RFブランチD。</param>
        /// <param name="afLevel">AFレベル。</param>
        /// <param name="batteryStatus">電池状態。</param>
        /// <param name="rfRemote">RFリモート。</param>
        /// <param name="flag">サンプルのフラグ。</param>
        public RFChartSample(
            ushort ql,
            RFChartRFStatistics rfDiversity,
            RFChartRFStatistics rfBranchA,
            RFChartRFStatistics rfBranchB,
            RFChartRFStatistics rfBranchC,
            RFChartRFStatistics rfBranchD,
            byte afLevel,
            byte batteryStatus,
            byte rfRemote,
            RFChartSampleFlag flag)
        {
            // Each argument is stored unchanged with no range check, so marker values such as 255
            // or 65535 pass straight through and mean "invalid" only to code that compares against
            // them.
            QL = ql;
            RFDiversity = rfDiversity;
            RFBranchA = rfBranchA;
            RFBranchB = rfBranchB;
            RFBranchC = rfBranchC;
            RFBranchD = rfBranchD;
            AFLevel = afLevel;
            BatteryStatus = batteryStatus;
            RFRemote = rfRemote;
            Flag = flag;
        }

        /// <summary>
        /// QL。
        /// </summary>
        public ushort QL { get; }

        /// <summary>
        /// RFダイバーシティ。
        /// </summary>
        public RFChartRFStatistics RFDiversity { get; }

        /// <summary>
        /// RFブランチA。
        /// </summary>
        public RFChartRFStatistics RFBranchA { get; }

        /// <summary>
        /// RFブランチB。
        /// </summary>
        public RFChartRFStatistics RFBranchB { get; }

        /// <summary>
        /// RFブランチC。
        /// </summary>
        public RFChartRFStatistics RFBranchC { get; }

        /// <summary>
        /// RFブランチD。
        /// </summary>
        public RFChartRFStatistics RFBranchD { get; }

        /// <summary>
        /// AFレベル。
        /// </summary>
        public byte AFLevel { get; }

        /// <summary>
        /// 電池状態。
        /// </summary>
        public byte BatteryStatus { get; }

        /// <summary>
        /// RFリモート。
        /// </summary>
        public byte RFRemote { get; }

        /// <summary>
        /// サンプルのフラグ。
        /// </summary>
        public RFChartSampleFlag Flag { get; }

        /// <summary>
        /// 有効性。
        /// </summary>
        public bool IsEnabled
        {
            // Any flag other than Disable counts as enabled, so a new flag value would be treated
            // as enabled.
            get { return Flag != RFChartSampleFlag.Disable; }
        }

        /// <summary>
        /// テキストに整形する。
        /// </summary>
        /// <returns>テキスト。</returns>
        public override string ToString()
        {
            // Builds text such as "QL = 12, RFDiversity = (Ave = 40, Max = 50, Min = 30), ...,
            // RFRemote = 255". The flag, and so IsEnabled, does not appear in it, so a disabled
            // sample and an enabled one with equal values print the same.
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("QL = ");
            stringBuilder.Append(QL);
            stringBuilder.Append(", ");
            // Each statistics group is written into the shared builder and wrapped in parentheses
            // here, because the helper adds no brackets of its own.
            stringBuilder.Append("RFDiversity = (");
            RFStatisticsToString(RFDiversity, stringBuilder);
            stringBuilder.Append(')');
            stringBuilder.Append(", ");
            stringBuilder.Append("RFBranchA = (");
            RFStatisticsToString(RFBranchA, stringBuilder);
            stringBuilder.Append(')');
            stringBuilder.Append(", ");
            stringBuilder.Append("RFBranchB = (");
            RFStatisticsToString(RFBranchB, stringBuilder);
            stringBuilder.Append(')');
            stringBuilder.Append(", ");
            stringBuilder.Append("RFBranchC = (");
            RFStatisticsToString(RFBranchC, stringBuilder);
            stringBuilder.Append(')');
            stringBuilder.Append(", ");
            stringBuilder.Append("RFBranchD = (");
            RFStatisticsToString(RFBranchD, stringBuilder);
            stringBuilder.Append(')');
            stringBuilder.Append(", ");
            stringBuilder.Append("AFLevel = ");
            stringBuilder.Append(AFLevel);
            stringBuilder.Append(", ");
            stringBuilder.Append("BatteryStatus = ");
            stringBuilder.Append(BatteryStatus);
            stringBuilder.Append(", ");
            // RFRemote comes last with no trailing separator, so the text ends on its number.
            stringBuilder.Append("RFRemote = ");
            stringBuilder.Append(RFRemote);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends "Ave = a, Max = b, Min = c" straight into the caller's builder instead of
        /// returning a string, so all five groups share one buffer. Bytes are written as decimal
        /// numbers, for example 255 for an invalid value.
        /// </summary>
        private static void RFStatisticsToString(RFChartRFStatistics value, StringBuilder stringBuilder)
        {
            stringBuilder.Append("Ave = ");
            stringBuilder.Append(value.Average);
            stringBuilder.Append(", ");
            stringBuilder.Append("Max = ");
            stringBuilder.Append(value.Max);
            stringBuilder.Append(", ");
            stringBuilder.Append("Min = ");
            stringBuilder.Append(value.Min);
        }
    }
}
