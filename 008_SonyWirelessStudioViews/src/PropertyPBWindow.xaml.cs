/*
 * Code-behind for a property window with two tabs and two name text boxes. The constructor stores
 * the initial tab index and subscribes to title messages, and OnClosed undoes that subscription
 * and releases the DataContext. When the tab control's DataContext changes, the stored index picks
 * the selected tab. Both text boxes accept only ASCII letters, digits and a fixed set of marks,
 * whether typed or pasted, and Enter or Esc moves focus onward. Focus handlers note when a name
 * starts out empty and then ask the PropertyPBViewModel to update that name when focus leaves.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// PropertyPBWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PropertyPBWindow : WindowBase
    {
        /// <summary>
        /// initialChTabIndex takes effect only when it is 0 or 1; any other value leaves the tab
        /// control's own default selection.
        /// </summary>
        public PropertyPBWindow(int initialChTabIndex)
        {
            InitializeComponent();

            this.InitialChTabIndex = initialChTabIndex;

            // The registration holds this window as recipient until the Unregister in OnClosed,
            // and titles sent for other window identifiers are ignored.
            Messenger.Default.Register<SetWindowTitleMessage>(this, SetWindowTitleMessage.Token, message =>
            {
                if (message.WindowIdentifier == WindowIdentifiers.PropertyPB)
                {
                    this.SetWindowTitle(message.TitleString);
                }
            });
        }
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // windowを閉じる
            this.Close();
        }

        #region OnClose
        protected override void OnClosed(EventArgs e)
        {
            // Unregistering before the DataContext is cleaned up keeps a late title message from
            // reaching a closed window.
            Messenger.Default.Unregister<SetWindowTitleMessage>(this);

            // The view model is cleaned up first and then detached, so bindings stop referring to
            // it.
            CleanupUtility.Cleanup(this.DataContext);
            this.DataContext = null;

            base.OnClosed(e);
        }
        #endregion

        /// <summary>
        /// 初期タブインデックスを取得する。
        /// </summary>
        private int InitialChTabIndex { get; }

        /// <summary>
        /// タブのDataContextが更新された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This runs on every DataContext change of the tab control, so the initial tab is
            // selected again each time the context is replaced.
            if (0 <= this.InitialChTabIndex && this.InitialChTabIndex <= 1)
            {
                if (this.InitialChTabIndex == 0)
                {
                    tabItemFirst.IsSelected = true;
                }
                else if (this.InitialChTabIndex == 1)
                {
                    tabItemSecond.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// PBNameのTextBoxでキーが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_PBName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterキー、Escキーが押下されたとき
            this.MoveFocusIfEnterKeyOrEscKeyDown(e.Key);
        }

        /// <summary>
        /// マウスの右ボタンが離された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the right button release as handled stops the event from going further, so
            // the text box's default context menu does not open.
            e.Handled = true;
        }

        /// <summary>
        /// ReceiverNameのTextBoxでキーが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_ReceiverName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterキー、Escキーが押下されたとき
            this.MoveFocusIfEnterKeyOrEscKeyDown(e.Key);
        }

        /// <summary>
        /// Enter and Esc both move focus to the next element; the text box loses focus, which runs
        /// its LostFocus handler, and Esc does not restore the earlier text.
        /// </summary>
        private void MoveFocusIfEnterKeyOrEscKeyDown(Key key)
        {
            if (key == System.Windows.Input.Key.Enter || key == System.Windows.Input.Key.Escape)
            {
                var previous = new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);

                if (previous != null)
                {
                    // Only the focused element in this window's focus scope is moved, and nothing
                    // happens if there is none or it is not a FrameworkElement.
                    var focused = FocusManager.GetFocusedElement(this) as FrameworkElement;
                    focused?.MoveFocus(previous);
                }
            }
        }

        /// <summary>
        /// PBNameのTextBoxでTextが入力された時に、キーの入力を制限する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_PBName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 使用出来る文字かチェックする
            CheckInput(e);
        }

        /// <summary>
        /// ReceiverNameのTextBoxでTextが入力された時に、キーの入力を制限する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_ReceiverName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 使用出来る文字かチェックする
            CheckInput(e);
        }

        /// <summary>
        /// The pattern is anchored only at the start, so it matches any text whose first character
        /// is an ASCII letter or digit.
        /// </summary>
        private static Regex regex = new Regex(@"^[a-zA-Z0-9]");
        /// <summary>
        /// Marks accepted in names besides letters and digits: space ! # &amp; $ @ + - = _ ( ) [ ].
        /// </summary>
        private static string[] permitMarks = { " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]" };
        /// <summary>
        /// Operation logger used to record PB name changes.
        /// </summary>
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 使用出来る文字かチェックする
        /// </summary>
        /// <param name="e"></param>
        private void CheckInput(TextCompositionEventArgs e)
        {
            // For a typed "a" the pattern matches and the input goes through; for "%" the pattern
            // fails and no permitted mark is found, so the input is dropped.
            var canUseChar = regex.IsMatch(e.Text);

            if (!canUseChar)
            {
                // 特殊記号チェック
                foreach (var permitChar in permitMarks)
                {
                    if (e.Text.Contains(permitChar))
                    {
                        canUseChar = true;
                        break;
                    }
                }
            }

            // Setting Handled cancels the text input, so a rejected character never reaches the
            // TextBox.
            e.Handled = !canUseChar;
        }

        /// <summary>
        /// PBNameのTextBoxでペーストした文字が空白、英数字、特殊記号のみを含んでいるかチェックする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_PBName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only Paste is checked here; Copy, Cut and other commands pass through untouched.
            if (Equals(e.Command, ApplicationCommands.Paste))
            {
                this.CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        /// <summary>
        /// ReceiverNameのTextBoxでペーストした文字が空白、英数字、特殊記号のみを含んでいるかチェックする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_ReceiverName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (Equals(e.Command, ApplicationCommands.Paste))
            {
                this.CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        /// <summary>
        /// Reads the clipboard and tests each character alone against the pattern and the marks.
        /// For "AB-1" every character passes and the paste goes ahead; for "AB%1" the check stops
        /// at "%" and the whole paste is cancelled. An empty clipboard skips the loop, so nothing
        /// is blocked.
        /// </summary>
        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e)
        {
            var pastedText = Clipboard.GetText();

            for (var i = 0; i < pastedText.Length; i++)
            {
                var num = pastedText[i];
                var canPaste = false;

                var numText = num.ToString();
                if (regex.IsMatch(numText))
                {
                    // 英数字をペーストできるようにする
                    canPaste = true;
                }
                else
                {
                    // 特殊記号以外ならペーストを無効化する
                    foreach (var permitChar in permitMarks)
                    {
                        if (numText.Contains(permitChar))
                        {
                            canPaste = true;
                            break;
                        }
                    }

                    if (!canPaste)
                    {
                        // Marking the command handled cancels the whole paste, not just the bad
                        // character.
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 空文字の特殊処理用の扱い
        /// </summary>
        private bool SetBlankToPBName = false;

        /// <summary>
        /// The flag is reset first so a true value from an earlier focus cannot carry over. When
        /// the view model's PB name source is null or empty, the box is cleared and the flag
        /// records that the name started blank.
        /// </summary>
        private void textBox_PBName_GotFocus(object sender, RoutedEventArgs e)
        {
            SetBlankToPBName = false;
            var viewModel = this.DataContext as PropertyPBViewModel;
            if (viewModel != null)
            {
                if (string.IsNullOrEmpty(viewModel.PBConfiguration?.PBNameSource?.Value))
                {
                    // Clearing the box makes it show nothing even if its displayed text differs
                    // from the empty source value.
                    this.textBoxPBName.Text = string.Empty;
                    SetBlankToPBName = true;
                }
            }
        }

        /// <summary>
        /// When the name started blank, the view model's UpdatePBName is called on leaving. The
        /// flag is then cleared in every case, so the call happens once per focus.
        /// </summary>
        private void textBox_PBName_LostFocus(object sender, RoutedEventArgs e)
        {
            //フォーカスが無くなった状態でSetBlankToPBNameがtrueだったらPropertyPBViewModelの関数を呼び出す
            if (SetBlankToPBName)
            {
                var viewModel = this.DataContext as PropertyPBViewModel;
                if (viewModel != null)
                {
                    viewModel.UpdatePBName();
                }
            }
            SetBlankToPBName = false;
        }

        /// <summary>
        /// 空文字の特殊処理用の扱い
        /// </summary>
        private bool SetBlankToReceiverName = false;

        /// <summary>
        /// Same blank-start tracking as the PB name box, but based on PBReceiverNameSource.
        /// </summary>
        private void textBox_ReceiverName_GotFocus(object sender, RoutedEventArgs e)
        {
            SetBlankToReceiverName = false;
            var viewModel = this.DataContext as PropertyPBViewModel;
            if (viewModel != null)
            {
                if (string.IsNullOrEmpty(viewModel.PBReceiverNameSource?.Value))
                {
                    this.textBox_ReceiverName.Text = string.Empty;
                    SetBlankToReceiverName = true;
                }
            }
        }

        /// <summary>
        /// When the receiver name started blank, UpdatePBReceiverName is called on leaving, and the
        /// flag is then cleared either way.
        /// </summary>
        private void textBox_ReceiverName_LostFocus(object sender, RoutedEventArgs e)
        {
            //フォーカスが無くなった状態でSetBlankToReceiverNameがtrueだったらPropertyPBViewModelの関数を呼び出す
            if (SetBlankToReceiverName)
            {
                var viewModel = this.DataContext as PropertyPBViewModel;
                if (viewModel != null)
                {
                    viewModel.UpdatePBReceiverName();
                }
            }
            SetBlankToReceiverName = false;
        }

        /// <summary>
        /// PB名を変更したことを操作ログに出力する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_PBName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the KeyDown handler moves focus away, so the entry is
            // logged while the box still holds the confirmed text.
            if (e.Key == Key.Enter)
            {
                var viewModel = this.DataContext as PropertyPBViewModel;
                // The log line records the box text, the view model's PBIPAddress and the selected
                // base unit type item.
                LogOP.InfoFormat("[PB Name] set [{0}] at [{1}][{2}]", ((TextBox)sender).Text, viewModel.PBIPAddress, cmbBaseUnitType.SelectedItem);
            }
        }
    }
}
