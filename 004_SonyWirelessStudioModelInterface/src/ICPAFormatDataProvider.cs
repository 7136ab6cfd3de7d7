using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAテーブル情報提供のためのインターフェース
    /// </summary>
    public interface ICPAFormatDataProvider
    {
        /// <summary>
        /// 初期化を行う。
        /// </summary>
        void Initialize();

        /// <summary>
        /// バンドコードの情報を取得する。
        /// </summary>
        /// <param name="bandCode">[In]バンドコード</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsByBandCode(byte bandCode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// 指定した SimukeCode の情報を取得する。
        /// </summary>
        /// <param name="simukeCode">SimukeCode</param>
        /// <param name="cpaFormatItems">[Out]CPAフォーマットデータリスト</param>
        void GetCPAFormatItemsBySimukeCode(byte simukeCode, out List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// CPAフォーマットデータを取得する。
        /// </summary>
        /// <param name="bandCode">バンドコード</param>
        /// <param name="match">条件</param>
        /// <returns>CPAフォーマットデータ</returns>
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
        IEnumerable<ICPAFormatItem> GetCPAFormatItems(byte bandCode, byte simukeCode, byte cpaGpIndex, int chIndex, byte gpIndex);

        /// <summary>
        /// 指定した周波数の情報を取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="frequency">周波数</param>
        /// <returns>CPAフォーマットデータリスト</returns>
        IEnumerable<ICPAFormatItem> GetCPAFormatItemsByFrequency(byte bandCode, float frequency);
    }
}
