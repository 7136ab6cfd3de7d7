/*
 * Provides the view models behind two RF chart monitors, the Analyzer and the Grapher, plus the
 * list item each shows for one chart material. Each monitor passes RFChartMonitorViewModel its own
 * display setting and sync-controls data manager, fetched from the locators by its identification
 * key. Each monitor also fills a different list through CreateMaterialItem: file items for the
 * Analyzer, receiver channel items for the Grapher. Both item types read the material's Title as a
 * type-specific title and subscribe to its property changes, re-raising their own change
 * notifications on the UI thread. For marks, the Analyzer always uses the graph's centre or
 * plot-start time and asks the user to confirm when not every content can take the mark; the
 * Grapher picks the time from the auto-scroll and capture state.
 */
using S = Sony.WirelessStudio;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels
{
    /*************************************************************************/

    internal class RFChartAnalyzerMonitorViewModel : RFChartMonitorViewModel
    {
        /*********************************************************************/

        internal RFChartAnalyzerMonitorViewModel(S.ModelInterfaces.IRFChartManager manager)
            : base(manager, 
                   Context.Instance.ModelLocator.GetInstance<S.ModelInterfaces.IRFChartDisplaySetting>(S.ModelInterfaces.Constants.RFChartIdentificationKeys.Analyzer),
                   Context.Instance.ModelLocator.GetInstance<S.ModelInterfaces.IOtherSetting>(),
                   Context.Instance.ViewModelLocator.GetInstance<DataSources.IRFChartSyncControlsDataManager>(S.ModelInterfaces.Constants.RFChartIdentificationKeys.Analyzer),
                   false)
        {
            // GraphViewModel is set up by the base constructor, so the title can only be assigned
            // here; the same activity title is reused as the caption of the confirmation box in
            // AddMarkAll.
            GraphViewModel.ActivityTitle = Activities.RFChartAnalyzerActivity.Title;
        }

        /*********************************************************************/

        public override bool FileListVisible { get { return true; } }
        /// <summary>
        /// The file list is bound to the base class's MaterialItems collection rather than a list
        /// of its own.
        /// </summary>
        public override object FileListItems { get { return MaterialItems; } }

        /*********************************************************************/

        public override bool IsAutoScrollShow { get { return false; } }

        /*********************************************************************/

        protected override object CreateMaterialItem(S.ModelInterfaces.IRFChartMaterial material)
        {
            //CreateMaterialItemの戻り値型をobjectとした理由は、
            //RFChartAnalyzerMonitorView.xamlで、SetterValueBindingによる
            //ListBoxItemのContentPropertyへのバインドを行その際に使用するバインド
            //式を引数によって切り替えるため。
            //復元処理コードはView側でバインド式の指定を行わなくて良いため、
            //ビルド時の静的型チェックが行われるRFChartFileListItemのままにして
            //いる。
            return new RFChartFileListItem() { 
                                                  Material = material,
                                                  IsSelectable = IsMainMonitor 
                                             };
        }

        /*********************************************************************/

        protected override void AddMark(string description)
        {
            // The time can be null; in that case the method returns without calling the manager,
            // so no mark is added.
            var markTime = GraphViewModel.GetGraphCenterTimeOrPlotStartTime();
            if (markTime.HasValue == false)
            {
                return;
            }

            // Only SelectedContent receives the mark; AddMarkAll is the path that marks every
            // content.
            Manager.AddMark(SelectedContent, description, markTime.Value);
        }

        /*********************************************************************/

        internal override void AddMarkAll(string description)
        {
            // Uses the same time source as AddMark, so for a given view state a single mark and a
            // mark on all contents land at the same time.
            var markTime = GraphViewModel.GetGraphCenterTimeOrPlotStartTime();
            if (markTime.HasValue == false)
            {
                return;
            }

            // When the manager reports that this time cannot be marked on every content, the user
            // is asked first; any answer but Yes cancels the whole operation, so no content
            // receives the mark at all.
            if (Manager.CanAddMarkToAllContents(markTime.Value) == false)
            {
                // Yes is the only reply that lets a partial marking go ahead.
                const System.Windows.MessageBoxResult Wanted = System.Windows.MessageBoxResult.Yes;
                // The box's reply is read from Result and compared with Wanted below; defaulting
                // to No means simply confirming the box does not add marks.
                var userChoise = new Messaging.OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "Marks might not be added to some graphs.\nDo you want to add marks?")
                    .Do(x => x.Caption = Activities.RFChartAnalyzerActivity.Title)
                    .Do(x => x.Image = System.Windows.MessageBoxImage.Question)
                    .Do(x => x.Button = System.Windows.MessageBoxButton.YesNo)
                    .Do(x => x.DefaultResult = System.Windows.MessageBoxResult.No)
                                                // 後々の操作時の対応も含めて
                                                // No をデフォで表示しておく方が
                                                // 良いかと判断。
                    .Send()
                    .Result;

                // No, or any other result the box may return, leaves every content unmarked.
                if (userChoise != Wanted)
                {
                    return;
                }
            }

            // Reached when every content can take the mark or the user accepted that some may not;
            // the manager is handed the time either way.
            Manager.AddMarkToAllContents(description, markTime.Value);
        }

        /*********************************************************************/
    }


    /*************************************************************************/

    internal class RFChartFileListItem : GalaSoft.MvvmLight.ViewModelBase
    {
        /*********************************************************************/
        /* フィールド定義                                                    */
        /*********************************************************************/

        private S.ModelInterfaces.IRFChartMaterial material;
        /// <summary>
        /// The current Material's title, cast to the analyzer title type; it is null when there is
        /// no material or its Title is of another type.
        /// </summary>
        private S.ModelInterfaces.IRFChartAnalyzerMaterialTitle materialTitle;
        /// <summary>
        /// Cached display text for the bound view, refreshed by UpdateFirstPart and
        /// UpdateSecondPart.
        /// </summary>
        private string firstPart;
        private string secondPart;

        /*********************************************************************/
        /* 公開メソッド                                                      */
        /*********************************************************************/

        internal RFChartFileListItem()
        {
        }

        /*********************************************************************/

        public override void Cleanup()
        {
            // Clearing Material runs OnMaterialChanged, which sets MaterialTitle to null and so
            // detaches the title handler before the base cleanup.
            Material = null;

            base.Cleanup();
        }

        /*********************************************************************/
        /* プロパティ定義                                                    */
        /*********************************************************************/

        /*****************************************************/

        public S.ModelInterfaces.IRFChartMaterial Material
        {
            get
            {
                return material;
            }
            set
            {
                // Reference comparison: assigning the same material again skips the title refresh
                // entirely.
                if (material != value)
                {
                    material = value;

                    // ハンドラのセット
                    OnMaterialChanged();
                }
            }
        }

        /*****************************************************/

        private void OnMaterialChanged()
        {
            // The title is read only when Material is assigned; if the material later swaps its
            // Title object, this item keeps showing the old one until Material is set again.
            if (Material != null)
            {
                // The as-cast yields null for a title of another type, and the item then behaves
                // as if there were no title.
                MaterialTitle = Material.Title as S.ModelInterfaces.IRFChartAnalyzerMaterialTitle;
            }
            else
            {
                MaterialTitle = null;
            }
        }

        /*****************************************************/

        private S.ModelInterfaces.IRFChartAnalyzerMaterialTitle MaterialTitle
        {
            get
            {
                return materialTitle;
            }
            set
            {
                // Skipping an unchanged title prevents subscribing the same handler twice.
                if (materialTitle != value)
                {
                    // The old title is unobserved before the field is replaced, so it can no
                    // longer update this item; the new one is observed only after the field holds
                    // it.
                    S.Toolkit.PropertyChangedEventHelper.Unobserve(materialTitle, MaterialTitle_PropertyChanged);
                    materialTitle = value;
                    S.Toolkit.PropertyChangedEventHelper.Observe(materialTitle, MaterialTitle_PropertyChanged);

                    // ハンドラのセット
                    OnMaterialTitleChanged();
                }
            }
        }

        /*****************************************************/

        private void OnMaterialTitleChanged()
        {
            // A new title object brings new values, so both parts are refreshed together; each
            // setter raises a notification only if its text actually changed.
            UpdateFirstPart();
            UpdateSecondPart();
        }

        /*****************************************************/

        public string FirstPart
        {
            get { return firstPart; }
            set
            {
                // Strings compare by value, so rewriting identical text raises no notification.
                if (firstPart != value)
                {
                    firstPart = value;
                    RaisePropertyChanged(nameof(FirstPart));
                }
            }
        }

        /*****************************************************/

        public string SecondPart
        {
            get { return secondPart; }
            set
            {
                if (secondPart != value)
                {
                    secondPart = value;
                    RaisePropertyChanged(nameof(SecondPart));
                }
            }
        }

        /*****************************************************/

        public bool IsSelectable { get; set; }

        /*********************************************************************/
        /* プライベートメソッド定義                                          */
        /*********************************************************************/

        private void UpdateFirstPart()
        {
            // With no title, the null-conditional passes null on to ValueOrEmpty.
            FirstPart = Utilities.StringUtility.ValueOrEmpty(MaterialTitle?.FirstPart);
        }

        /*****************************************************/

        private void UpdateSecondPart()
        {
            SecondPart = Utilities.StringUtility.ValueOrEmpty(MaterialTitle?.SecondPart);
        }

        /*********************************************************************/
        /* プロパティ変更通知へのリアクション                                */
        /*********************************************************************/

        private void MaterialTitle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Title changes may be raised off the UI thread; CheckBeginInvokeOnUI runs the update
            // directly when already on the UI dispatcher and queues it there otherwise, so bound
            // views are only touched from the UI thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The title's property names are matched against this item's own names, for
                // example "FirstPart", so this relies on the title using the same names; any other
                // name is ignored, including a null or empty name meaning "all properties".
                switch (e.PropertyName)
                {
                    case nameof(FirstPart):
                        {
                            UpdateFirstPart();
                            break;
                        }

                    case nameof(SecondPart):
                        {
                            UpdateSecondPart();
                            break;
                        }
                }
            });
        }

        /*****************************************************/
    }


    /*************************************************************************/
    /* Class Summary                                                         */
    /*************************************************************************/
    /// <summary>
    /// RFChartwindowビューモデルクラス。
    /// </summary>
    public class RFChartGrapherMonitorViewModel : RFChartMonitorViewModel
    {
        #region メンバ

        /*********************************************************************/
        /* コンストラクタ                                                    */
        /*********************************************************************/

        public RFChartGrapherMonitorViewModel(S.ModelInterfaces.IRFChartManager manager)
            : base(manager, 
                   Context.Instance.ModelLocator.GetInstance<S.ModelInterfaces.IRFChartDisplaySetting>(S.ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher),
                   Context.Instance.ModelLocator.GetInstance<S.ModelInterfaces.IOtherSetting>(),
                   Context.Instance.ViewModelLocator.GetInstance<DataSources.IRFChartSyncControlsDataManager>(S.ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher),
                   true)
        {
            // The Grapher counterpart of the Analyzer's title setup: it is assigned after the base
            // constructor has created GraphViewModel.
            GraphViewModel.ActivityTitle = Activities.RFChartGrapherActivity.Title;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 受信チャンネル一覧が表示可能かどうかを取得します。
        /// </summary>
        /// <value>
        /// 受信チャンネル一覧が表示可能の場合、<c>true</c> 。不可能の場合、<c>false</c> 。
        /// </value>
        public override bool ReceiverChannelListVisible { get { return true; } }
        /// <summary>
        /// The receiver channel list is bound to the same base MaterialItems collection, filled
        /// here with RFChartReceiverChannelItem objects.
        /// </summary>
        public override object ReceiverChannelListItems { get { return MaterialItems; } }

        #endregion

        #region RFChartGrapherプロパティ

        /// <summary>
        /// 自動スクロールが表示可能かどうかを取得します。
        /// </summary>
        /// <value>
        /// 自動スクロールが表示可能の場合、<c>true</c> 。不可能の場合、<c>false</c>
        /// </value>
        public override bool IsAutoScrollShow { get { return true; } }

        #endregion
        #region メソッド

        /*************************************************************************/
        /* Method Summary                                                        */
        /*************************************************************************/
        /// <summary>
        /// マテリアルアイテムを作成します。
        /// </summary>
        /// <returns>マテリアルアイテムインスタンス。</returns>
        protected override object CreateMaterialItem(S.ModelInterfaces.IRFChartMaterial material)
        {
            //CreateMaterialItemの戻り値型をobjectとした理由は、
            //RFChartAnalyzerMonitorView.xamlで、SetterValueBindingによる
            //ListBoxItemのContentPropertyへのバインドを行その際に使用するバインド
            //式を引数によって切り替えるため。
            //復元処理コードはView側でバインド式の指定を行わなくて良いため、
            //ビルド時の静的型チェックが行われるRFChartReceiverChannelItemのままに
            //している。

            return new RFChartReceiverChannelItem() { 
                                                        Material = material,
                                                        IsSelectable = IsMainMonitor 
                                                      };
        }

        /*********************************************************************/

        protected override void AddMark(string description)
        {
            // GetMarkTime returns null when the manager is not a grapher manager or no time is
            // available, and then nothing is marked.
            var markTime = GetMarkTime();
            if (markTime.HasValue == false)
            {
                return;
            }

            Manager.AddMark(SelectedContent, description, markTime.Value);
        }

        /*********************************************************************/

        internal override void AddMarkAll(string description)
        {
            // Unlike the Analyzer, there is no check of whether every content can take the mark
            // and no confirmation box.
            var markTime = GetMarkTime();
            if (markTime.HasValue == false)
            {
                return;
            }

            Manager.AddMarkToAllContents(description, markTime.Value);
        }

        /*********************************************************************/

        private System.DateTime? GetMarkTime()
        {
            // The cast comes first, so a manager of any other type yields no mark time whatever
            // the auto-scroll or capture state.
            var manager = Manager as S.ModelInterfaces.IRFChartGrapherManager;
            if (manager == null)
            {
                return null;
            }

            // Traced cases: auto-scroll on gives the last sample time; auto-scroll off while
            // capturing with a blank width of, say, 10 also gives the last sample time; with a
            // blank width of 0, or when not capturing, the graph's centre or plot-start time is
            // used.
            if (GraphViewModel.AutoScrollEnabled)
            {
                //自動スクロール有効の場合は、最後の受信データの時刻
                return GraphViewModel.GetLastSampleDateTime();
            }
            else
            {
                //現状表示の場合での対応

                if (manager.IsCapturing
                 && GraphViewModel.GetBlankAreaWidth() > 0)
                {
                    //キャプチャ中の最終受信時刻より右側が空白エリアの
                    //場合は、最終受信時刻

                    return GraphViewModel.GetLastSampleDateTime();
                }
                else
                {
                    //非キャプチャ中、 もしくは、
                    //キャプチャ中で最終受信時刻より右側に空白エリアがない
                    //場合は、グラフ中心の時刻

                    return GraphViewModel.GetGraphCenterTimeOrPlotStartTime();
                }
            }
        }

        #endregion
    }


    /*************************************************************************/
    /* Class Summary                                                         */
    /*************************************************************************/
    /// <summary>
    /// RFChartwindow受信チャンネル項目クラス。
    /// </summary>
    public class RFChartReceiverChannelItem : GalaSoft.MvvmLight.ViewModelBase
    {
        #region メンバ

        /// <summary>
        /// Holds the bound material; its title is kept separately below so the subscription can be
        /// moved when the title changes.
        /// </summary>
        S.ModelInterfaces.IRFChartMaterial material;
        /// <summary>
        /// Null when there is no material or its Title is not the grapher title type.
        /// </summary>
        S.ModelInterfaces.IRFChartGrapherMaterialTitle materialTitle;

        /*********************************************************************/
        /* コンストラクタ                                                    */
        /*********************************************************************/

        internal RFChartReceiverChannelItem()
        {
        }

        #endregion

        #region 公開メソッド

        /*************************************************************************/
        /* Method Summary                                                        */
        /*************************************************************************/
        /// <summary>
        /// クリーンアップを行います。
        /// </summary>
        public override void Cleanup()
        {
            // Clearing Material runs OnMaterialChanged, which sets MaterialTitle to null and so
            // unobserves the title before the base cleanup.
            Material = null;
            S.Toolkit.PropertyChangedEventHelper.Unobserve(MaterialTitle, MaterialTitle_PropertyChanged);

            base.Cleanup();
        }

        #endregion

        #region プロパティ

        /*************************************************************************/
        /* Property Summary                                                      */
        /*************************************************************************/
        /// <summary>
        /// マテリアルを取得/設定します。
        /// </summary>
        public S.ModelInterfaces.IRFChartMaterial Material
        {
            get
            {
                return material;
            }
            set
            {
                if (material != value)
                {
                    material = value;

                    // ハンドラのセット
                    OnMaterialChanged();
                }
            }
        }

        /*********************************************************************/

        /// <summary>
        /// マテリアルタイトルを取得/設定します。
        /// </summary>
        S.ModelInterfaces.IRFChartGrapherMaterialTitle MaterialTitle
        {
            get
            {
                return materialTitle;
            }
            set
            {
                // Skipping an unchanged title prevents subscribing the same handler twice.
                if (materialTitle != value)
                {
                    // The old title is unobserved before the field is replaced, so it can no
                    // longer update this item.
                    S.Toolkit.PropertyChangedEventHelper.Unobserve(materialTitle, MaterialTitle_PropertyChanged);
                    materialTitle = value;
                    S.Toolkit.PropertyChangedEventHelper.Observe(materialTitle, MaterialTitle_PropertyChanged);

                    // ハンドラのセット
                    OnMaterialTitleChanged();
                }
            }
        }

        /*********************************************************************/

        /// <summary>
        /// 連番を取得します。
        /// </summary>
        public int SequenceNumber { get { return MaterialTitle?.SequenceNumber ?? -1;   } }

        /*********************************************************************/

        /// <summary>
        /// 受信チャンネル名を取得します。
        /// </summary>
        public string ReceiverChannelName { get { return MaterialTitle?.ReceiverChannelName ?? string.Empty; } }

        /*********************************************************************/

        /// <summary>
        /// 送信機名称を取得します。
        /// </summary>
        public string TransmitterName { get { return MaterialTitle?.TransmitterName ?? string.Empty; } }
        
        /*********************************************************************/

        /// <summary>
        /// 選択可能かどうかを取得/設定します。
        /// </summary>
        public bool IsSelectable { get; set; }          //RFChartGrapher用なので未使用

        #endregion

        #region プライベートメソッド

        /*************************************************************************/
        /* Method Summary                                                        */
        /*************************************************************************/
        /// <summary>
        /// マテリアルの変更を行います。
        /// </summary>
        private void OnMaterialChanged()
        {
            // The title is read only when Material is assigned; a later change of the material's
            // Title object is not followed.
            if (Material != null)
            {
                // The as-cast yields null for a title of another type, so the display properties
                // fall back to -1 and empty strings.
                MaterialTitle = Material.Title as S.ModelInterfaces.IRFChartGrapherMaterialTitle;
            }
            else
            {
                MaterialTitle = null;
            }
        }

        /*********************************************************************/

        /// <summary>
        /// マテリアルタイトルの変更を行います。
        /// </summary>
        private void OnMaterialTitleChanged()
        {
            // The three properties are computed from MaterialTitle and have no setters, so all of
            // them are announced here whenever the title object is replaced.
            RaisePropertyChanged(nameof(SequenceNumber));
            RaisePropertyChanged(nameof(ReceiverChannelName));
            RaisePropertyChanged(nameof(TransmitterName));
        }

        /*********************************************************************/
        /* プロパティ変更通知へのリアクション                                */
        /*********************************************************************/

        private void MaterialTitle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Title notifications may come from another thread; CheckBeginInvokeOnUI moves the
            // change notification onto the UI dispatcher.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only names matching this item's own properties are relayed, so the title must
                // use the same names; other names, including a null or empty name, are ignored.
                switch (e.PropertyName)
                {
                    case nameof(SequenceNumber):
                        {
                            RaisePropertyChanged(nameof(SequenceNumber));
                            break;
                        }

                    case nameof(ReceiverChannelName):
                        {
                            RaisePropertyChanged(nameof(ReceiverChannelName));
                            break;
                        }

                    case nameof(TransmitterName):
                        {
                            RaisePropertyChanged(nameof(TransmitterName));
                            break;
                        }
                }
            });
        }

        #endregion
    }
}
