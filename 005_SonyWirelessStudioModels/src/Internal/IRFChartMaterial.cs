/*
 * Internal chart material with a displayable flag, a marker chosen by mark type and a way to clear
 * its content.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;
    using ModelInterfaces;

    /// <summary>
    /// RFChart用のデータです。
    /// </summary>
    internal interface IRFChartMaterial : ModelInterfaces.IRFChartMaterial
    {
         Boolean IsDisplayable { get; }

        IRFChartMarker GetMarker(RFChartMarkType markType);

        void ClearContent();
    }
}
