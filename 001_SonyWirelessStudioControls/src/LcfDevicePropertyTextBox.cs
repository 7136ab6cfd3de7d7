/*
 * Text box that keeps the text present at focus and selects all of it. It commits to the binding
 * source on Enter without any character check. When focus leaves while the box is enabled, it
 * restores the kept text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// LCFデバイスプロパティ用のテキストボックス
    /// 初回GotFocus時に、文字列全選択状態にして表示。
    /// </summary>
    public class LcfDevicePropertyTextBox : TextBox
    {
        /// <summary>
        /// Textプロパティの値を表示する前の前の文字列
        /// </summary>
        protected string OriginalText { get; set; }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Textプロパティを保持しておく
            this.OriginalText = this.Text;

            // フォーカスを得たインスタンスは、その直後に文字列全体が選択されている表示状態になるようにする
            // 下記の方法では、OnGotFocus()の前処理が終了するまで待って、UIスレッドでのSelectAll()処理を実行する
            this.Dispatcher.InvokeAsync(() => this.SelectAll());
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // この処理はLostFocus後でないとテストが通らない
            if (this.IsEnabled)
            {
                // Skipped when the box is disabled, so the text shown at that moment stays instead
                // of reverting to OriginalText.
                this.Text = OriginalText;
            }

            // Cleared in either case, so the next focus captures fresh text.
            this.OriginalText = null;
        }

        /// <summary>
        /// [Enter]キーを1度押下すると入力内容を確定する。文字の妥当性を確認して入力文字列を反映する。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter goes straight to the binding. With no binding nothing is committed, and the
            // next focus loss while enabled reverts the edit.
            if (e.Key == Key.Return)
            {
                // バインド反映
                var expression = this.GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    expression.UpdateSource();
                    this.SelectAll();
                    this.OriginalText = this.Text;
                }

            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
