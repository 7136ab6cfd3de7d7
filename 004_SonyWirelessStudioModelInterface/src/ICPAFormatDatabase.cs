using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAの情報に対するクエリ処理を行うインターフェース
    /// </summary>
    public interface ICPAFormatDatabase
    {
        /// <summary>
        /// 指定したバンドコードの情報を取得する
        /// </summary>
        /// <param name="location">[In]場所</param>
        /// <param name="bandCode">[In]BandCode</param>
        /// <returns>CPAフォーマットデータ</returns>
        IEnumerable<ICPAFormatItem> LookupByBandCode(Location location, byte bandCode);

        /// <summary>
        /// 指定した SimukeCode の情報を取得する。
        /// </summary>
        /// <param name="location">[In]場所</param>
        /// <param name="simukeCode">SimukeCode</param>
        /// <returns>CPAフォーマットデータ</returns>
        IEnumerable<ICPAFormatItem> LookupBySimukeCode(Location location, byte simukeCode);
    }
}
