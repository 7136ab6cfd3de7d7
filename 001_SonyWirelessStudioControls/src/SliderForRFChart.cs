/*
 * A Slider whose drag tooltip shows a chart time scale instead of the raw value. After each base
 * drag handler writes the numeric value into the tooltip, FormatAutoToolTipContent replaces it
 * with a "per division" label. The tooltip is reached through the base class's private field,
 * looked up by reflection.
 */
namespace Sony.WirelessStudio.Controls
{
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Reflection;

    public class SliderForRFChart : Slider
    {
        private ToolTip _autoToolTip;
        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // The base call runs first because it writes the current value into the tooltip, and
            // this class then overwrites that text.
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
            // The match is on the exact text. Values 1 to 10 map to labels, and any other text,
            // such as "5.0" with decimal places, is left as is.
            switch ((string)AutoToolTip.Content) 
            {
                case "1":
                    AutoToolTip.Content = "1hour / div";
                    break;
                case "2":
                    AutoToolTip.Content = "20min / div";
                    break;
                case "3":
                    AutoToolTip.Content = "10min / div";
                    break;
                case "4":
                    AutoToolTip.Content = "5min / div";
                    break;
                case "5":
                    // Example: a thumb at 5 shows "1min / div" instead of "5".
                    AutoToolTip.Content = "1min / div";
                    break;
                case "6":
                    AutoToolTip.Content = "20sec / div";
                    break;
                case "7":
                    AutoToolTip.Content = "10sec / div";
                    break;
                case "8":
                    AutoToolTip.Content = "5sec / div";
                    break;
                case "9":
                    AutoToolTip.Content = "2sec / div";
                    break;
                case "10":
                    AutoToolTip.Content = "1sec / div";
                    break;
            }
        }

        private ToolTip AutoToolTip
        {
            get
            {
                // The field is looked up once and cached. A null result is looked up again on the
                // next access.
                if (_autoToolTip == null) 
                {
                    // from reflector for Slider
                    FieldInfo toolTipFieldInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
                    // `as` gives null when the field does not hold a ToolTip.
                    _autoToolTip = toolTipFieldInfo.GetValue(this) as ToolTip;
                }
                return _autoToolTip;
            }
        }
    }
}
