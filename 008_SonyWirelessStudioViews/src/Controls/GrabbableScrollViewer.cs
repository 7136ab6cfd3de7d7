/*
 * A ScrollViewer that lets the user drag its content horizontally with the left mouse button,
 * showing hand cursors for hover and grab. Pressing records the start point and horizontal offset
 * and captures the mouse; each move scrolls to the start offset plus the distance the pointer has
 * moved left; release clears that state and releases capture. Cursors are set through the mouse
 * device's OverrideCursor, which applies application-wide, so they are cleared when the pointer
 * leaves uncaptured or grabbing is not allowed. An optional ExternalCanGrab delegate can veto
 * grabbing.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Sony.WirelessStudio.Views.Controls
{
    internal class GrabbableScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Shared by all instances and created lazily on first use; Item1 is the free hand, Item2
        /// the grab hand.
        /// </summary>
        private static Tuple<Cursor, Cursor> _mouseCursors;

        /// <summary>
        /// Set together on press and cleared on release, so both are non-null only during a drag.
        /// </summary>
        private Nullable<Point> _captureStartPoint;
        private Nullable<double> _captureStartHOffset;

        /// <summary>
        /// Optional veto consulted by CanGrab after the scroll-bar check; when null, grabbing is
        /// allowed.
        /// </summary>
        public Func<MouseEventArgs, bool> ExternalCanGrab;

        public bool IsGrabbing
        {
            get { return IsMouseCaptured && _captureStartPoint != null && _captureStartHOffset != null; }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            e.MouseDevice.OverrideCursor = CanGrab(e) ? (IsMouseCaptured ? GetGrabCursor() : GetFreeCursor()) : null;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // While captured the drag continues outside the control, so the grab cursor is kept
            // until release.
            if (!IsMouseCaptured)
            {
                e.MouseDevice.OverrideCursor = null;
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Later handling has higher priority, but if the event is handled previously by descendant's processing, the priority is higher.
            if (!e.Handled && CanGrab(e))
            {
                e.MouseDevice.OverrideCursor = GetGrabCursor();
                // Measured relative to this control, so later moves compare in the same
                // coordinates.
                _captureStartPoint = e.GetPosition(this);
                _captureStartHOffset = this.HorizontalOffset;
                CaptureMouse();
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.MouseDevice.OverrideCursor = CanGrab(e) ? (IsMouseCaptured ? GetGrabCursor() : GetFreeCursor()) : null;
            if (IsMouseCaptured)
            {
                if (_captureStartPoint != null && _captureStartHOffset != null)
                {
                    Point startPoint = _captureStartPoint.Value;
                    Point currentPoint = e.GetPosition(this);
                    // Moving the pointer left scrolls right: starting at offset 100 with X=300,
                    // moving to X=250 gives 100 + 50 = 150.
                    double moveX = startPoint.X - currentPoint.X;
                    this.ScrollToHorizontalOffset(_captureStartHOffset.Value + moveX);
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.MouseDevice.OverrideCursor = CanGrab(e) ? GetFreeCursor() : null;
            _captureStartPoint = null;
            _captureStartHOffset = null;
            this.ReleaseMouseCapture();

            base.OnMouseLeftButtonUp(e);
        }

        private bool CanGrab(MouseEventArgs e)
        {
            var point = e.GetPosition(this);
            if (point.X > ActualWidth || point.Y > ActualHeight)
            {
                // Processing for mouse-cursor in scroll-bar
                return false;
            }
            return ExternalCanGrab?.Invoke(e) ?? true;
        }

        private static Tuple<Cursor, Cursor> CreateMouseCursors()
        {
            Cursor freeCursor = CreateResourceCursor(MakeResourceUriString(@"Images/HandFree.cur"));
            Cursor grabCursor = CreateResourceCursor(MakeResourceUriString(@"Images/HandGrab.cur"));
            return new Tuple<Cursor, Cursor>(freeCursor, grabCursor);
        }

        private static Cursor CreateResourceCursor(string resourceUriString)
        {
            return new Cursor(Application.GetResourceStream(new Uri(resourceUriString)).Stream, true);
        }

        private static string MakeResourceUriString(string relativeResourcePath)
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            return @"pack://application:,,,/" + assemblyName + @";component/" + relativeResourcePath;
        }

        private static Cursor GetFreeCursor()
        {
            if (_mouseCursors == null)
            {
                _mouseCursors = CreateMouseCursors();
            }

            return _mouseCursors.Item1;
        }

        private static Cursor GetGrabCursor()
        {
            if (_mouseCursors == null)
            {
                _mouseCursors = CreateMouseCursors();
            }

            return _mouseCursors.Item2;
        }
    }
}
