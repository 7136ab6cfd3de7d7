/*
 * Builds a message box window that takes the same arguments as the standard WPF MessageBox. The
 * detail data becomes the DataContext, the message fills a text block, at most one of four icons
 * is shown, and one of three button grids (one, two or three buttons) is shown with either
 * standard or caller-supplied captions. Result is preset so it holds OK, Cancel or No if the
 * window closes without a button click. Button_Click overwrites Result from the position of the
 * clicked button and then closes the window, so callers read Result after closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// GenericMessageBoxWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GenericMessageBoxWindow : WindowBase
    {
        #region Constructors

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="ownerWindow">オーナーにするウィンドウ</param>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージテキスト</param>
        /// <param name="messageBoxButton">メッセージボックスのボタン</param>
        /// <param name="messageBoxImage">メッセージボックスのアイコン</param>
        /// <param name="defaultResult">メッセージボックスの応答</param>
        /// <param name="customButtonCaptions">任意のボタンキャプション (null 可)</param>
        /// <param name="messageBoxData">詳細表示用のメッセージデータ</param>
        public GenericMessageBoxWindow(Window ownerWindow, string title, string message, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultResult, List<string> customButtonCaptions, GenericMessageBoxData messageBoxData = null)
        {
            // The DataContext is assigned before InitializeComponent. Without caller data, a fresh
            // instance with DetailEnabled false and an empty row list is used, so the DataContext
            // is never null.
            DataContext = messageBoxData ?? new GenericMessageBoxData() { DetailEnabled = false };

            InitializeComponent();

            // Stored because Button_Click needs the button kind to map a clicked button back to a
            // result.
            this.MessageBoxButton = messageBoxButton;

            // オーナーを設定する
            this.Owner = ownerWindow;

            // タイトル
            this.SetWindowTitle(title);

            // メッセージボックスを作成する
            this.textBlock.Text = message;

            // デフォルトの結果
            switch (this.MessageBoxButton)
            {
                // An OK-only box has no negative choice, so OK is its fallback. Boxes that have a
                // Cancel button fall back to Cancel, and YesNo falls back to No.
                case MessageBoxButton.OK:
                    this.Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                case MessageBoxButton.YesNoCancel:
                    this.Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    this.Result = MessageBoxResult.No;
                    break;
            }

            // アイコン
            this.imageErrorIcon.Visibility = Visibility.Hidden;
            this.imageInformationIcon.Visibility = Visibility.Hidden;
            this.imageQuestionIcon.Visibility = Visibility.Hidden;
            this.imageWarningIcon.Visibility = Visibility.Hidden;

            // All four icons start hidden. None hides the whole icon grid, while any unlisted
            // value leaves the grid visible with no icon. Error, Stop, Information and Warning
            // share values with Hand, Asterisk and Exclamation, so they match these cases too.
            switch (messageBoxImage)
            {
                case MessageBoxImage.Hand:
                    this.imageErrorIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Asterisk:
                    this.imageInformationIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Question:
                    this.imageQuestionIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Exclamation:
                    this.imageWarningIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.None:
                    this.gridIcon.Visibility = Visibility.Hidden;
                    break;
            }

            // 表示ボタン
            this.gridFor1Button.Visibility = Visibility.Collapsed;
            // All three button grids start collapsed, and at most one is made visible below.
            this.gridFor2Buttons.Visibility = Visibility.Collapsed;
            this.gridFor3Buttons.Visibility = Visibility.Collapsed;

            // 任意のボタンが指定された場合
            if (customButtonCaptions != null && customButtonCaptions.Count > 0)
            {
                // The number of custom captions must fit the button kind: 1 for OK, 2 for OKCancel
                // or YesNo, and 3 for YesNoCancel. For example, two captions with YesNoCancel
                // leave valid false and cause the exception below.
                bool valid = false;
                switch (customButtonCaptions.Count)
                {
                    case 1:
                        if (messageBoxButton == MessageBoxButton.OK)
                        {
                            valid = true;
                            this.gridFor1Button.Visibility = Visibility.Visible;
                            this.btn1of1.Content = customButtonCaptions[0];
                        }
                        break;
                    case 2:
                        if (messageBoxButton == MessageBoxButton.OKCancel || messageBoxButton == MessageBoxButton.YesNo)
                        {
                            valid = true;
                            this.gridFor2Buttons.Visibility = Visibility.Visible;
                            this.btn1of2.Content = customButtonCaptions[0];
                            this.btn2of2.Content = customButtonCaptions[1];
                        }
                        break;
                    case 3:
                        if (messageBoxButton == MessageBoxButton.YesNoCancel)
                        {
                            valid = true;
                            this.gridFor3Buttons.Visibility = Visibility.Visible;
                            this.btn1of3.Content = customButtonCaptions[0];
                            this.btn2of3.Content = customButtonCaptions[1];
                            this.btn3of3.Content = customButtonCaptions[2];
                        }
                        break;
                    default:
                        break;
                }

                // This throws after the icons and grids were already set, so construction stops
                // partway. A null or empty caption list never reaches this check and gets the
                // standard captions instead.
                if (valid == false)
                {
                    throw new ArgumentException("customButtonCaptions is invalid");
                }
            }
            else
            {
                // ボタンを作成する
                switch (messageBoxButton)
                {
                    // The standard captions are fixed English strings. The affirmative button
                    // always comes first, and Button_Click relies on that order.
                    case MessageBoxButton.OK:
                        this.gridFor1Button.Visibility = Visibility.Visible;
                        this.btn1of1.Content = "OK";
                        break;
                    case MessageBoxButton.OKCancel:
                        this.gridFor2Buttons.Visibility = Visibility.Visible;
                        this.btn1of2.Content = "OK";
                        this.btn2of2.Content = "Cancel";
                        break;
                    case MessageBoxButton.YesNo:
                        this.gridFor2Buttons.Visibility = Visibility.Visible;
                        this.btn1of2.Content = "Yes";
                        this.btn2of2.Content = "No";
                        break;
                    case MessageBoxButton.YesNoCancel:
                        this.gridFor3Buttons.Visibility = Visibility.Visible;
                        this.btn1of3.Content = "Yes";
                        this.btn2of3.Content = "No";
                        this.btn3of3.Content = "Cancel";
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// メッセージボックスの応答を取得または設定
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// メッセージボックスのボタンを取得
        /// </summary>
        private MessageBoxButton MessageBoxButton { get; }

        #endregion

        #region EventHandlers

        /// <summary>
        /// ボタンクリック時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The result depends on the stored button kind and on which button sent the click, not
            // on its caption, so custom captions still map to the standard answer for their
            // position. For OKCancel with captions A and B, clicking A gives OK and clicking B
            // gives Cancel.
            switch (this.MessageBoxButton)
            {
                case MessageBoxButton.OK:
                    this.Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    if (sender == this.btn1of2)
                    {
                        this.Result = MessageBoxResult.OK;
                    }
                    else
                    {
                        this.Result = MessageBoxResult.Cancel;
                    }
                    break;
                case MessageBoxButton.YesNo:
                    if (sender == this.btn1of2)
                    {
                        this.Result = MessageBoxResult.Yes;
                    }
                    else
                    {
                        this.Result = MessageBoxResult.No;
                    }
                    break;
                // Any sender other than the first two buttons counts as Cancel.
                case MessageBoxButton.YesNoCancel:
                    if (sender == this.btn1of3)
                    {
                        this.Result = MessageBoxResult.Yes;
                    }
                    else if (sender == this.btn2of3)
                    {
                        this.Result = MessageBoxResult.No;
                    }
                    else
                    {
                        this.Result = MessageBoxResult.Cancel;
                    }
                    break;
                default:
                    break;
            }

            // Result is set before closing, so the caller can read the chosen answer once the
            // window is gone.
            this.Close();
        }

        #endregion
    }
}
