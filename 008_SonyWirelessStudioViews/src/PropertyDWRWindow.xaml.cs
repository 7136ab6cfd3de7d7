/*
 * Code-behind for a receiver property window that checks typed and pasted characters in the
 * receiver name and Dante ID boxes, keeps the selected tab in step with the view model, and writes
 * user operations to an operation log. The view model comes from DataContext through the ViewModel
 * setter, which moves a weak PropertyChanged subscription from the old view model to the new one
 * so that tab changes flow both ways. The band block combo box asks the view model whether a
 * change is allowed and sets the selection back when it is refused. A messenger subscription made
 * in the constructor updates the title and is removed when the window closes; OnClosed then
 * releases the view model and DataContext.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sony.WirelessStudio.Views.Utilities;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Sony.WirelessStudio.Views
{
	public partial class PropertyDWRWindow : WindowBase
	{
        /// <summary>
        /// Logger for operation records; every user action below is written here together with the
        /// receiver IP string from the view model.
        /// </summary>
        private readonly static log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Matches when the first character is an ASCII letter or digit; characters after the first
        /// are not checked.
        /// </summary>
        private static Regex regex = new Regex("^[a-zA-Z0-9]");
        /// <summary>
        /// Extra marks allowed in a receiver name besides letters and digits, including a space.
        /// </summary>
        private static string[] PermitMarksReceiverName = new string[] { " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]" };
        /// <summary>
        /// A Dante ID allows only the hyphen besides letters and digits.
        /// </summary>
        private static string[] PermitMarksDanteID = new string[] { "-" };

        private PropertyDWRViewModel viewModel;
        /// <summary>
        /// Set when focus arrives on an empty receiver name, so LostFocus knows it must push the
        /// name back through the view model.
        /// </summary>
        private bool SetBlankToName = false;
        
        public PropertyDWRWindow()
        {
            this.InitializeComponent();
			
			// Only title messages meant for this window type change the title; the registration is
			// removed in window_Closed.
			Messenger.Default.Register<SetWindowTitleMessage>(
				this, 
				SetWindowTitleMessage.Token, 
				message => {
					if(message.WindowIdentifier == WindowIdentifiers.PropertyDWR) {
						this.SetWindowTitle(message.TitleString);
					}
				});
		}
		
		/// <summary>
		/// The setter does nothing when the same instance is assigned; otherwise it unsubscribes
		/// from the old view model before subscribing to the new one, then selects the tab the new
		/// view model holds.
		/// </summary>
		public PropertyDWRViewModel ViewModel
		{
			get { return this.viewModel; }
			set
			{
				if(this.viewModel != value)
				{
					if(this.viewModel != null) {
						PropertyChangedEventHelper.UnobserveWeakly(this.viewModel, this.ViewModel_PropertyChanged);
					}
					
					this.viewModel = value;
					
					if(this.viewModel != null) {
						PropertyChangedEventHelper.ObserveWeakly(this.viewModel, this.ViewModel_PropertyChanged);
					}
					
					this.OnViewModelChanged();
				}
			}
		}
		
		private void OnViewModelChanged()
		{
			// Update Selected Tab
			this.UpdateSelectedTabIndex();
		}

        private void window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			this.ViewModel = this.DataContext as PropertyDWRViewModel;
        }

        private void window_Closed(object sender, EventArgs e)
        {
			Messenger.Default.Unregister<SetWindowTitleMessage>(this);
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
			this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
			this.ViewModel = null;
			
			Views.Utilities.CleanupUtility.Cleanup(this.DataContext);
			this.DataContext = null;
			
            base.OnClosed(e);
        }

        private void textBox_ReceiverName_KeyDown(object sender, KeyEventArgs e)
        {
            this.MoveFocusIfEnterKeyOrEscKeyDown(e.Key);
        }

        private void textBox_DanteID_KeyDown(object sender, KeyEventArgs e)
        {
            this.MoveFocusIfEnterKeyOrEscKeyDown(e.Key);
        }

        private void textBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-button release as handled so the text box does not process it any
            // further.
            e.Handled = true;
        }

        private void MoveFocusIfEnterKeyOrEscKeyDown(Key key)
        {
            if (key == Key.Return || key == Key.Escape) {
                var request = new TraversalRequest(FocusNavigationDirection.Next);
                // Focus moves to the next element only when the element holding focus in this
                // window is a FrameworkElement.
                if ((request != null) && (FocusManager.GetFocusedElement(this) is FrameworkElement)) {
                    this.MoveFocus(request);
                }
            }
        }

        //
        // PreviewTextInput
        //
        // XAMLで参照してある文字列入力チェック用メソッド

        private void textBox_ReceiverName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Receiver Name の文字種チェック
            this.CheckInput(e, isDanteIdCheck: false);
        }

        private void textBox_DanteID_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Dante ID の文字種チェック
            this.CheckInput(e, isDanteIdCheck: true);
        }

        //
        // CheckInput
        //
        // 入力された1文字づつを正規表現で文字種チェックを行う。
        // 半角英数以外はスキップさせて文字入力を行わせない。

        private void CheckInput(TextCompositionEventArgs e, bool isDanteIdCheck)
        {
            // 半角英数はOK
            bool allow = regex.IsMatch(e.Text);

            // 半角英数以外の場合は許可マークをチェック
            // e.Textが複数文字列のケースは考慮していない
            string[] permitStrigns = (isDanteIdCheck == true) ? PermitMarksDanteID : PermitMarksReceiverName;
            // Example: typing "#" passes in the receiver name because it is in the list, but in a
            // Dante ID it is rejected because only "-" is listed there.
            if (allow == false) {
                foreach (string mark in permitStrigns) {
                    if (e.Text.Contains(mark) == true) {
                        allow = true;
                        break;
                    }
                }
            }
            // 入力不許可文字列としてハンドル確定
            e.Handled = !allow;
        }

        //
        // PreviewExecuted
        //
        // XAMLで参照してある文字列入力チェック用メソッド
        // CTRL＋V による貼り付け入力もチェックしてやる

        private void textBox_ReceiverName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste) 
            {
                // Receiver Name の文字種チェック
                this.CheckIsValidPreviewPaste(((TextBox)sender).Text, e, isDanteIdCheck: false);
            }
        }

        private void textBox_DanteID_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste) 
            {
                // Dante ID の文字種チェック
                this.CheckIsValidPreviewPaste(((TextBox)sender).Text, e, isDanteIdCheck: true);
            }
        }

        //
        // CheckIsValidPreviewPaste
        //
        // 入力された1文字づつを正規表現で文字種チェックを行う。
        // 半角英数以外はスキップさせて文字入力を行わせない。 

        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e, bool isDanteIdCheck)
        {
            // Pasted text is checked character by character; the first character that is neither a
            // letter or digit nor a permitted mark cancels the whole paste.
            bool allow;

            // クリップボードから貼り付けしようとするテキストを取得(検証する文字列)
            string pasteText = Clipboard.GetText();

            // 貼り付けしようとするテキスト全てを入力として検証する
            for (int i = 0; i < pasteText.Length; i++)
            {
                char pasteChar = pasteText[i];
                // Example for a Dante ID: pasting "AB-C!" accepts A, B, "-" and C, then "!" sets
                // Handled and the paste is blocked completely rather than shortened.
                allow = false;

                // 入力情報をcharからstringに変える（正規表現がstring型に反応するため）
                string inputText = pasteChar.ToString();

                // 入力チェックをする
                if (regex.IsMatch(inputText)) {
                    // 半角英数0-9/a-zはOK
                    allow = true;
                }
                else {
                    // 半角英数以外の場合は許可マークをチェック
                    string[] permitStrigns = (isDanteIdCheck == true) ? PermitMarksDanteID : PermitMarksReceiverName;
                    foreach (string mark in permitStrigns) {
                        // Contains＝含むかどうか、指定した文字列が、条件となる文字列に存在すればtrueになる。
                        if (inputText.Contains(mark)) {
                            allow = true;
                            break;    // break＝for文を抜ける処理
                        }
                    }
                    if (allow == false) {
                        e.Handled = true;
                        break;        // break＝for文を抜ける処理
                    }
                }
            }
        }

        private void textBox_DanteID_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space key を禁止する
            if(e.Key == Key.Space) {
                // Space is blocked at key level in a Dante ID, which has no space among its
                // permitted marks.
                e.Handled = true;
            }
            // Enter Key で制御ログ出力
            if (e.Key == Key.Return) {
                LogOP.InfoFormat("[DanteID] set [{0}] at {1}", ((TextBox)sender).Text, viewModel.getReceiverIpStr());
            }
        }

        // 文字が空のとき、テキストの表示枠が小さくなるのをなんとかする
        private void textBox_ReceiverName_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SetBlankToName = false;

            PropertyDWRViewModel dataContext = this.DataContext as PropertyDWRViewModel;
            if (dataContext != null)
            {
                // An empty name source leads to the text box being cleared on focus and the flag
                // being recorded, so the box is refilled on LostFocus.
                if (string.IsNullOrEmpty(((DeviceNameSource)dataContext.ReceiverNameSource).Value))
                {
                    ((TextBox)textBox_ReceiverName).Text = string.Empty;
                    SetBlankToName = true;
                }
            }
        }
        private void textBox_ReceiverName_LostFocus(object sender, RoutedEventArgs e)
        {
            // UpdateReceiverName runs only when GotFocus found the name empty; the flag is cleared
            // on every focus loss.
            if (SetBlankToName == true)
            {
                PropertyDWRViewModel dataContext = this.DataContext as PropertyDWRViewModel;
                if (dataContext != null)
                {
                    dataContext.UpdateReceiverName();
                }
            }
            this.SetBlankToName = false;
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Tab positions are mapped to the view model's index: the first tab item is 1, the
			// second is 2 and any other tab, such as the utility tab, is 0.
			if(this.ViewModel == null) { return; }
			
			// Get Selected Item Index
			int selectedTabControlIndex = 0;
			if(tabItemFirst.IsSelected) { 
				selectedTabControlIndex = 1;
			}
			else if(tabItemSecond.IsSelected) { 
				selectedTabControlIndex = 2;
			}
			
			// Set Selected Item Index
			this.ViewModel.SelectedTabIndex = selectedTabControlIndex;
		}
		
		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only SelectedTabIndex changes are acted on; all other view model properties are
			// ignored here.
			if(e.PropertyName == "SelectedTabIndex")
			{
				// Select Item
				this.UpdateSelectedTabIndex();
			}
		}
		
		private void UpdateSelectedTabIndex()
		{
			if(this.ViewModel == null) { return; }
			
			// Values other than 0, 1 or 2 leave the current tab unchanged.
			switch(this.ViewModel.SelectedTabIndex)
			{
				case 0:
						tabItemUtility.IsSelected = true;
						break;
				case 1:
						tabItemFirst.IsSelected = true;
						break;
				case 2:
						tabItemSecond.IsSelected = true;
						break;
				default:
						break;
			}
		}

        private void cmbBoxBandBlock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ViewModelの操作可能メソッドを確認
            bool bCheckFlag = true;        // 本来行って良い操作の時にはtrue     / 戻させたい時にはfalse
            int currentIndex = -1;         // 戻させたい時にはIndexに戻させたい値を入れる
            if (this.ViewModel != null) {
                bCheckFlag = this.ViewModel.CanChangeBandBlockComboSelection(e, ref currentIndex);
            }
            
            if (bCheckFlag == true) {
                // An accepted change is pushed to the bound source explicitly with UpdateSource;
                // without a binding nothing is written.
                BindingExpression be = ((ComboBox)sender).GetBindingExpression(Selector.SelectedIndexProperty);

                if (be != null) {
                    // ユーザーのキーボード操作で操作を変更した場合
                    if (this.IsLoaded && ((ComboBox)sender).SelectedItem != null && ((ComboBox)sender).IsKeyboardFocusWithin) {
                        LogOP.InfoFormat("[{0}] select [{1}] at {2}", ((ComboBox)sender).Name, ((ComboBox)sender).SelectedItem, viewModel.getReceiverIpStr());
                    }
                    be.UpdateSource();
                }
            }
            else {
				// 再入させないように
                cmbBoxBandBlock.SelectionChanged -= new SelectionChangedEventHandler(this.cmbBoxBandBlock_SelectionChanged);

                // 値を戻す
                cmbBoxBandBlock.SelectedIndex = currentIndex;

				// 戻したら入れ直す
				cmbBoxBandBlock.SelectionChanged += new SelectionChangedEventHandler(this.cmbBoxBandBlock_SelectionChanged);
            }
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ユーザーのキーボード操作で操作を変更した場合
            if (this.IsLoaded && ((ComboBox)sender).SelectedItem != null && ((ComboBox)sender).IsKeyboardFocusWithin) {
                LogOP.InfoFormat("[{0}] select [{1}] at {2}", ((ComboBox)sender).Name, ((ComboBox)sender).SelectedItem, viewModel.getReceiverIpStr());
            }
        }

        // KeyDown時点では、入力が反映されていないのでPreviewKeyDownで行っている
        private void textBox_ReceiverName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter Key で制御ログ出力
            if (e.Key == Key.Return) 
            {
                // The log line includes the selected receiver type as well as the name and the IP.
                LogOP.InfoFormat(
                    "[ReceiverName] set [{0}] at {1}[{2}]",
                    ((TextBox)sender).Text,
                    viewModel.getReceiverIpStr(),
                    this.comboBox_ReceiverType.SelectedItem
                );
            }
        }


        private void radioButton_DelayAdjast_ON_Click(object sender, RoutedEventArgs e)
        {
            // ユーザーのクリックで操作を変更した場合
            if (((RadioButton)sender).IsChecked != true)
            {
                LogOP.InfoFormat("[DelayAdjast] set ON at {0}", viewModel.getReceiverIpStr());
            }
        }

        private void radioButton_DelayAdjast_OFF_Click(object sender, RoutedEventArgs e)
        {
            // ユーザーのクリックで操作を変更した場合
            if (((RadioButton)sender).IsChecked != true)
            {
                LogOP.InfoFormat("[DelayAdjast] set OFF at {0}", viewModel.getReceiverIpStr());
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // The IsLoaded check keeps check states set while the window loads out of the log, and
            // the view model check avoids calling it after it has been released.
            if (this.IsLoaded && this.viewModel != null) {
                LogOP.InfoFormat("[{0}] is checked at {1}", ((CheckBox)sender).Name, viewModel.getReceiverIpStr());
            }
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded && this.viewModel != null) {
                LogOP.InfoFormat("[{0}] is unchecked at {1}", ((CheckBox)sender).Name, viewModel.getReceiverIpStr());
            }
        }
    }
}
