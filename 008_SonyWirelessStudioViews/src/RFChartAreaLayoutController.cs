/*
 * Keeps the left and right column widths of several grids in step by holding one shared layout for
 * all registered targets. The first target added seeds that layout from its own columns, and later
 * targets get the current layout when they are added. A drag reported through ChangeAreaLength, or
 * a container resize through ChangeLayout, is clamped by CreateAdjustedAreaInfos, stored, and then
 * written to every target's columns. Each area keeps a preferred length apart from its actual one,
 * so an area squeezed by its neighbour can grow back once space returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    internal class RFChartAreaLayoutController
    {
        /// <summary>
        /// Shared layout: index 0 is the left area and index 1 the right. Until a first target
        /// arrives, both entries are all-zero structs.
        /// </summary>
        private AreaInfo[] _areaInfo = new AreaInfo[2];
        private List<AreaLayoutTarget> _targets = new List<AreaLayoutTarget>();
        private bool _rightAreaVisible = true;

        public double SplitterWidth { get; set; }

        public bool RightAreaVisible
        {
            get { return _rightAreaVisible; }
            // This only toggles splitter widths on every target and does not recompute the
            // columns, so ChangeLayout must follow to give the right area its space or take it
            // away.
            set
            {
                if (_rightAreaVisible != value)
                {
                    _rightAreaVisible = value;
                    foreach (var item in _targets)
                    {
                        item.RightSideSplitter.Width = value ? SplitterWidth : 0;
                    }
                }
            }
        }

        internal void AddTarget(AreaLayoutTarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            bool first = _targets.Count == 0;
            _targets.Add(target);
            // The first target's columns define the layout as they stand and are not rewritten;
            // later targets adopt the shared layout instead. Once every target has been removed,
            // the next one added seeds the layout again.
            if (first)
            {
                _areaInfo[0] = CreateAreaInfo(target.LeftSideColumn);
                _areaInfo[1] = CreateAreaInfo(target.RightSideColumn);
                return;
            }
            UpdateColumn(target, _areaInfo[0], _areaInfo[1]);
            target.RightSideSplitter.Width = _rightAreaVisible ? SplitterWidth : 0;
        }

        internal void RemoveTarget(AreaLayoutTarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (_targets != null)
            {
                // The shared layout is kept after removal, so the remaining targets are left as
                // they are.
                _targets.Remove(target);
            }
        }

        internal void ChangeAreaLength(AreaType area, double length, double containerLength)
        {
            // The dragged length becomes that area's preference, while the other side passes its
            // current actual length, not its preference.
            _areaInfo[(int)area].PreferredLength = length;
            double leftSideLength = area == AreaType.Left ? length : _areaInfo[0].Length;
            double rightSideLength = area == AreaType.Right ? length : _areaInfo[1].Length;
            ChangeLayout(leftSideLength, rightSideLength, containerLength);
        }

        internal void ChangeLayout(double leftSideLength, double rightSideLength, double containerLength)
        {
            var (left, right) = CreateAdjustedAreaInfos(containerLength, SplitterWidth,
                leftSideLength, _areaInfo[0].PreferredLength, rightSideLength, _areaInfo[1].PreferredLength, RightAreaVisible);
            _areaInfo[0] = left;
            _areaInfo[1] = right;
            UpdateAllTargetColumns(left, right);
        }

        private static (AreaInfo left, AreaInfo right) CreateAdjustedAreaInfos(double containerLength, double splitterWidth,
            double leftSideLength, double leftSidePreferredLength, double rightSideLength, double rightSidePreferredLength, bool rightAreaVisible)
        {
            double allSplitterWidth = splitterWidth;
            double splitterWidth2 = splitterWidth / 2;
            // Each area must leave room for one splitter plus half a splitter, and half a splitter
            // is the smallest width an area gets. For example, a container of 1000 and a splitter
            // of 10 give a ceiling of 985 and a floor of 5.
            double rawMaxAreaWidth = containerLength - allSplitterWidth - splitterWidth2;
            leftSidePreferredLength = Math.Max(leftSidePreferredLength, splitterWidth2);
            rightSidePreferredLength = Math.Max(rightSidePreferredLength, splitterWidth2);
            double resL = Math.Max(Math.Min(leftSideLength, rawMaxAreaWidth), splitterWidth2);
            if (rightAreaVisible)
            {
                double resR = Math.Max(Math.Min(rightSideLength, rawMaxAreaWidth), splitterWidth2);
                double maxRightW = containerLength - resL - allSplitterWidth;
                if (resR > maxRightW)
                {
                    resR = maxRightW;
                }
                double maxLeftW = containerLength - resR - allSplitterWidth;
                // The final widths come from the preferred lengths, not the dragged ones; the
                // dragged right length bounds the left maximum, and the final left width bounds
                // the right maximum.
                resL = Math.Min(leftSidePreferredLength, maxLeftW);
                // For example, with a container of 1000 and a splitter of 10, dragging the left to
                // 700 while the right is at 400 caps the right at 290. The left maximum then
                // becomes 700, so the left stays at 700 and the right ends at 290, keeping its
                // preference of 400 to regain width when the left shrinks.
                maxRightW = containerLength - resL - allSplitterWidth;
                resR = Math.Min(rightSidePreferredLength, maxRightW);
                var leftArea = new AreaInfo
                {
                    Length = resL,
                    MaxLength = maxLeftW,
                    PreferredLength = leftSidePreferredLength,
                };
                var rightArea = new AreaInfo
                {
                    Length = resR,
                    MaxLength = maxRightW,
                    PreferredLength = rightSidePreferredLength,
                };
                return (leftArea, rightArea);
            }
            else
            {
                // With the right area hidden, the left may take everything but one splitter width.
                // The right collapses to zero length and zero maximum but keeps its preference, so
                // showing it again can restore its width.
                double rawMaxW = containerLength - allSplitterWidth;
                resL = Math.Min(leftSidePreferredLength, rawMaxW);
                var leftArea = new AreaInfo
                {
                    Length = resL,
                    MaxLength = rawMaxW,
                    PreferredLength = leftSidePreferredLength,
                };
                var rightArea = new AreaInfo
                {
                    Length = 0,
                    MaxLength = 0,
                    PreferredLength = rightSidePreferredLength,
                };
                return (leftArea, rightArea);
            }
        }

        private void UpdateAllTargetColumns(AreaInfo left, AreaInfo right)
        {
            // Targets with a higher UpdateWeight get their columns first; equal weights keep the
            // order they were added in, since OrderByDescending is stable.
            foreach (var item in _targets.OrderByDescending(x => x.UpdateWeight))
            {
                UpdateColumn(item, left, right);
            }
        }

        private void UpdateColumn(AreaLayoutTarget target, AreaInfo left, AreaInfo right)
        {
            UpdateColumn(target.LeftSideColumn, left);
            UpdateColumn(target.RightSideColumn, right);
        }

        private static void UpdateColumn(ColumnDefinition col, AreaInfo areaInfo)
        {
            // The width is always set in pixels, which replaces any star or auto sizing the column
            // had.
            col.Width = new GridLength(areaInfo.Length);
            col.MaxWidth = areaInfo.MaxLength;
        }

        private static AreaInfo CreateAreaInfo(ColumnDefinition col)
        {
            // Only the numeric part of the width is read, so a star width yields its factor rather
            // than pixels.
            double value = col.Width.Value;
            return new AreaInfo
            {
                Length = value,
                MaxLength = col.MaxWidth,
                PreferredLength = value,
            };
        }

        private struct AreaInfo
        {
            public double Length { get; set; }
            public double MaxLength { get; set; }
            public double PreferredLength { get; set; }

            public static bool operator ==(AreaInfo l, AreaInfo r)
            {
                return l.Equals(r);
            }
            public static bool operator !=(AreaInfo l, AreaInfo r)
            {
                return !l.Equals(r);
            }
            /// <summary>
            /// PreferredLength is left out, so two infos that differ only in preference compare
            /// equal.
            /// </summary>
            public bool Equals(AreaInfo item)
            {
                return Length == item.Length && MaxLength == item.MaxLength;
            }

            public override bool Equals(object obj)
            {
                if (obj is AreaInfo)
                {
                    var target = (AreaInfo)obj;
                    return Equals(target);
                }
                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
    }
}
