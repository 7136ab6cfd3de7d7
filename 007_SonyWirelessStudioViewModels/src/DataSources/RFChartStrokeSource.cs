/*
 * Holds the points of one plotted polyline in an observable collection that the plot source
 * appends to, so bound views see each added point. The interface exposes the same collection as a
 * plain sequence of points, and Cleanup has nothing to release.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RFChartStrokeSource : IRFChartStrokeDataContext, ICleanup
    {
        #region Construction/destruction

        internal RFChartStrokeSource()
        {
            this.Points = new ObservableCollection<Point>();
        }

        #endregion

        #region Internal implementation

        public ObservableCollection<Point> Points { get; }

        #endregion

        #region ICleanup implementation

        public void Cleanup()
        {
        }

        #endregion

        #region IRFChartStrokeDataContext members

        IEnumerable<Point> IRFChartStrokeDataContext.Points
        {
            get { return this.Points; }
        }

        #endregion
    }
}
