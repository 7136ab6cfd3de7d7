using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPA用チャンネルプラン情報の提供インターフェースを提供する。
    /// </summary>
    public interface ICPAChannelPlanDataProvider
    {
        /// <summary>
        /// 指定したバンドコードの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsByBandCode(byte bandCode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// 指定したバンドコードの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <param name="planMode">[In]プラン情報モード</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsByBandCode(byte bandCode, CPAChannelPlanMode planMode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// 指定した SimukeCode の情報を取得する。
        /// </summary>
        /// <param name="simukeCode">[In]SimukeCode</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsBySimukeCode(byte simukeCode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// 指定した SimukeCode の情報を取得する。
        /// </summary>
        /// <param name="simukeCode">[In]SimukeCode</param>
        /// <param name="planMode">[In]プラン情報モード</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsBySimukeCode(byte simukeCode, CPAChannelPlanMode planMode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// バンドコードの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <returns>CPAフォーマットデータリスト</returns>
        IEnumerable<ICPAFormatItem> GetCPAFormatItems(byte bandCode);

        /// <summary>
        /// バンドコードの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <param name="match">[In]条件</param>
        /// <returns>CPAフォーマットデータリスト</returns>
        IEnumerable<ICPAFormatItem> GetCPAFormatItems(byte bandCode, System.Predicate<ICPAFormatItem> match);

        /// <summary>
        /// CPAフォーマットデータの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <param name="simukeCode">[In]SimukeCode</param>
        /// <param name="cpaGpIndex">[In]CPAグループIndex</param>
        /// <param name="chIndex">[In]チャンネルIndex</param>
        /// <param name="gpIndex">[In]グループIndex</param>
        /// <returns>CPAフォーマットデータ</returns>
        ICPAFormatItem GetCPAFormatItem(byte bandCode, byte simukeCode, byte cpaGpIndex, int chIndex, byte gpIndex);

        /// <summary>
        /// 指定した周波数の情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]Band Code</param>
        /// <param name="frequency">[IN]周波数</param>
        /// <returns>CPAフォーマットデータ</returns>
        ICPAFormatItem GetCPAFormatItemByFrequency(byte bandCode, float frequency);
    }
}
