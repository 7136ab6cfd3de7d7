/*
 * Name source for a portable base unit: the unit's PBName property is passed to DeviceNameSource,
 * which does the reading, writing and refreshing.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// ポーダブルベース名称のデータソース
    /// </summary>
    public class PBNameSource : DeviceNameSource
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="pbUnit"></param>
        public PBNameSource(IPortableBaseUnit pbUnit)
            : base(pbUnit.GetProperty(PBPropertyIDs.PBName) as IDeviceNameProperty)
        {
        }

        /// <summary>
        /// 名称post時リトライ用
        /// </summary>
        public PBNameSource()
        {
            // Leaves the base class without a property.
            ;
        }

    }
}
