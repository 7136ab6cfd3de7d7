/*
 * A text box for transmitter names. On Enter it checks every character against ASCII letters,
 * digits and a fixed list of marks, reverts to OriginalText if any other character appears, and
 * then commits the Text binding while keeping focus and selecting all text.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// 送信機名入力テキストボックス
    /// </summary>
    public class TransmitterNameTextBox : DevicePropertyTextBox
    {
        /// <summary>
        /// This is only ever matched against one-character strings, so it tests whether that
        /// character is an ASCII letter or digit.
        /// </summary>
        private static Regex regex = new Regex( @"^[a-zA-Z0-9]" );
        private static string[] permitMarks = { " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]" };

        protected override void OnKeyDown( KeyEventArgs e )
        {
            if( e.Key == Key.Return ) {
                // 入力値チェック
                if( !CheckValidText( Text ) ) {
                    // Bad input is replaced by OriginalText from the base class, which is then
                    // cleared.
                    Text = OriginalText;
                    OriginalText = null;
                }

                // Enterで入力確定
                var expression = this.GetBindingExpression( TextBox.TextProperty );
                if( expression != null ) {
                    // 入力確定
                    expression.UpdateSource();
                    // フォーカスアウトしてしまうとスペースバーが使えなくなるので、
                    // フォーカスアウトさせずに全選択して再度入力可能とさせる。
                    this.SelectAll();

                    // このまま連続入力検知を継続させるため
                    OriginalText = Text;
                }
            }
            else {
                // Only keys other than Enter reach the base handler.
                base.OnKeyDown( e );
            }
        }
        private bool CheckValidText( string target )
        {
            // Empty text passes, because the loop has nothing to reject.
            foreach( var c in target ) {
                bool isValid = false;
                string s = c.ToString();
                // 半角英数字はOK
                if( regex.IsMatch( s ) ) {
                    isValid = true;
                }
                else {
                    // 以下記号はOK
                    foreach( var mark in permitMarks ) {
                        // s holds a single character, so Contains here amounts to equality with
                        // the mark.
                        if( s.Contains( mark ) ) {
                            isValid = true;
                            break;
                        }
                    }

                    // 上記に該当しないのはNG
                    if( !isValid ) {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
