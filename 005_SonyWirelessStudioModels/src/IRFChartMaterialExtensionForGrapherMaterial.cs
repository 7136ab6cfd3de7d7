/*
 * Identifies a chart material by receiver channel: the material is cast to RFChartGrapherMaterial,
 * and its ReceiverChannel is compared with the given channel using ==.
 */
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using IRFChartMaterial = Sony.WirelessStudio.ModelInterfaces.IRFChartMaterial;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// グラフャーの材料の拡張機能
    /// </summary>
    static class IRFChartMaterialExtensionForGrapherMaterial
    {
        /// <summary>
        /// 受信機とチャンネルを基にマテリアルをIdentifyする
        /// </summary>
        public static bool IsFor(this IRFChartMaterial @this, IReceiverChannel receiverChannel)
        {
            return (@this as RFChartGrapherMaterial).ReceiverChannel == receiverChannel;
        }
    }
}
