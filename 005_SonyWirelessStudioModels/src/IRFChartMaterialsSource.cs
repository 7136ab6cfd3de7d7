/*
 * Publishes a read-only list of chart materials with its count and raises collection-changed
 * notifications.
 */
namespace Sony.WirelessStudio.Models
{
    using System.Collections.Generic;
    using System.Collections.Specialized;

    internal interface IRFChartMaterialsSource : INotifyCollectionChanged
    {
        int NumberOfMaterials { get; }
        IReadOnlyList<ModelInterfaces.IRFChartMaterial> Materials { get; }
    }
}
