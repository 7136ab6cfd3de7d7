/*
 * Shows a string in a TextBlock named "textIndependentContent" inside the ComboBox template,
 * separate from the selected item. When IndependentContent changes, the callback writes into that
 * TextBlock if the template is built. Otherwise it keeps the value in ContentToSetAfterAvailable,
 * and OnApplyTemplate copies it in once the template exists.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    ///     ParticularComboBox
    /// </summary>
    public class ParticularComboBox : ComboBox
    {
        /// <summary>
        ///     Backup當後續找到
        /// </summary>
        private string? ContentToSetAfterAvailable { get; set; }

        /// <summary>
        ///     Independent Content Changed
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnIndependentContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback receives any DependencyObject, so it checks the type before
            // touching instance members.
            if (d is not ParticularComboBox control)
            {
                return;
            }

            // A null or empty value returns early, so the TextBlock keeps whatever text it showed
            // before.
            if (string.IsNullOrEmpty(control.IndependentContent))
            {
                return;
            }

            // 取得 Template 中的 TextBlock
            if (control.Template.FindName("textIndependentContent", control) is TextBlock independentContentTextBlock)
            {
                independentContentTextBlock.Text = control.IndependentContent;
            }
            else
            {
                // 通常不會走到這個路徑, 除非IndependentContent plpoerty 先指派了，
                // 但此時ComboBox的Tempdplete沒有馬上生成好, 會找不到全體的textbox,所以先存在textblock裡面
                control.ContentToSetAfterAvailable = control.IndependentContent;
            }
        }

        /// <summary>
        ///     IndependentContent
        /// </summary>
        public static readonly DependencyProperty IndependentContentProperty = DependencyProperty.Register(
            "IndependentContent", typeof(string), typeof(ParticularComboBox),
            new FrameworkPropertyMetadata(string.Empty, OnIndependentContentChanged));
        /// <summary>
        ///     IndependentContent
        /// </summary>
        public string? IndependentContent
        {
            get
            {
                return (string?)GetValue(IndependentContentProperty);
            }

            set
            {
                SetValue(IndependentContentProperty, value);
            }
        }

        /// <summary>
        ///     在加入新的Template的時候,確保我們要更新的textbox是正確的認到
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call comes first so the new template is in place before FindName searches
            // it.
            base.OnApplyTemplate();

            // 取得 Template 中的 TextBlock
            if (this.Template.FindName("textIndependentContent", this) is TextBlock independentContentTextBlock)
            {
                // Only a non-empty stored value that differs from the current text is written;
                // with nothing stored, the template's own text stays.
                if (string.IsNullOrEmpty(ContentToSetAfterAvailable) == false && independentContentTextBlock.Text != ContentToSetAfterAvailable)
                {
                    independentContentTextBlock.Text = ContentToSetAfterAvailable;
                }
            }
        }
    }
}
