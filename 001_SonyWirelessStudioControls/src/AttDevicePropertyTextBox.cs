/*
 * Text box that commits its binding only on Return and otherwise reverts to the text it had on
 * focus when focus leaves while it is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
/// <summary>
/// 属性入力テキストボックス
/// </summary>
public class AttDevicePropertyTextBox : TextBox
{
#region Protected Properties

/// <summary>
/// フォーカス対象となる前の文字列
/// </summary>
protected string OriginalText
{
get;
set;
}

#endregion

#region Protected Methods

/// <param name="e">イベント引数</param>
protected override void OnGotFocus(RoutedEventArgs e)
{
base.OnGotFocus(e);
OriginalText = this.Text;

// Queued on the dispatcher so the select-all runs after the current focus handling has finished.
this.Dispatcher.InvokeAsync(() => this.SelectAll());
}
/// <param name="e">イベント引数</param>
protected override void OnLostFocus(RoutedEventArgs e)
{
base.OnLostFocus(e);
if (this.IsEnabled)
{
this.Text = OriginalText;
}
OriginalText = null;
}

/// <param name="e">イベント引数</param>
protected override void OnKeyDown(KeyEventArgs e)
{
if (e.Key == Key.Return)
{
var be = this.GetBindingExpression(TextProperty);
if (be != null)
{
be.UpdateSource();
this.SelectAll();
// Storing the committed text keeps the restore in OnLostFocus from undoing it.
OriginalText = this.Text;
}
}
else
{
base.OnKeyDown(e);
}
}
#endregion
}
}
