/*
 * Text box for device names that remembers its text on focus and selects all of it. On Enter it
 * checks every character against ASCII letters, digits and a fixed set of marks. Text with any
 * other character is reset to the remembered value before being pushed to the binding source.
 * Losing focus without Enter restores the remembered text, so only Enter commits an edit.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// デバイス名用のテキストボックス
    /// 初回GotFocus時に、文字列全選択状態にして表示。
    /// 有効文字（大文字、及び規定の記号）が入力された場合は、その文字がTextBoxの入力文字に反映されます。無効文字が1文字でも入力された場合は入力前の状態に戻して値を反映しません。
    /// </summary>
    public class DeviceNameTextBox : TextBox
    {
        // 正規表現で入力文字列の正当性を確認。正当な場合
        private static Regex regex = new Regex(@"^[a-zA-Z0-9]");

        // 記号などの例外確認
        private static string[] permitMarks = new string[]{
            " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]",
        };

        /// <summary>
        /// Textプロパティの値を表示する前の前の文字列
        /// </summary>
        protected string OriginalText { get; set; }

        /// <summary>
        /// OriginalText is captured each time focus arrives and serves as the restore point both
        /// for OnLostFocus and for an invalid Enter.
        /// </summary>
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
            // SelectAll() の UIスレッド処理が残って入る可能性を低減するためにbase.OnLostFocus()より先に設定しておく
            this.Text = OriginalText;
            // Clearing it after the restore means the next focus captures fresh text.
            this.OriginalText = null;

            base.OnLostFocus(e);
        }

        /// <summary>
        /// [Enter]キーを1度押下すると入力内容を確定する。文字の妥当性を確認して入力文字列を反映する。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter is handled here and never passed to base.OnKeyDown, while every other key goes
            // to the base TextBox as usual.
            if (e.Key == Key.Return)
            {
                // 有効文字チェック
                if (!this.CheckValidText(this.Text))
                {
                    // 無効文字を含む場合は元の表示に戻す（フォーカスアウト処理を実行しないため、ここで元に戻しておく）
                    this.Text = OriginalText;
                    this.OriginalText = null;
                }

                // バインド反映
                var expression = this.GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    // Pushes the current Text, either the checked input or the restored original,
                    // to the bound source. The committed text then becomes the new restore point,
                    // so a later focus loss keeps it.
                    expression.UpdateSource();
                    this.SelectAll();
                    OriginalText = this.Text;
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// 有効文字チェック
        /// </summary>
        /// <param name="target">チェック対象文字列</param>
        /// <returns>true:対象文字列はすべて有効文字 / false:無効文字が含まれる</returns>
        private bool CheckValidText(string target)
        {
            string texts = target;

            // Each character is tested alone, and an empty string has no characters and is
            // accepted. For example, "Mic-01" passes because its letters and digits match the
            // pattern and '-' is a permitted mark, while "Mic.01" fails on '.'.
            for (int i = 0; i < texts.Length; i++)
            {
                // デバイス名に1文字づつチェック
                char text = texts[i];
                bool isValidText = false;

                string s = text.ToString();

                // The pattern covers only ASCII letters and digits, so a character such as 'é'
                // falls through to the mark check and is rejected.
                if (regex.IsMatch(s))
                {
                    isValidText = true; // 判定文字列に大文字/小文字/数字が入力されていたので有効文字として設定
                }
                else
                {
                    // 大文字/小文字/数字での判定以外は記号などで有効文字かどうかチェック
                    foreach (string permitMark in permitMarks)
                    {
                        // s holds a single character, so Contains here amounts to equality with
                        // the mark.
                        if (s.Contains(permitMark))
                        {
                            isValidText = true;
                            break;
                        }
                    }

                    // 無効文字
                    if (!isValidText)
                    {
                        // Returns at the first rejected character without examining the rest.
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
