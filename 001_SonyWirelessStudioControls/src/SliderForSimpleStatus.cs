/*
 * A Slider whose drag tooltip shows a size name instead of the raw value. After each base drag
 * handler writes the number into the tooltip, FormatAutoToolTipContent maps 0 to 3 to Tiny, Small,
 * Medium and Large. The tooltip is read from the base class's private field by reflection and
 * cached.
 */
namespace Sony.WirelessStudio.Controls
{
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Reflection;

    public class SliderForSimpleStatus : Slider
    {
        private ToolTip _autoToolTip;
        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // The base call comes first so that its numeric text exists before it is replaced.
            base.OnThumbDragStarted(e);
            this.FormatAutoToolTipContent();
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            this.FormatAutoToolTipContent();
        }

        private void FormatAutoToolTipContent()
        {
            // Only the exact texts "0" to "3" are replaced. For example, 2 shows "Medium", and
            // other text is left unchanged.
            switch ((string)AutoToolTip.Content)
            {
                case "0":
                    AutoToolTip.Content = "Tiny";
                    break;
                case "1":
                    AutoToolTip.Content = "Small";
                    break;
                case "2":
                    AutoToolTip.Content = "Medium";
                    break;
                case "3":
                    AutoToolTip.Content = "Large";
                    break;
            }
        }

        private ToolTip AutoToolTip
        {
            get
            {
                // A null result is not cached, so the lookup runs again on the next access.
                if (_autoToolTip == null)
                {
                    // from reflector for Slider
                    FieldInfo toolTipFieldInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
                    _autoToolTip = toolTipFieldInfo.GetValue(this) as ToolTip;
                }
                return _autoToolTip;
            }
        }
    }
}
