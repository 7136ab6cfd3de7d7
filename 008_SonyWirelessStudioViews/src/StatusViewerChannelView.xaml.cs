/*
 * A WPF user control for one channel row that shows or hides its left and right parts according to
 * IsActive and adds a prefix-filtered drop-down list (the SearchList popup holding
 * SearchDetectList) under the frequency text box. Typing filters the list and opens or closes the
 * popup. Up/Down keys and mouse hover move a highlighted index (freqListIndex), while Return or a
 * click copies the highlighted entry into the box. The highlight exists only as an item
 * background, so each handler repaints the old index with CommonMenuColor before painting the new
 * one with CommonSelectedGridRowColor. Focus, read-only and pointer-over-list state is shared with
 * the StatusViewerChannelViewModelDetail data context.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Sony.WirelessStudio.ViewModels;
using System.Windows.Interactivity;

namespace Sony.WirelessStudio.Views {
    /// <summary>
    /// StatusViewerChannelView.xaml の相互作用ロジック
    /// </summary>
    public partial class StatusViewerChannelView : UserControl
    {
        /// <summary>
        /// Set by an arrow-key move while the pointer is over the list, so that the MouseEnter
        /// raised when ScrollIntoView slides an item under the pointer is skipped once instead of
        /// moving the highlight.
        /// </summary>
        private bool freqListScroll;
        /// <summary>
        /// Index into SearchDetectList.Items of the highlighted entry, with -1 meaning none; the
        /// handlers index Items with it whenever it is not -1.
        /// </summary>
        private int freqListIndex = -1;
        /// <summary>
        /// Last box text handled by the TextChanged logic; if the text has not changed, the
        /// highlight is repainted instead of being reset to the top.
        /// </summary>
        private string scrollTempFreq = "";

        public StatusViewerChannelView()
        {
            InitializeComponent();

            // Hides both parts for the default IsActive of false, since the change callback does
            // not run for a default value.
            UpdateUI();

            //バインディングターゲット変更後に配置完了させる処理。
            SearchList.Opened += SearchList_Opened;
            // The one-shot Opened handler closes the popup again, so the control starts with the
            // popup closed.
            SearchList.IsOpen = true;

            //XAMLのInitializeComponent()処理終了後に学す。XAML宣言順序の制限へ対処するため
            this.Loaded += (c, d) => {
                SearchDetectList.MouseLeftButtonDown += ListBoxItem_PreviewMouseLeftButtonDown;
                
                // On each text change the handler either clears the filter, treats text containing
                // "MHz" as a finished value, or filters by prefix and shows the popup when
                // anything matches.
                chFreqTextBox.TextChanged += (e, l) =>
                {
                    // Empty text with the popup closed removes filtering, so the next opening
                    // lists every entry.
                    if((SearchList.IsOpen == false) &&
                    String.IsNullOrEmpty(chFreqTextBox.Text)){
                        //全件表示
                        SearchDetectList.Items.Filter = (obj) => { return true; };
                        return;
                    }
                    //一致検索された？
                    if (chFreqTextBox.Text.Contains("MHz") == true)
                    {
                        //一致検索でテキスト変わった場合は何もしない
                        SearchList.IsOpen = false;
                        // A value containing "MHz" is not used as a search prefix, so the list is
                        // not refiltered.
                        scrollTempFreq = chFreqTextBox.Text;
                        return;
                    }

                        //絞り込み
                    SearchDetectList.Items.Filter = (obj) => {
                        //リストアイテムに変換
                        if(!(obj is ListBoxItem)){
                            // Entries that are not ListBoxItem always pass the filter.
                            return true;
                        }
                        // Example: text "47" keeps an entry starting "470" and drops one starting
                        // "512". Evaluating the filter also resets every entry's background, which
                        // wipes any highlight; this is why the unchanged-text branch below
                        // repaints freqListIndex.
                        bool hit = ((obj as ListBoxItem).Content as string).StartsWith(chFreqTextBox.Text);
                        (obj as ListBoxItem).Background = (System.Windows.Media.Brush)FindResource("CommonMenuColor");//全てを全背景色に変更
                        return hit;
                    };
                    //絞り込み開始
                    if (SearchDetectList.Items.Count == 0){
                        // With no match, the highlight is dropped and the popup is hidden.
                        freqListIndex = -1;
                        SearchList.IsOpen = false;
                    }
                    else{
                        // Sizes the list two pixels narrower than the row's grid.
                        SearchDetectList.Width = MainGrid.ActualWidth - 2;
                        SearchList.IsOpen = true;

                        if (chFreqTextBox.Text != ""){
                            // New text means a different filtered set, so the old index is cleared
                            // and the list scrolls back to its first entry.
                            if (scrollTempFreq != chFreqTextBox.Text){
                                freqListIndex = -1;
                                SearchDetectList.ScrollIntoView(SearchDetectList.Items[0]);
                            }
                            else{
                                //色変更しなかった場合に面倒だが選択色に戻す
                                if (freqListIndex >= 0){
                                    (SearchDetectList.Items[freqListIndex] as ListBoxItem)
                                        .Background = (System.Windows.Media.Brush)this.FindResource("CommonSelectedGridRowColor");

                                }
                            }
                            // Remember this text so that the next identical TextChanged keeps the
                            // highlight.
                            scrollTempFreq = chFreqTextBox.Text;
                        }
                    }
                };

            };
        }

        void SearchList_Opened(object sender, EventArgs e)
        {
            // Unsubscribes first, so only the opening made by the constructor is undone; later
            // openings caused by typing stay open.
            SearchList.Opened -= SearchList_Opened;
            SearchList.IsOpen = false;
        }



        //----  Property

        //  IsActive
        public bool IsActive
        {
            // Set from outside the control, usually through a binding; every change calls UpdateUI
            // through OnIsActiveChanged.
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(StatusViewerChannelView),
                new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsActiveChanged)));

        /// <summary>
        /// アクティブフラグ更新
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StatusViewerChannelView control = d as StatusViewerChannelView;
            // Ignores objects that are not this control type.
            if (control == null) return;

            control.UpdateUI();
        }

        //  IsTBFocus
        public bool IsTBFocus
        {
            get { return (bool)GetValue(IsTBFocusProperty); }
            set { SetValue(IsTBFocusProperty, value); }
        }
        public static readonly DependencyProperty IsTBFocusProperty =
            DependencyProperty.Register("IsTBFocus", typeof(bool), typeof(StatusViewerChannelView),
                new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsTBFocusChanged)));

        /// <summary>
        /// Follows the view model's IsTBFocus: true gives the frequency box the focus; false writes
        /// the box's text to FrequencyView, which the view model applies only while it has set
        /// FreqUpdateFlag (Return, TBEnterCommand) and otherwise drops; the box then reads
        /// FrequencyView back, so Escape (TBEscCommand) shows the frequency again.
        /// </summary>
        static void OnIsTBFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StatusViewerChannelView control = d as StatusViewerChannelView;
            if (control == null) return;

            if ((bool)e.NewValue) {
                control.chFreqTextBox.Focus();
            }
            else {
                BindingExpression frequencyText = control.chFreqTextBox.GetBindingExpression(TextBox.TextProperty);
                frequencyText?.UpdateSource();
                frequencyText?.UpdateTarget();
            }
        }

        /// <summary>
        /// UI表示更新
        /// </summary>
        void UpdateUI() {
            // Hidden rather than Collapsed keeps the parts' layout space, so the row keeps its
            // size while inactive.
            Visibility visibillity = IsActive ? Visibility.Visible : Visibility.Hidden;
            LeftPart.Visibility = visibillity;
            RightPart.Visibility = visibillity;
        }

        /// <summary>
        /// テキストフォーカスアウト
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            // A read-only box skips this block, and only the command below runs.
            if (((TextBox)sender).IsReadOnly == false){
                ((TextBox)sender).BorderThickness = new Thickness(0);

                ((TextBox)sender).SelectionLength = 0;  // 選択範囲文字数を初期化

                var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                if (viewModel != null)
                {
                    // The view model decides whether leaving the box should close the popup; if
                    // so, FreqUpdateFlag is also cleared, so the pending text is not applied.
                    if (viewModel.freqListCloseChack()){
                        SearchList.IsOpen = false;
                        viewModel.FreqUpdateFlag = false;
                    }
                }
            }
            // Run after the lines above, which read IsReadOnly before the command sets IsFreqRO:
            // it ends the row's edit (IsTBFocus false, so the typed text not applied by Return is
            // dropped) unless the frequency list is entered.
            (this.DataContext as StatusViewerChannelViewModelDetail)?.TBLostFocusCommand.Execute(null);
        }


        /// <summary>
        /// テキストフォーカスイン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
            if (((TextBox)sender).IsReadOnly == false) {
                // Resetting Text to "" and back raises TextChanged twice and reruns the filter on
                // the same text; the caret is then placed at the end.
                var tempText = ((TextBox)sender).Text;
                ((TextBox)sender).Text = ""; //一度初期化（再選択時に全テキストを選択状態にする）
                ((TextBox)sender).Text = tempText;
                ((TextBox)sender).Select(tempText.Length, 0);
                ((TextBox)sender).BorderThickness = new Thickness(1);

                var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                // While the pointer is over the list (focus returns here through
                // ListBox_GotFocus), the caret stays at the end instead of all text being
                // selected.
                if ((viewModel != null)&& !viewModel.IsFreqListEntered){
                    ((TextBox)sender).SelectAll();
                }

            }
        }

        /// <summary>
        /// Picks an entry with the mouse: the entry is written into the box, the popup is closed,
        /// and the view model is set so that the box is focusable, focused and editable.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e){
            if (sender is ListBoxItem){
                var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                if (viewModel != null){
                    // Cleared before the text is written, so by the flag's role described at
                    // OnIsTBFocusChanged the chosen text waits for Return before it is applied.
                    viewModel.FreqUpdateFlag = false;

                    string str = (string)(sender as ListBoxItem).Content;

                    chFreqTextBox.Text = "";//一度初期化（再選択時に全テキストを選択状態にする）
                    // This assignment raises TextChanged, which refilters the list or, for text
                    // containing "MHz", keeps the popup closed.
                    chFreqTextBox.Text = str;
                    chFreqTextBox.SelectAll();

                    //リストをクリック需要も意味なく一致検索型の挙動なので、色を再設定し、ウィンドウを閉じる。
                    (sender as ListBoxItem).Background = (System.Windows.Media.Brush)this.FindResource("CommonMenuColor");

                    SearchList.IsOpen = false;
                    // The popup is closed, so the highlight index is reset for the next opening.
                    freqListIndex = -1;

                    chFreqTextBox.BorderThickness = new Thickness(1);
                    viewModel.TBFocusable = true;
                    // If the value changes, OnIsTBFocusChanged moves keyboard focus into the box.
                    viewModel.IsTBFocus = true;
                    viewModel.IsFreqRO = false;
                }
                // Marks the click as handled so it does not route further up the tree.
                e.Handled = true;
            }
        }

        private void ListBoxItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e){
            e.Handled = true;
        }

        /// <summary>
        /// Up/Down move the highlight inside the open popup, Return accepts it, and Escape clears
        /// IsFreqListEntered; every other key passes to the box untouched.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e){
            if (e.Key == Key.Down){
                //リスト表示中ならカーソルでリストを移動・リスト非表示中なら無視
                if (SearchList.IsOpen){
                    //上から選択の移動中
                    if (freqListIndex < 0){
                        // The first Down highlights the top entry. Example with three entries: -1
                        // → 0 → 1 → 2, and further presses stay at 2.
                        freqListIndex = 0;
                    }
                    //下まで行った場合は無視
                    else{
                        if (freqListIndex == (SearchDetectList.Items.Count - 1)){
                            e.Handled = true;
                            return;
                        }
                        //最初以外
                        ((ListBoxItem)SearchDetectList.Items[freqListIndex]).Background
                            = (System.Windows.Media.Brush)this.FindResource("CommonMenuColor");
                        // The previous entry was repainted to the normal colour just above, so
                        // only the new index gets the selected colour below.
                        freqListIndex++;

                    }

                    (SearchDetectList.Items[freqListIndex] as ListBoxItem).Background
                        = (System.Windows.Media.Brush)this.FindResource("CommonSelectedGridRowColor");
                    SearchDetectList.ScrollIntoView(SearchDetectList.Items[freqListIndex]);
                    
                    //ScrollIntoViewを発火させたくない場合のfreq変数維持トラップ
                    var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                    if ((viewModel != null) && viewModel.IsFreqListEntered){
                        // The pointer is over the list, so the scroll may raise MouseEnter on
                        // whatever item slides beneath it; this flag makes that one event be
                        // ignored.
                        freqListScroll = true;
                    }
                }
                // Arrow keys are always handled, even with the popup closed, so they never move
                // the caret in the box.
                e.Handled = true;
                return;
            }else if (e.Key == Key.Up){
                //リスト表示中ならカーソルでリストを移動・リスト非表示中なら無視
                if (SearchList.IsOpen){
                    //上から選択の移動中
                    if (freqListIndex < 0){
                        // The first Up also starts at the top entry, not the bottom.
                        freqListIndex = 0;
                    }
                    //上まで行った場合は無視
                    else{
                        if (freqListIndex == 0) {
                            e.Handled = true;
                            return;
                        }
                        //最初以外
                        ((ListBoxItem)SearchDetectList.Items[freqListIndex]).Background
                            = (System.Windows.Media.Brush)this.FindResource("CommonMenuColor");
                        freqListIndex--;

                    }

                    (SearchDetectList.Items[freqListIndex] as ListBoxItem).Background
                        = (System.Windows.Media.Brush)this.FindResource("CommonSelectedGridRowColor");
                    SearchDetectList.ScrollIntoView(SearchDetectList.Items[freqListIndex]);

                    //ScrollIntoViewを発火させたくない場合のfreq変数維持トラップ
                    var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                    if ((viewModel != null) && viewModel.IsFreqListEntered){
                        freqListScroll = true;
                    }
                }
                e.Handled = true;
                return;
            }else if (e.Key == Key.Return) {
                // With a highlighted entry, Return copies it in and is swallowed; with none, the
                // popup closes and the key is left unhandled for further processing.
                if (freqListIndex != -1){
                    var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                    if (viewModel != null){
                        //キーをエンターを押したときの挙動
                        string str = (string)(SearchDetectList.Items[freqListIndex] as ListBoxItem).Content;

                        // As in the click handler, blanking and rewriting the text reruns
                        // TextChanged before all text is selected.
                        chFreqTextBox.Text = "";//一度初期化（再選択時に全テキストを選択状態にする）
                        chFreqTextBox.Text = str;
                        chFreqTextBox.SelectAll();

                        //リストをクリック需要も意味なく一致検索型の挙動なので、色を再設定し、ウィンドウを閉じる。

                        SearchList.IsOpen = false;
                        // Cleared after closing, so the next popup opening starts with no
                        // highlight.
                        freqListIndex = -1;
                    }
                    e.Handled = true;
                    return;
                }else{
                    //リストに選択アイテムが無い場合→通常時，リターンキー押下で終了
                    SearchList.IsOpen = false;
                }
                
            }else if (e.Key == Key.Escape){
                var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
                if (viewModel != null){
                    // Only the flag is cleared; the key is not marked handled.
                    viewModel.IsFreqListEntered = false;
                } 
            }
        }

        private void ListBox_MouseEnter(object sender, MouseEventArgs e){
            var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
            if (viewModel != null){
                // Read by TextBox_GotFocus and the arrow-key handlers to tell whether the pointer
                // is over the list.
                viewModel.IsFreqListEntered = true;
            }
        }

        private void ListBox_MouseLeave(object sender, MouseEventArgs e){
            var viewModel = this.DataContext as StatusViewerChannelViewModelDetail;
            if (viewModel != null){
                viewModel.IsFreqListEntered = false;
            }
        }

        /// <summary>
        /// Hovering moves the highlight: the old index is repainted to the normal colour, resynced
        /// to the entry actually under the pointer, and the sender is painted as selected.
        /// </summary>
        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e){
            
            //スクロールによる発火の場合は、何もしない
            if (freqListScroll){
                // One-shot: consumes the flag set by an arrow-key move and leaves the highlight as
                // it is.
                freqListScroll = false;
                return;
            }
            //色替え
            //既に有ったら初期化
            if (freqListIndex != -1 && (SearchDetectList.Items.Count > freqListIndex)){
                (SearchDetectList.Items[freqListIndex] as ListBoxItem).Background
                    = (System.Windows.Media.Brush)this.FindResource("CommonMenuColor");

                //バグ対策，マウス位置だと誤検知する。
                var key = (SearchDetectList.Items[freqListIndex] as ListBoxItem).Content.ToString();
                var key2 = (sender as ListBoxItem).Content.ToString();
                // The search direction follows the numeric order of the two entries' text: if the
                // highlighted one is the larger, the search runs upward from the index below it,
                // otherwise downward.
                var key3 = key.ParseDouble();
                var key4 = key2.ParseDouble();

                if (key3 > key4){
                    //上部のアイテムからマウスイベントに入ってきたので
                    for (int i = freqListIndex - 1; i >= 0; i--){
                        if ((SearchDetectList.Items[i] as ListBoxItem).IsMouseOver){
                            // If no entry in that direction reports IsMouseOver, the index stays
                            // unchanged but the sender is still painted below.
                            freqListIndex = i;//再セットし，再ループ。下方向を除外したIndexのIsOveeの最終選択部と一致するはずだが、念の為ループする
                            break;
                        }
                    }
                }else if (key3 < key4){
                    //下部のアイテムからマウスイベントに入ってきたので
                    for (int i = freqListIndex + 1; i < SearchDetectList.Items.Count; i++){
                        if ((SearchDetectList.Items[i] as ListBoxItem).IsMouseOver){
                            freqListIndex = i;//再セットし，再ループ。上方向を除外したIndexのIsOveeの最終選択部と一致するはずだが、念の為ループする
                            break;
                        }
                    }
                }
            }else if(freqListIndex == -1){
                //特定ケースで-1が起こるため。ipでわけて-1なら．、マウス位置のアイテムを選択する。
                for (int i = 0; i < SearchDetectList.Items.Count; i++){
                    // Without a highlight, a forward scan takes the first entry under the pointer.
                    if ((SearchDetectList.Items[i] as ListBoxItem).IsMouseOver){
                        freqListIndex = i;
                        break;
                    }
                }
            }

            (sender as ListBoxItem).Background
                   = (System.Windows.Media.Brush)this.FindResource("CommonSelectedGridRowColor");
            
        }

        /// <summary>
        /// The left item is reset first; if it was the highlighted one, the next step repaints it,
        /// so the highlight survives the pointer leaving it.
        /// </summary>
        private void ListBoxItem_MouseLeave(object sender, MouseEventArgs e){
            (sender as ListBoxItem).Background
                = (System.Windows.Media.Brush)this.FindResource("CommonMenuColor");

            //freqListIndexが-1の時また-1の条件で選択色が抜け落ちる対策
            if ((freqListIndex != -1) && (SearchDetectList.Items.Count > freqListIndex)){
                ((ListBoxItem)SearchDetectList.Items[freqListIndex]).Background
                    = (System.Windows.Media.Brush)this.FindResource("CommonSelectedGridRowColor");
            }
        }

        private void ListBox_GotFocus(object sender, RoutedEventArgs e){
            // Focus landing on the list is sent back to the box, where TextBox_GotFocus, with the
            // pointer over the list, keeps the caret at the end.
            chFreqTextBox.Focus();//ダミOフォーカス入力を受け入れてもテキスト全体は選択されない。
        }

        private void ListBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e){
            e.Handled = true;   //ウルサイのでリストボックス上での右クリック無効
        }

        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e){
            e.Handled = true;   //ウルサイのでリストボックス上での左クリック無効
        }
    }
}
