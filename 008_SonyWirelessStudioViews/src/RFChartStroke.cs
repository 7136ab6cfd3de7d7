/*
 * Draws a chart trace: points are bucketed by rounded X into 4096 columns of a
 * DrawingPointSetCreator, grouped into runs by End, then drawn as line segments with one frozen
 * pen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// RFChartStroke.
    /// </summary>
    internal static class RFChartStroke
    {
        internal static void Draw(DrawingContext drawingContext, IRFChartStrokeDataContext dataContext, double thickness, Brush brush)
        {
            IList<Point> points = dataContext.Points as IList<Point>;
            if (points == null)
            {
                return;
            }

            int len;
            len = points.Count;
            if (len < 2)
            {
                return;
            }

            // X values round to the nearest column, so with 4096 columns a point at X 4095.6
            // rounds to 4096 and Add rejects it.
            DrawingPointSetCreator drawingPointSetCreator = new DrawingPointSetCreator(4096);

            drawingPointSetCreator.Begin();

            int cntNopoints = 0;
            for (int i = 0; i < len; i++)
            {
                // Points with negative Y are not added, so their columns stay empty and End leaves
                // them out of any run.
                if (points[i].Y >= 0.0f)
                {
                    drawingPointSetCreator.Add(points[i].X, points[i].Y);
                }
                else
                {
                    cntNopoints++;
                }
            }

            drawingPointSetCreator.End();

            Pen pen = new Pen(brush, thickness);
            pen.Freeze();

            drawingPointSetCreator.Draw(drawingContext, pen);
        }
    }
}
