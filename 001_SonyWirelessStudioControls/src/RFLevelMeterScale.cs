/*
 * Declares three scale choices whose implicit integer values follow declaration order.
 */
namespace Sony.WirelessStudio.Controls
{
    public enum RFLevelMeterScale
    {
        /// <summary>
        /// Small is 0, Medium 1, Large 2.
        /// </summary>
        Small,
        Medium,
        Large
    }
}
