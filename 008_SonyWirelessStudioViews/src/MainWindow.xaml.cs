/*
 * Runs the main window: it connects MVVM Light messages and view-model visibility events to
 * AvalonDock panes, saves and restores the dock arrangement as XML files beside the executable,
 * and stores the window bounds through the view model's ini accessors. The empty constructor does
 * nothing, so Initialize has to be called to load the XAML and register the handlers. When the
 * DataContext changes, the window binds the MainViewModel, applies the saved bounds after checking
 * them against the connected screens, and subscribes to the view model's visibility events. Pane
 * visibility syncs both ways. View-model events toggle anchorables here, and
 * Anchorable_PropertyChanged copies user changes back, so every bulk layout change detaches that
 * observer first. A Win32 message hook records the working area when the window maximizes, and
 * Window_Closing later saves those values.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// メインウィンドウクラスです。
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Default main window size. The same 980 by 720 also appears as literal values in the
        /// data-context and default-layout handlers.
        /// </summary>
        private const int MAINFRAME_WIDTH = 980;
        private const int MAINFRAME_HEIGHT = 720;
        private const int DEVICELIST_PANE_WIDTH = 220;
        private const int SUB_PANE_HEIGHT = 220;

        #region ライフサイクルに関わるメソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
        }

        /// <summary>
        /// Initializeするメソッド。
        /// </summary>
        public void Initialize()
        {
            // InitializeComponent loads the XAML content. SourceInitialized has to be subscribed
            // before the window handle exists, because that event is the only place the WindowProc
            // hook gets installed.
            this.InitializeComponent();
            SourceInitialized += new EventHandler(this.MainWindow_SourceInitialized);

            // Each registration uses this window as the recipient and the message type's own
            // Token, so only sends made with that token reach these delegates.
            Messenger.Default.Register<HideRFChartViewMessage>(this, HideRFChartViewMessage.Token, delegate (HideRFChartViewMessage message)
            {
                this.HideRFChartView(message.TargetIsGrapher);
            });

            // Display-mode messages swap between the detail status document and the simple status
            // anchorable (see ChangeDisplayMode).
            Messenger.Default.Register<ChangeMainDisplayModeMessage>(this, ChangeMainDisplayModeMessage.Token, delegate (ChangeMainDisplayModeMessage message)
            {
                this.ChangeDisplayMode(message.MainDisplay);
            });
            // Shows or hides the status document and resizes the sub pane. SubPaneHeightRatio, set
            // just below, is the starting fraction for that resize.
            Messenger.Default.Register<SwitchStatusDetailVisibleMessage>(this, SwitchStatusDetailVisibleMessage.Token, delegate (SwitchStatusDetailVisibleMessage message)
            {
                this.SwitchStatusDetailVisible(message.IsVisible);
            });

            //拡大された際の余白を表示しないために0.4を入れている(160と240の比)
            this.SubPaneHeightRatio = 0.4;
        }

        #endregion ライフサイクルに関わるメソッド

        #region プライベート プロパティ

        /// <summary>
        /// メインビューモデルのプロパティ
        /// </summary>
        private MainViewModel MainViewModel { get; set; }

        /// <summary>
        /// サブペインの高さの比率
        /// </summary>
        private double SubPaneHeightRatio { get; set; }

        #endregion プライベート プロパティ

        #region ウィンドウ関連のイベントハンドラ

        /// <summary>
        /// メニューバーの「終了」をクリック
        /// </summary>
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Exit from the menu is written to the operation logger (LogOP) before closing. The
            // close button below closes without logging.
            LogOP.Info("@OPERATION Exit");
            this.Close();
        }

        /// <summary>
        /// 閉じるボタンをクリック
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window without writing an operation log entry.
            this.Close();
        }

        /// <summary>
        /// 最小化ボタンをクリック
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// 最大化/元に戻すボタンをクリック
        /// </summary>
        private void btnMaxAndRestore_Click(object sender, RoutedEventArgs e)
        {
            this.SwitchMaximizeOrRestore();
        }

        /// <summary>
        /// ウィンドウクローズ時の処理
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // ウィンドウの状態に応じて、アプリ終了時のウィンドウサイズを変更する
            if (MainViewModel != null)
            {
                // The bounds are saved only while a view model is bound. The layout file is
                // written in every case.
                int width;
                int height;
                int winLeft;
                int winTop;

                // A minimized window's own Width/Left do not describe its normal placement, so
                // RestoreBounds supplies the normal-state rectangle instead.
                if (this.WindowState == System.Windows.WindowState.Minimized)
                {
                    // Minimized時のサイズはRestoreBoundsから取得する
                    width = (int)RestoreBounds.Width;
                    height = (int)RestoreBounds.Height;
                    winLeft = (int)RestoreBounds.Left;
                    winTop = (int)RestoreBounds.Top;
                }
                else if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    // Maximized時のサイズは、最大サイズのサイズを使う
                    width = (int)WidthForMaximize;
                    height = (int)HeightForMaximize;
                    // MaximizedScreenBounds is the full monitor rectangle recorded by WindowProc,
                    // so the saved position is that monitor's top-left corner. For example, it is
                    // (1920, 0) for a monitor placed right of a 1920-wide primary.
                    winLeft = MaximizedScreenBounds.Left;
                    winTop = MaximizedScreenBounds.Top;
                }
                else
                {
                    // In the normal state the current size and position are saved, truncated to
                    // whole numbers.
                    width = (int)this.Width;
                    height = (int)this.Height;
                    winLeft = (int)this.Left;
                    winTop = (int)this.Top;
                }

                // メインウィンドウのサイズと表示位置をセット
                this.MainViewModel.SetWindowParametersToIni(width, height, winLeft, winTop);
            }
            // 最終レイアウトを保存する
            this.SaveLayoutToXmlFile(this.BACKUP_LAYOUT_FILENAME);
        }


        /// <summary>
        /// ウィンドウのデータコンテキストが変更された時
        /// </summary>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast gives null for any other DataContext type, and every later line
            // dereferences it, so the DataContext must be a MainViewModel. All visibility flags
            // start true. After the dock layout is restored, RestoreLayoutFromXmlFile overwrites
            // them from the panes actually present.
            this.MainViewModel = this.DataContext as MainViewModel;
            // 表示可否
            this.MainViewModel.IsDeviceListVisible = true;
            this.MainViewModel.IsStatusDetailShown = true;
            this.MainViewModel.IsMessageLogVisible = true;
            this.MainViewModel.IsPropertyListVisible = true;
            this.MainViewModel.IsRFChartGrapherVisible = true;
            this.MainViewModel.IsRFChartAnalyzerVisible = true;
            this.MainViewModel.IsSpectrumAnalyzerVisible = true;
            this.MainViewModel.IsSimpleStatusViewerVisible = true;
            this.MainViewModel.IsBCDWXViewerVisible = true;

            // WindowSizeとWindowPosをiniファイルから取得
            int width = 0;
            int height = 0;
            int winLeft = 0;
            int winTop = 0;
            // Width, height, left and top come back through the ref arguments, each passed in as
            // 0.
            this.MainViewModel.GetWindowParametersFromIni(ref width, ref height, ref winLeft, ref winTop);

            // VirtualScreenWidth/Height cover all monitors together. A saved size is rejected only
            // if it is larger than the whole desktop, for example width 4000 when two 1920-wide
            // monitors give 3840.
            int maxWidth = (int)SystemParameters.VirtualScreenWidth;
            int maxHeight = (int)SystemParameters.VirtualScreenHeight;

            // 全画面情報を取得して、ウィンドウ表示範囲を決める
            int left = 0;
            // Builds the bounding box of all monitors. All four values start at 0, so the box
            // always contains the origin. Monitors at (-1280,0)-(0,1024) and (0,0)-(1920,1080)
            // give left -1280, top 0, right 1920, bottom 1080.
            int top = 0;
            int right = 0;
            int bottom = 0;
            // モニター数分ループし、画面の左上と右下の座標を取得する
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                int leftLocal = screen.Bounds.Left;
                if (leftLocal < left)
                {
                    left = leftLocal;
                }
                int topLocal = screen.Bounds.Top;
                if (topLocal < top)
                {
                    top = topLocal;
                }
                int rightLocal = screen.Bounds.Right;
                if (rightLocal > right)
                {
                    right = rightLocal;
                }
                int bottomLocal = screen.Bounds.Bottom;
                if (bottomLocal > bottom)
                {
                    bottom = bottomLocal;
                }
            }



            // Set when the saved size does not fit the desktop. It then replaces both the saved
            // size and the saved position with defaults.
            bool isDefaultLayout = false;




            // A window whose right edge is at or before the desktop's left edge, or whose left
            // edge is at or past its right edge, is moved to x = 0. For example, winLeft 2000 with
            // right 1920 gives winLeft 0. A window that is only partly off-screen keeps its
            // position.
            if ((winLeft + width) <= left)
            {
                // ウィンドウサイズが表示範囲外の場合
                winLeft = 0;
            }
            else if (winLeft >= right)
            {
                // ウィンドウサイズが表示範囲外の場合
                winLeft = 0;
            }

            // The same test applies vertically. For example, winTop -900 with height 720 and top 0
            // gives a bottom edge of -180, which is above the desktop, so winTop becomes 0.
            if ((winTop + height) <= top)
            {
                // ウィンドウサイズが表示範囲外の場合
                winTop = 0;
            }
            else if (winTop >= bottom)
            {
                // ウィンドウサイズが表示範囲外の場合
                winTop = 0;
            }

            // ウィンドウサイズの決定
            if (width > maxWidth)
            {
                isDefaultLayout = true;
            }
            else if (height > maxHeight)
            {
                isDefaultLayout = true;
            }

            // An oversized width or height discards the saved position too: the window gets
            // 980x720, centered on screen. Otherwise the saved size and the checked position are
            // applied.
            if (isDefaultLayout)
            {
                // ウィンドウサイズを初期化
                this.Width = 980;
                this.Height = 720;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.Width = width;
                this.Height = height;
                this.Left = winLeft;
                this.Top = winTop;
            }


            // These events reach the Switch*Visible methods, which flip the matching anchorable
            // and write the resulting state back to the view model.
            this.MainViewModel.DeviceListVisibleChanged += this.MainViewModel_DeviceListVisibleChanged;
            this.MainViewModel.MessageLogVisibleChanged += this.MainViewModel_MessageLogVisibleChanged;
            this.MainViewModel.PropertyListVisibleChanged += this.MainViewModel_PropertyListVisibleChanged;
            this.MainViewModel.RFChartGrapherVisibleChanged += this.MainViewModel_RFChartGrapherVisibleChanged;
            this.MainViewModel.RFChartAnalyzerVisibleChanged += this.MainViewModel_RFChartAnalyzerVisibleChanged;
            this.MainViewModel.SpectrumAnalyzerVisibleChanged += this.MainViewModel_SpectrumAnalyzerVisibleChanged;
            this.MainViewModel.StatusViewerSimpleVisibleChanged += this.MainViewModel_StatusViewerSimpleVisibleChanged;
            this.MainViewModel.BCDWXViewerVisibleChanged += this.MainViewModel_BCDWXViewerVisibleChanged;

        }

        #endregion ウィンドウ関連のイベントハンドラ

        #region AvalonDock関連のイベントハンドラ

        /// <summary>
        ///  AvalonDockのレンダリング時のイベントハンドラ
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void DockingManager_Loaded(object sender, RoutedEventArgs e)
        {
            // Loadedにてロード済みの情報を設定する。
            if (this.MainViewModel != null)
            {
                // The view model is told AvalonDock has loaded before the saved arrangement is
                // applied.
                this.MainViewModel.OnAvalonDockLoaded();
            }

            // レイアウト復元
            bool parseErrorOccurred = false;
            // BackupLayout.xml holds the arrangement saved on close or when leaving detail mode. A
            // missing file does not count as an error; only a failed deserialize sets
            // parseErrorOccurred.
            this.RestoreLayoutFromXmlFile(this.BACKUP_LAYOUT_FILENAME, ref parseErrorOccurred);
            if (parseErrorOccurred)
            {
                // バックアップのレイアウト読み込みに失敗した場合は
                // 実行ディレクトリのデフォルトレイアウトを取得する。
                // (次回に正しいバックアップのレイアウトデータを保存した場合は, 上書きされるので、このパスは通らない)
                try
                {
                    // Recovery replaces the unreadable backup with a copy of NormalLayout.xml and
                    // then restores from it. File.Delete does nothing for a missing file, but a
                    // missing NormalLayout.xml makes File.Copy throw.
                    string srcPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.BACKUP_LAYOUT_FILENAME);
                    File.Delete(srcPath);
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.NORMAL_LAYOUT_FILENAME), srcPath);

                    // 初期表示モードにあわせる(最終デフォルト)
                    parseErrorOccurred = false;
                    this.RestoreLayoutFromXmlFile(this.BACKUP_LAYOUT_FILENAME, ref parseErrorOccurred);
                }
                catch (Exception ex)
                {
                    // Copy or read failures are only logged. The dock then stays as the failed
                    // restore left it.
                    Log.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Every caller combines these names with AppDomain.CurrentDomain.BaseDirectory, so both
        /// layout files live beside the executable.
        /// </summary>
        private readonly String NORMAL_LAYOUT_FILENAME = "NormalLayout.xml";
        private readonly String BACKUP_LAYOUT_FILENAME = "BackupLayout.xml";

        /// <summary>
        /// AvalonDockのウィンドウが変化した時の処理です。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント情報</param>
        private void Anchorable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsVisible changes are handled, and each anchorable's ContentId selects the
            // view-model flag to update. Unknown ids are ignored. The ContentId strings must match
            // those passed to GetLayoutAnchorable and those stored in the layout XML, because the
            // serializer matches content by ContentId.
            LayoutAnchorable targetElement = sender as LayoutAnchorable;
            if (e.PropertyName == "IsVisible")
            {
                switch (targetElement.ContentId)
                {
                    case "deviceListView":
                        this.MainViewModel.IsDeviceListVisible = targetElement.IsVisible;
                        break;
                    case "messageLogView":
                        this.MainViewModel.IsMessageLogVisible = targetElement.IsVisible;
                        break;
                    case "propertyListView":
                        this.MainViewModel.IsPropertyListVisible = targetElement.IsVisible;
                        break;
                    case "rfChartGrapherView":
                        this.MainViewModel.IsRFChartGrapherVisible = targetElement.IsVisible;
                        break;
                    case "rfChartAnalyzerView":
                        this.MainViewModel.IsRFChartAnalyzerVisible = targetElement.IsVisible;
                        break;
                    case "spectrumAnalyzerView":
                        this.MainViewModel.IsSpectrumAnalyzerVisible = targetElement.IsVisible;
                        break;
                    case "simpleStatusViewerView":
                        this.MainViewModel.IsSimpleStatusViewerVisible = targetElement.IsVisible;
                        break;
                    case "bcDwxViewerView":
                        this.MainViewModel.IsBCDWXViewerVisible = targetElement.IsVisible;
                        break;
                    default:
                        break;
                }
            }
        }


        #endregion

        #region メインビューモデルのイベントハンドラ

        /// <summary>
        /// Each handler in this region forwards a view-model visibility event to the toggle method
        /// for its pane.
        /// </summary>
        private void MainViewModel_DeviceListVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchDeviceListVisible();
        }
        private void MainViewModel_MessageLogVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchMessageLogVisible();
        }
        private void MainViewModel_PropertyListVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchPropertyListVisible();
        }
        private void MainViewModel_RFChartGrapherVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchRFChartGrapherVisible();
        }
        private void MainViewModel_RFChartAnalyzerVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchRFChartAnalyzerVisible();
        }
        private void MainViewModel_StatusViewerSimpleVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchStatusSimpleVisible();
        }
        private void MainViewModel_SpectrumAnalyzerVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchSpectrumAnalyzerVisible();
        }
        private void MainViewModel_BCDWXViewerVisibleChanged(object sender, EventArgs e)
        {
            this.SwitchBCDWXViewerVisible();
        }
        #endregion メインビューモデルのイベントハンドラ

        #region メインメニュー関連のイベントハンドラ

        /// <summary>
        /// デフォルトレイアウトメニュー(メニューバー)をクリック
        /// </summary>
        private void MenuDefaultLayout_Click(object sender, RoutedEventArgs e)
        {
            // Anchorable_PropertyChanged内で、ビューモデルの状態を更新しないようにする
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("deviceListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("messageLogView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("propertyListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("rfChartGrapherView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("rfChartAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("spectrumAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("simpleStatusViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("bcDwxViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));

            // With the observers detached, the window first returns to Normal so that the default
            // size and centered position apply to the visible window.
            this.WindowState = System.Windows.WindowState.Normal;

            // ウィンドウサイズを初期サイズに戻す
            this.Width = 980;
            this.Height = 720;

            // 画面の中央に配置する
            double left = SystemParameters.PrimaryScreenWidth;
            double top = SystemParameters.PrimaryScreenHeight;
            // Centers on the primary screen. On a 1920x1080 primary, Left = 960 - 490 = 470 and
            // Top = 540 - 360 = 180.
            this.Left = (left / 2) - (this.Width / 2);
            this.Top = (top / 2) - (this.Height / 2);

            // ひとまずデフォルトレイアウトのdetailStatusViewerViewを作成
            LayoutDocument layoutDocument = this.GetLayoutDocument("detailStatusViewerView");

            // The status document fetched above is kept across the deserialize so it can be put
            // back if NormalLayout.xml leaves the document pane empty. If that file is absent,
            // only the bounds and flags are reset and the pane arrangement stays as it is.
            string srcPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.NORMAL_LAYOUT_FILENAME);
            // ノーマルレイアウトがあれば復元
            if (File.Exists(srcPath))
            {
                // The serializer reads the whole NormalLayout.xml into DockingMgr, replacing the
                // current arrangement.
                XmlLayoutSerializer xmlLayoutSerializer = new XmlLayoutSerializer(this.DockingMgr);
                using (StreamReader reader = new StreamReader(srcPath))
                {
                    xmlLayoutSerializer.Deserialize(reader);
                }
            }

            // LayoutDocumentPaneがdetailStatusViewerViewを表示する状態になっているかチェック
            LayoutDocumentPane documentPane = this.GetLayoutDocumentPane();
            if (documentPane != null)
            {
                // An empty document pane gets the status document at index 0, so the main area
                // shows the status viewer after the reset.
                if (documentPane.ChildrenCount == 0)
                {
                    // LayoutDocumentPaneにLayoutDocumentが含まれていない
                    // LayoutDocumentPaneにLayoutDocumentを埋め込む
                    documentPane.InsertChildAt(0, layoutDocument);
                }
            }

            // Every visibility flag is set to true while the anchorable observers are still
            // detached.
            this.MainViewModel.IsDeviceListVisible = true;
            this.MainViewModel.IsStatusDetailShown = true;
            this.MainViewModel.IsMessageLogVisible = true;
            this.MainViewModel.IsPropertyListVisible = true;
            this.MainViewModel.IsRFChartGrapherVisible = true;
            this.MainViewModel.IsRFChartAnalyzerVisible = true;
            this.MainViewModel.IsSpectrumAnalyzerVisible = true;
            this.MainViewModel.IsSimpleStatusViewerVisible = true;
            this.MainViewModel.IsBCDWXViewerVisible = true;

            // Anchorable_PropertyChanged内で、ビューモデルの状態を更新するように戻す
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("deviceListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("messageLogView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("propertyListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("rfChartGrapherView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("rfChartAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("spectrumAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("simpleStatusViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("bcDwxViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));


            // デフォルトレイアウトの実行を通知する
            this.MainViewModel.OnDefaultLayoutExecuted();

        }

        #endregion メインメニュー関連のイベントハンドラ

        /// <summary>
        /// Any mouse press routed here asks the view model to run FreqEditCheck, which requires
        /// MainViewModel to be bound already.
        /// </summary>
        private void PrevMouseDownEvent(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.MainViewModel.FreqEditCheck();
        }

        #region Model表示モード関連

        /// <summary>
        ///  モードの変更
        /// </summary>
        /// <param name="newMode">新表示モード</param>
        private void ChangeDisplayMode(MainDisplay newMode)
        {
            // Detail mode restores the arrangement saved when detail mode was left, makes sure the
            // status document sits in the document pane, and moves the simple status anchorable
            // from the document pane into SubAnchorablePane. Any other mode first saves the
            // current arrangement, then closes the status document and places the simple status
            // view in the document pane.
            if (newMode == MainDisplay.Detail)
            {
                bool parseErrorOccurred = false;

                // Whatever the restore outcome, the steps below still place the status document.
                this.RestoreLayoutFromXmlFile(this.BACKUP_LAYOUT_FILENAME, ref parseErrorOccurred);

                // レイアウト
                LayoutDocument document = this.GetLayoutDocument("detailStatusViewerView");
                LayoutDocumentPane documentPane = this.GetLayoutDocumentPane();
                if (documentPane != null)
                {
                    // IndexOf below 0 means the document, which GetLayoutDocument may have just
                    // created, is not yet a child of the pane.
                    if (documentPane.Children.IndexOf(document) < 0)
                    {
                        documentPane.InsertChildAt(0, document);
                    }

                    LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("simpleStatusViewerView");
                    if (documentPane.Children.IndexOf(layoutAnchorable) >= 0)
                    {
                        // Close takes the anchorable out of the document pane, and adding it to
                        // SubAnchorablePane docks it there again. If that pane does not exist, the
                        // anchorable stays closed.
                        if (layoutAnchorable.CanClose)
                        {
                            layoutAnchorable.Close();
                            LayoutAnchorablePane anchorablePane = this.GetLayoutAnchorablePane("SubAnchorablePane");
                            if (anchorablePane != null)
                            {
                                anchorablePane.Children.Add(layoutAnchorable);
                            }
                        }
                    }
                }
            }
            else
            {
                // Saved before the document is closed, so BackupLayout.xml records the detail
                // arrangement that switching back to Detail restores.
                this.SaveLayoutToXmlFile(this.BACKUP_LAYOUT_FILENAME);

                // レイアウト
                LayoutDocument document = this.GetLayoutDocument("detailStatusViewerView", false);
                if (document != null)
                {
                    // 詳細表示モード用のステータスビューを閉じる
                    if (document.CanClose)
                    {
                        document.Close();
                    }
                }

                LayoutDocumentPane documentPane = this.GetLayoutDocumentPane();
                LayoutAnchorable simpleStatusLayoutAnchorable = this.GetLayoutAnchorable("simpleStatusViewerView");
                if (documentPane != null && simpleStatusLayoutAnchorable != null)
                {
                    // The simple status anchorable goes first in the document pane, in the slot
                    // the status document had.
                    documentPane.InsertChildAt(0, simpleStatusLayoutAnchorable);
                }
            }
        }



        #endregion Model表示モード関連

        #region サブペイン関連

        /// <summary>
        /// サブペイン表示切替
        /// </summary>
        private void SwitchStatusDetailVisible(bool isVisible)
        {
            // Showing gives the document pane the remaining space (1 star), inserts the status
            // document first, and sizes the sub pane to SubPaneHeightRatio of the dock height, for
            // example 0.4 x 600 = 240 pixels. Hiding closes the document, shrinks the document
            // pane to 0 star, and stretches the sub pane to the full height.
            LayoutDocumentPane layoutDocumentPane = this.GetLayoutDocumentPane();
            LayoutAnchorablePane layoutAnchorablePane = this.GetLayoutAnchorablePane("SubAnchorablePane");
            LayoutDocument document = this.GetLayoutDocument("detailStatusViewerView");

            // A missing pane, document or dock manager ends the switch with no change.
            // GetLayoutDocument creates the document when it is absent, so that check fails only
            // without a layout.
            if (layoutDocumentPane == null || layoutAnchorablePane == null || document == null || DockingMgr == null)
            {
                return;
            }

            double targetAvailableHeight = DockingMgr.ActualHeight;

            if (isVisible)
            {
                layoutDocumentPane.DockHeight = new GridLength(1, GridUnitType.Star);
                layoutDocumentPane.InsertChildAt(0, document);
                layoutAnchorablePane.DockHeight = new GridLength(this.SubPaneHeightRatio * targetAvailableHeight, GridUnitType.Pixel);
            }
            else
            {
                document.Close();
                layoutDocumentPane.DockHeight = new GridLength(0, GridUnitType.Star);
                // The ratio is recorded before the sub pane is stretched. For example, 180 / 600 =
                // 0.3, so showing again at the same height restores 180 pixels. With an
                // ActualHeight of 0 the double division gives Infinity or NaN instead of throwing.
                double currentDockHeight = layoutAnchorablePane.DockHeight.Value;
                this.SubPaneHeightRatio = currentDockHeight / targetAvailableHeight;
                layoutAnchorablePane.DockHeight = new GridLength(targetAvailableHeight, GridUnitType.Pixel);
            }
        }
        /// <summary>
        /// デバイスリスト表示切替
        /// </summary>
        private void SwitchDeviceListVisible()
        {
            // The toggle pattern shared by the Switch methods below: flip the anchorable's
            // IsVisible, then copy the value read back from the pane into the view model. A
            // missing anchorable leaves both unchanged. While observed, the IsVisible change also
            // reaches Anchorable_PropertyChanged, which writes the same value.
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("deviceListView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsDeviceListVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  Messageログ表示切替
        /// </summary>
        private void SwitchMessageLogVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("messageLogView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsMessageLogVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  プロパティリスト表示切替
        /// </summary>
        private void SwitchPropertyListVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("propertyListView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsPropertyListVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  RFChartGrapher表示切替
        /// </summary>
        private void SwitchRFChartGrapherVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("rfChartGrapherView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsRFChartGrapherVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  RFChartAnalyzer表示切替
        /// </summary>
        private void SwitchRFChartAnalyzerVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("rfChartAnalyzerView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsRFChartAnalyzerVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  SpectrumAnalyzer表示切替
        /// </summary>
        private void SwitchSpectrumAnalyzerVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("spectrumAnalyzerView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsSpectrumAnalyzerVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        /// Simpleビュー表示切替
        /// </summary>
        private void SwitchStatusSimpleVisible()
        {
            // The simple status anchorable is the one ChangeDisplayMode moves between the document
            // pane and SubAnchorablePane, so toggling it affects whichever place it is in now.
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("simpleStatusViewerView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsSimpleStatusViewerVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        ///  BCDWXビューの表示を切り替え
        /// </summary>
        private void SwitchBCDWXViewerVisible()
        {
            LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("bcDwxViewerView");
            if (layoutAnchorable != null)
            {
                layoutAnchorable.IsVisible = !layoutAnchorable.IsVisible;
                this.MainViewModel.IsBCDWXViewerVisible = layoutAnchorable.IsVisible;
            }
        }

        /// <summary>
        /// Hide RFChart View
        /// </summary>
        /// <param name="targetIsGrapher">RFGrapherView or RFAnalyzerView</param>
        private void HideRFChartView(bool targetIsGrapher)
        {
            // Forces the chart pane hidden rather than toggling it, and clears its flag. If the
            // anchorable is missing, nothing changes except the focus call below.
            if (targetIsGrapher)
            {
                LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("rfChartGrapherView");
                if (layoutAnchorable != null)
                {
                    layoutAnchorable.IsVisible = false;
                    this.MainViewModel.IsRFChartGrapherVisible = false;

                }
            }
            else
            {
                LayoutAnchorable layoutAnchorable = this.GetLayoutAnchorable("rfChartAnalyzerView");
                if (layoutAnchorable != null)
                {
                    layoutAnchorable.IsVisible = false;
                    this.MainViewModel.IsRFChartAnalyzerVisible = false;
                }
            }

            //Windowにフォーカスを置くことで、
            //フォーカスを失ってコントロールの状態が変わってしまう部分が更新される
            Focus();
        }
        #endregion サブペイン関連

        #region Windowの最大化非最大化切り替え

        /// <summary>
        ///  最大化非最大化切り替え
        /// </summary>
        private void SwitchMaximizeOrRestore()
        {
            // Only Normal goes to Maximized. Maximized and Minimized both go to Normal.
            this.WindowState = this.WindowState == System.Windows.WindowState.Normal ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal;
        }

        #endregion

        #region AvalonDockのレイアウト保存・復元



        /// <summary>
        /// AvalonDockのレイアウトをファイルに保存
        /// </summary>
        ///<param name="fileName">保存先のファイル名</param>
        private void SaveLayoutToXmlFile(string fileName)
        {
            // The file in the application base directory is overwritten. Only IOException is
            // caught and logged together with its inner exceptions. Other exceptions, such as
            // UnauthorizedAccessException from the StreamWriter, reach the caller.
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            XmlLayoutSerializer xmlLayoutSerializer = new XmlLayoutSerializer(this.DockingMgr);

            try
            {
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    xmlLayoutSerializer.Serialize(writer);
                }
            }
            catch (IOException e)
            {
                Log.ErrorFormat("Exception occurred. FilePath[{0}]", filePath);
                this.OutputExceptionLog(e, 0);
            }
        }

        /// <summary>
        /// 例外内容をログに出力する
        /// </summary>
        /// <param name="e">出力する例外</param>
        /// <param name="level">ネストの階層</param>
        private void OutputExceptionLog(Exception e, int level)
        {
            // Logs the level, message and stack trace, then recurses into InnerException with
            // level + 1. A chain of three exceptions therefore logs levels 0, 1 and 2.
            Log.ErrorFormat("Exception Level[{0}]", level);
            Log.ErrorFormat("Exception Message[{0}]", e.Message);
            Log.ErrorFormat("Exception StackTrace[{0}]", e.StackTrace);

            if (e.InnerException != null)
            {
                this.OutputExceptionLog(e.InnerException, level + 1);
            }
        }

        /// <summary>
        /// 指定のワークスペースファイルからAvalonDockレイアウトを復元
        /// </summary>
        /// <param name="fileName">復元するワークスペースファイル名</param>
        /// <param name="parseErrorOccurred">ワークスペース復元時に異常が発生したか否か</param>
        private void RestoreLayoutFromXmlFile(string fileName, ref bool parseErrorOccurred)
        {
            // The observers are detached so that IsVisible changes made by deserialization do not
            // reach the view model. The flags are instead recomputed from the loaded arrangement,
            // and the observers are reattached at the end whether the file was missing, loaded or
            // failed.
            parseErrorOccurred = false;
            // Anchorable_PropertyChanged内で、ビューモデルの状態を更新しないようにする
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("deviceListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("messageLogView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("propertyListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("rfChartGrapherView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("rfChartAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("spectrumAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("simpleStatusViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.UnobserveWeakly(this.GetLayoutAnchorable("bcDwxViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));

            // If there is no file at this path, the current arrangement is kept and
            // parseErrorOccurred stays false.
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

            // ファイルが存在する場合は読み込む
            if (File.Exists(filePath))
            {
                XmlLayoutSerializer xmlLayoutSerializer = new XmlLayoutSerializer(this.DockingMgr);
                using (StreamReader reader = new StreamReader(filePath))
                {
                    parseErrorOccurred = true; // 正常に復元できたときだけfalse
                    try
                    {
                        xmlLayoutSerializer.Deserialize(reader);

                        // ワークスペースの読み込み
                        parseErrorOccurred = false;

                        #region レイアウトに合わせてメニューの表示非表示状態を同期する

                        // Each flag is read from the just-loaded arrangement. An anchorable absent
                        // from it counts as hidden, and the detail flag depends only on whether
                        // the status document exists.
                        this.MainViewModel.IsStatusDetailShown = this.ExistsLayoutDocument("detailStatusViewerView");
                        this.MainViewModel.IsDeviceListVisible = this.GetLayoutAnchorable("deviceListView") != null && this.GetLayoutAnchorable("deviceListView").IsVisible;
                        this.MainViewModel.IsMessageLogVisible = this.GetLayoutAnchorable("messageLogView") != null && this.GetLayoutAnchorable("messageLogView").IsVisible;
                        this.MainViewModel.IsPropertyListVisible = this.GetLayoutAnchorable("propertyListView") != null && this.GetLayoutAnchorable("propertyListView").IsVisible;
                        this.MainViewModel.IsRFChartGrapherVisible = this.GetLayoutAnchorable("rfChartGrapherView") != null && this.GetLayoutAnchorable("rfChartGrapherView").IsVisible;
                        this.MainViewModel.IsRFChartAnalyzerVisible = this.GetLayoutAnchorable("rfChartAnalyzerView") != null && this.GetLayoutAnchorable("rfChartAnalyzerView").IsVisible;
                        this.MainViewModel.IsSpectrumAnalyzerVisible = this.GetLayoutAnchorable("spectrumAnalyzerView") != null && this.GetLayoutAnchorable("spectrumAnalyzerView").IsVisible;
                        this.MainViewModel.IsSimpleStatusViewerVisible = this.GetLayoutAnchorable("simpleStatusViewerView") != null && this.GetLayoutAnchorable("simpleStatusViewerView").IsVisible;
                        this.MainViewModel.IsBCDWXViewerVisible = this.GetLayoutAnchorable("bcDwxViewerView") != null && this.GetLayoutAnchorable("bcDwxViewerView").IsVisible;
                        #endregion
                    }
                    catch (Exception e)
                    {
                        // A failed deserialize is logged and leaves parseErrorOccurred true for
                        // the caller to act on.
                        Log.Error(e.ToString());
                    }
                }
            }

            // Anchorable_PropertyChanged内で、ビューモデルの状態を更新するように戻す
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("deviceListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("messageLogView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("propertyListView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("rfChartGrapherView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("rfChartAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("spectrumAnalyzerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("simpleStatusViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
            PropertyChangedEventHelper.ObserveWeakly(this.GetLayoutAnchorable("bcDwxViewerView"), new EventHandler<PropertyChangedEventArgs>(this.Anchorable_PropertyChanged));
        }

        #endregion

        #region ウィンドウの最大化時のサイズ調整

        /// <summary>
        ///  SourceInitializedイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // ウィンドウのハンドルを取得
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // Without an HwndSource no hook is installed, so there is no maximize tracking and no
            // min/max adjustment.
            HwndSource hwndSource = HwndSource.FromHwnd(handle);
            if (hwndSource == null)
            {
                return;
            }

            // 画面のサイズ情報を取得する処理を登録
            hwndSource.AddHook(new HwndSourceHook(this.WindowProc));
        }

        /// <summary>
        ///  画面のサイズ情報を取得する
        /// </summary>
        /// <param name="hwnd">hwnd</param>
        /// <param name="msg">msg</param>
        /// <param name="wParam">wParam</param>
        /// <param name="lParam">lParam</param>
        /// <param name="handled">handled</param>
        /// <returns>IntPtr</returns>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Watches two Win32 messages without setting handled and always returns zero, so
            // default processing continues. WM_SIZE (0x0005) records the maximized screen data,
            // and WM_GETMINMAXINFO (0x0024) adjusts the maximize limits.
            switch (msg)
            {
                case 0x0005:
                    // SIZE_MAXIMIZED
                    if (wParam.ToInt32() == 2)
                    {
                        // On maximize, MaxWidth/MaxHeight are capped at the working area of the
                        // window's monitor, which excludes the taskbar. The same size and the
                        // monitor's full bounds are kept for Window_Closing.
                        System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                        Rectangle workarea = screen.WorkingArea;
                        this.MaxWidth = workarea.Width;
                        this.MaxHeight = workarea.Height;

                        this.WidthForMaximize = this.MaxWidth;
                        this.HeightForMaximize = this.MaxHeight;
                        this.MaximizedScreenBounds = screen.Bounds;
                    }

                    break;
                case 0x0024:
                    this.WmGetMinMaxInfo(hwnd, lParam);
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Maximize時のウィンドウの幅
        /// </summary>
        private double WidthForMaximize { get; set; }

        /// <summary>
        /// Maximize時のウィンドウの高さ
        /// </summary>
        private double HeightForMaximize { get; set; }

        /// <summary>
        /// Maximize時に表示される画面矩形
        /// </summary>
        private System.Drawing.Rectangle MaximizedScreenBounds { get; set; }

        /// <summary>
        ///  ウィンドウサイズを調整する
        /// </summary>
        /// <param name="hwnd">hwnd</param>
        /// <param name="lParam">lParam</param>
        private void WmGetMinMaxInfo(System.IntPtr hwnd, System.IntPtr lParam)
        {
            // ディスプレイのサイズ取得
            MINMAXINFO minmaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // The maximized position is the working area's offset inside the monitor, and the
            // maximized size is the working area's size. A 1920x1080 monitor with a 40-pixel
            // bottom taskbar gives position (0,0) and size 1920x1040; a top taskbar gives position
            // (0,40).
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(hwnd);
            Rectangle workarea = screen.WorkingArea;

            minmaxInfo.ptMaxPosition.x = Math.Abs(workarea.Left - screen.Bounds.Left);
            minmaxInfo.ptMaxPosition.y = Math.Abs(workarea.Top - screen.Bounds.Top);
            minmaxInfo.ptMaxSize.x = Math.Abs(workarea.Right - workarea.Left);
            minmaxInfo.ptMaxSize.y = Math.Abs(workarea.Bottom - workarea.Top);

            // The edited structure is copied back into the buffer passed in lParam, which is where
            // the system reads the limits from.
            Marshal.StructureToPtr(minmaxInfo, lParam, true);
        }

        /// <summary>
        /// TheWindow_StateChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void TheWindow_StateChanged(object sender, EventArgs e)
        {
            // Leaving the maximized state removes the cap set in WindowProc, so a restored window
            // can again grow beyond the last working area.
            if (this.WindowState != System.Windows.WindowState.Maximized)
            {
                this.MaxWidth = double.PositiveInfinity;
                this.MaxHeight = double.PositiveInfinity;
            }
        }

        #endregion

        #region AvalonDockの検索メソッド

        /// <summary>
        ///  LayoutAnchorablePaneをリストから探す
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>LayoutAnchorablePane</returns>
        private LayoutAnchorablePane GetLayoutAnchorablePane(string name)
        {
            // Each lookup helper returns null (or false) while DockingMgr or its Layout is not
            // available, and otherwise scans every layout descendant in order.
            if (DockingMgr?.Layout?.Descendents() == null)
            {
                return null;
            }

            foreach (LayoutAnchorablePane l in DockingMgr.Layout.Descendents().OfType<LayoutAnchorablePane>())
            {
                // Matches on the pane's Name, not on a ContentId, and returns the first match.
                if (l.Name == name)
                {
                    return l;
                }
            }

            return null;
        }

        /// <summary>
        ///  LayoutDocumentPaneをリストから探す
        /// </summary>
        /// <returns>LayoutDocumentPane</returns>
        private LayoutDocumentPane GetLayoutDocumentPane()
        {
            if (DockingMgr?.Layout?.Descendents() == null)
            {
                return null;
            }

            IEnumerable<LayoutDocumentPane> layoutDocumentPanes = DockingMgr.Layout.Descendents().OfType<LayoutDocumentPane>();
            // Only the first document pane in descendant order is returned, even when the layout
            // holds several.
            if (layoutDocumentPanes != null && layoutDocumentPanes.Count() > 0)
            {
                return layoutDocumentPanes.ElementAt(0);
            }

            return null;
        }

        /// <summary>
        ///  LayoutDocumentをリストから探す
        /// </summary>
        /// <param name="contentId">ContentID</param>
        /// <param name="isCreateIfClosed">クローズしている場合は生成するかいなか</param>
        /// <returns>LayoutDocument</returns>
        private LayoutDocument GetLayoutDocument(string contentId, bool isCreateIfClosed = true)
        {
            // When no open document has contentId and isCreateIfClosed is true, a new document is
            // returned that is not attached to any pane. The created document is always the
            // detailStatusViewerView wrapping DetailStatusViewerView, and callers insert it
            // themselves.
            if (DockingMgr?.Layout?.Descendents() == null)
            {
                return null;
            }

            foreach (LayoutDocument l in DockingMgr.Layout.Descendents().OfType<LayoutDocument>())
            {
                if (l.ContentId == contentId)
                {
                    return l;
                }
            }

            if (isCreateIfClosed)
            {
                // 開かれていない場合は生成してありうる位置に配置しておく
                LayoutDocument document = new LayoutDocument();
                document.Title = "Status Viewer";
                // The status document cannot be floated, so it stays docked in the main window.
                document.CanFloat = false;
                document.ContentId = "detailStatusViewerView";
                document.Content = this.DetailStatusViewerView;
                return document;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        ///  LayoutDocument有無を探す
        /// </summary>
        /// <param name="contentId">ContentID</param>
        /// <returns>LayoutDocumentが存在するか否か</returns>
        private bool ExistsLayoutDocument(string contentId)
        {
            // Unlike GetLayoutDocument, this never creates a document, so RestoreLayoutFromXmlFile
            // can tell whether the status document came through the load.
            if (DockingMgr?.Layout?.Descendents() == null)
            {
                return false;
            }

            foreach (LayoutDocument l in DockingMgr.Layout.Descendents().OfType<LayoutDocument>())
            {
                if (l.ContentId == contentId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///  LayoutAnchorableをリストから探す
        /// </summary>
        /// <param name="contentId">ContentID</param>
        /// <returns>LayoutAnchorable</returns>
        private LayoutAnchorable GetLayoutAnchorable(string contentId)
        {
            if (DockingMgr?.Layout?.Descendents() == null)
            {
                return null;
            }

            // Returns the first anchorable whose ContentId matches. These ids are the same set
            // used by the toggles, the observers and Anchorable_PropertyChanged.
            foreach (LayoutAnchorable l in DockingMgr.Layout.Descendents().OfType<LayoutAnchorable>())
            {
                if (l.ContentId == contentId)
                {
                    return l;
                }
            }
            return null;
        }

        #endregion
        #region INotifyPropertyChangeの処理

        /// <summary>
        /// プロパティ変更通知イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///  プロパティ変更通知イベント処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // PropertyChangedイベントを発生させる
            if (PropertyChanged != null)
            {
                // Notifies listeners of this window's own properties, with the window as sender.
                // Nothing is sent when no handler is attached.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Log receives the layout save and restore errors; LogOP receives user operations such as
        /// the Exit menu entry. In a static initializer, GetCurrentMethod().DeclaringType is this
        /// class, so both loggers are created once for MainWindow.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
