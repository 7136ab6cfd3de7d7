using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Creates a point list to be passed to DrawingContext.
    /// </summary>
    public class DrawingPointSetCreator
    {
        /// <summary>
        /// Lowest and highest column that received a point; -1 means none yet.
        /// </summary>
        int _X0;
        int _X1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPointSetCreator" /> that has a specified capacity.
        /// </summary>
        /// <param name="horizontalLength">The number of X-axis points.</param>
        public DrawingPointSetCreator(int horizontalLength)
        {
            _X0 = -1;
            _X1 = -1;
            PointSets = new List<PointSet>(horizontalLength);
            DrawingPointSets = new List<DrawingPointSet>();
        }

        /// <summary>
        /// Starts creation of a series of points.
        /// </summary>
        public void Begin()
        {
            // The list is sized from its capacity because Clear keeps the capacity; this fills one
            // empty PointSet per column so Add can index by column.
            int length = PointSets.Capacity;
            PointSets.Clear();

            for (int i = 0; i < length; i++)
            {
                PointSets.Add(new PointSet());
            }

            DrawingPointSets.Clear();
        }

        /// <summary>
        /// Ends the creation of a series of points.
        /// </summary>
        public void End()
        {
            // With no points added the range stays -1..-1, so it becomes 0..-1 and the loop runs
            // zero times.
            if (_X0 < 0)
            {
                _X0 = 0;
            }

            if (_X1 >= PointSets.Count)
            {
                _X1 = PointSets.Count - 1;
            }

            DrawingPointSet drawingPointSet = null;

            // Columns holding a single Y are gathered into one run drawn as a polyline; a column
            // holding a Y range closes any open run and becomes its own two-point vertical
            // segment.
            for (int x = _X0; x <= _X1; x++)
            {
                if (!PointSets[x].IsEmpty())
                {
                    int y0 = PointSets[x].FromY;
                    int y1 = PointSets[x].ToY;

                    // Y1 Not set?
                    if (-1 == y1)
                    {
                        if (drawingPointSet == null)
                        {
                            drawingPointSet = new DrawingPointSet(false);
                        }

                        drawingPointSet.Add(x, y0);
                        continue;
                    }

                    if (drawingPointSet != null)
                    {
                        // Ensure that there is more than one.
                        if (drawingPointSet.Points.Count == 1)
                        {
                            drawingPointSet.VLine = true;
                        }

                        DrawingPointSets.Add(drawingPointSet);
                        drawingPointSet = null;
                    }

                    // Create a new one at the same time as the submission.
                    if (drawingPointSet == null)
                    {
                        drawingPointSet = new DrawingPointSet(true);
                    }

                    drawingPointSet.Add(x, y0);
                    drawingPointSet.Add(x, y1);

                    DrawingPointSets.Add(drawingPointSet);
                    drawingPointSet = null;
                }
            }

            // Submit the last saved one.
            if (drawingPointSet != null)
            {
                // Ensure that there is more than one.
                if (drawingPointSet.Points.Count == 1)
                {
                    drawingPointSet.VLine = true;
                }

                DrawingPointSets.Add(drawingPointSet);
            }
        }

        /// <summary>
        /// Adds the coordinates.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <returns>True if successful.</returns>
        public bool Add(double x, double y)
        {
            // Rounds to the nearest pixel column, e.g. 3.5 becomes 4 and 3.4 becomes 3; columns
            // past the end are rejected, but negative X is clamped to column 0 instead.
            int work_x0 = (int)(x + 0.5);
            if (work_x0 >= PointSets.Count)
            {
                return false;
            }

            if (work_x0 < 0)
            {
                work_x0 = 0;
            }

            PointSets[work_x0].Set(y);

            if (-1 == _X0)
            {
                _X0 = work_x0;
                _X1 = work_x0;
            }
            else
            {
                if (work_x0 < _X0)
                {
                    _X0 = work_x0;
                }

                if (work_x0 > _X1)
                {
                    _X1 = work_x0;
                }
            }

            return true;
        }

        /// <summary>
        /// Draws a point list based on the creation of a series of points.
        /// </summary>
        /// <param name="drawingContext">The target.</param>
        /// <param name="pen">Drawing definition information.</param>
        public void Draw(DrawingContext drawingContext, Pen pen)
        {
            int count = 0;

            for (int index = 0; index < DrawingPointSets.Count; index++)
            {
                if (index > 0)
                {
                    count += DrawConnectingLine(drawingContext, pen, DrawingPointSets[index - 1], DrawingPointSets[index]);
                }

                // A run's own segments are drawn after the line joining it to the previous run.
                int cntP = DrawingPointSets[index].Points.Count;
                if (cntP >= 2)
                {
                    for (int index2 = 0; index2 < cntP - 1; index2++)
                    {
                        drawingContext.DrawLine(pen, DrawingPointSets[index].Points[index2], DrawingPointSets[index].Points[index2 + 1]);
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of lines drawn, 0 or 1.
        /// </summary>
        internal int DrawConnectingLine(DrawingContext drawingContext, Pen pen, DrawingPointSet l0, DrawingPointSet l1)
        {
            // Do not draw when there is no point in TerminalPoint or InitialPoint.
            if (l0.Points.Count < 1 || l1.Points.Count < 1)
            {
                return 0;
            }

            int count = 0;

            // The gap is taken in whole pixel columns; neighbours two columns apart are always
            // joined, one column apart only when their vertical spans do not already touch, and
            // touching or overlapping runs (zero or negative gap) are never joined.
            int spaceX = (int)(l1.Head.X - l0.Tail.X);

            // If there is no space inside and outside PointSet, draw a line to connect.
            if (spaceX > 1 && spaceX < 3)
            {
                drawingContext.DrawLine(pen, l0.Tail, l1.Head);
                count++;
            }
            else if (1 == spaceX)
            {
                if (!IsOverlapVDir(l0, l1))
                {
                    drawingContext.DrawLine(pen, l0.Tail, l1.Head);
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns true when the two runs already meet vertically, so no connecting line is needed;
        /// when neither is a one-point vertical run it always returns true.
        /// </summary>
        internal bool IsOverlapVDir(DrawingPointSet l0, DrawingPointSet l1)
        {
            bool result = false;

            // L0 or L1 PointSet Check for vertical drawing of 1px.
            if (l0.VLine || l1.VLine)
            {
                int top0 = (int)l0.Head.Y;
                int bottom0 = (int)l0.Tail.Y;
                if (top0 > bottom0)
                {
                    int temp = top0;

                    top0 = bottom0;
                    bottom0 = temp;
                }

                int top1 = (int)l1.Head.Y;
                int bottom1 = (int)l1.Tail.Y;
                if (top1 > bottom1)
                {
                    int temp = top1;

                    top1 = bottom1;
                    bottom1 = temp;
                }

                // Spans are compared in both directions so that one span lying wholly inside the
                // other also counts as overlap, e.g. 2..9 against 4..5.
                if (top0 >= top1 && top0 <= bottom1
                    || bottom0 >= top1 && bottom0 <= bottom1)
                {
                    result = true;
                }
                else if (top1 >= top0 && top1 <= bottom0
                    || bottom1 >= top0 && bottom1 <= bottom0)
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        List<PointSet> PointSets
        {
            get;
        }

        List<DrawingPointSet> DrawingPointSets
        {
            get;
        }
    }
}
