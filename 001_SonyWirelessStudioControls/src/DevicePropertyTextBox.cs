/*
 * Text box for device properties with the same cycle as DeviceNameTextBox: it remembers the text
 * and selects it all on focus, validates and commits on Enter, and restores on focus loss.
 * Validation goes through the virtual IsValidText, which accepts any text unless a derived class
 * overrides it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// デバイスプロパティ用のテキストボックス
    /// 初回GotFocus時に、文字列全選択状態にして表示。
    /// 有効文字（大文字、及び規定の記号）が入力された場合は、その文字がTextBoxの入力文字に反映されます。無効文字が1文字でも入力された場合は入力前の状態に戻して値を反映しません。
    /// </summary>
    public class DevicePropertyTextBox : TextBox
    {
        /// <summary>
        /// 規定の記号
        /// </summary>
        public static readonly string[] StandardPermittedSpecialCharacters = new string[]{
            " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]",
        };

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
            // Unlike DeviceNameTextBox, the base handler runs before the text is restored.
            base.OnLostFocus(e);

            // この処理はLostFocus後でないとテストが通らない
            this.Text = OriginalText;
            this.OriginalText = null;
        }

        /// <summary>
        /// [Enter]キーを1度押下すると入力内容を確定する。文字の妥当性を確認して入力文字列を反映する。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter is consumed here, and all other keys reach the base TextBox.
            if (e.Key == Key.Return)
            {
                // 有効文字チェック
                if (!this.IsValidText(this.Text)) {
                    // 無効文字を含む場合は元の表示に戻す（フォーカスアウト処理を実行しないため、ここで元に戻しておく）
                    this.Text = this.OriginalText;
                    this.OriginalText = null;
                }

                // バインド反映
                var expression = this.GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    // Commits the checked or restored text to the source, then makes it the
                    // restore point so that focus loss keeps it.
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

        /// <summary>
        /// Hook for derived boxes: returning false on Enter puts the text back to OriginalText
        /// before the binding is updated.
        /// </summary>
        protected virtual bool IsValidText(string text)
        {
            return true;
        }
    }
}
