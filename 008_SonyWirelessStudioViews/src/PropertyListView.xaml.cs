using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ViewModels.Messaging;

using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.Views.Utilities;
using System.Text.RegularExpressions;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// PropertyListView.xaml の相互作用ロジック
    /// </summary>
    public partial class PropertyListView : UserControl
    {
        /// <summary>
        /// Operation logger: user selections, combo changes, text entries and up/down clicks are
        /// written through it, each tagged with a row description obtained from the view model.
        /// </summary>
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// DisplayIndex of the column where the current left-button press began, or -1 when no
        /// press is in progress. Values above zero turn on the same-column restriction in
        /// DataGrid_SelectedCellsChanged and the edit-on-release path in
        /// dataGrid_MouseLeftButtonUp, so a press in column 0 never starts a column drag. It is
        /// reset to -1 at the end of every release.
        /// </summary>
        private int DragStartColumnIndex { get; set; } = -1;

        /// <summary>
        /// Matches when the string's first character is an ASCII letter or digit. The per-character
        /// validators pass it one-character strings, so for them it is a plain character test: "a"
        /// and "7" match, "é" and "%" do not.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9]");
        /// <summary>
        /// Punctuation accepted in name fields besides letters and digits. A character that is
        /// neither in this list nor matched by the pattern rejects the keystroke, the paste or the
        /// commit.
        /// </summary>
        private static string[] PermitMarks = { " ", "!", "#", "&", "$", "@", "+", "-", "=", "_", "(", ")", "[", "]" };
        /// <summary>
        /// Narrower mark list, chosen when the isDanteIdCheck flag is true: only the dash is
        /// accepted besides letters and digits.
        /// </summary>
        private static string[] PermitMarksDanteID = { "-" };

        /// <summary>
        /// Set when a mouse drag starts changing the selection. A later clear requested by the view
        /// model writes a single "deselect all" log entry and then resets it, so repeated clears
        /// are not logged again.
        /// </summary>
        private bool IsSelectingList = false;

        public PropertyListView()
        {
            InitializeComponent();
            // The view model is read once, right after the XAML is loaded. MyViewModel has no
            // setter, so a later DataContext change does not reach it.
            MyViewModel = this.DataContext as PropertyListViewModel;
            //ダイレクトセレクト処理
            Messenger.Default.Register<ChangePropertyListSelectionMessage>(this, ChangePropertyListSelectionMessage.Token
                , (message) =>
                {
                    // Selection requests from the view model arrive here as a list of row indexes
                    // plus the item to scroll to.
                    ChangeListRowsSelection(message.SelectedIndexList, message.ScrollTargetItem);
            });
            // The handler is attached here so that ChangeListRowsSelection can remove and re-add
            // the same method around its own selection changes.
            dataGrid.SelectedCellsChanged += new SelectedCellsChangedEventHandler(DataGrid_SelectedCellsChanged);

            // Visibility changes let a selection that was requested while the control was hidden
            // be applied once it is shown.
            this.IsVisibleChanged += PropertyListView_IsVisibleChanged;
            // Starts true so the first edit end is not mistaken for a rejected numeric entry.
            IsValidNumericInput = true;
        }

        /// <summary>
        /// Null when DataContext is not a PropertyListViewModel at construction; the handlers use
        /// it without a null check.
        /// </summary>
        private PropertyListViewModel MyViewModel { get; }
        /// <summary>
        /// Container of the most recent non-blank row that received a selection. A release outside
        /// the grid opens this row's cell of the drag column for editing. When its cells are
        /// deselected it moves to the row of the first remaining selected cell, or becomes null.
        /// </summary>
        private DataGridRow LastSelectedRow { get; set; }
        /// <summary>
        /// True from a left press on a cell until the matching release; together with
        /// DragStartColumnIndex it marks an active drag.
        /// </summary>
        private bool IsMouseButtonPressed { get; set; }

        /// <summary>
        /// Cell most recently put into edit mode by the release logic. It lets a second release in
        /// the same editing column leave the edit alone, and lets the Left/Right key filter find
        /// the TextBox that holds focus.
        /// </summary>
        private DataGridCell CurrentEditingCell { get; set; } = null;


        // AlertFunction を開いて、サイドのプロパティリストが押下されると、プロパティリストの選択位置が正しくスクロールされない(チラつく)現象の修正
        // ※__ここから
        private bool IsNeedUpdateListRowsSelectionWhenVisible { get; set; } = false;

        /// <summary>
        /// Runs each time IsVisible flips; only the change to visible does anything.
        /// </summary>
        private void PropertyListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // ※以下「表示されたとき」はNon-Visibleからの復帰を指します。
            // DataGridは、Non-Visibleだったとき、（someRows.Items[3]あたりを選択して、）ScrollIntoView() しようとすると、
            // 「someRows として表示される予定の最上部の行」を実行時に参照していないため、仮想化リストを表示するための準備ができていない可能性がある。
            // そのため、DataGridがVisibleな状態でScrollIntoView()するように処理する。
            if (this.IsVisible)
            {
                // マルチスキャン時もプロパティリストを表示させると例外エラーになる、のEX対策
                MyViewModel.HasBeenVisibledOnce = true;

                // Set by ChangeListRowsSelection when it had to scroll a virtualized row into view
                // while hidden. The selection is redone here and the flag cleared, so each hidden
                // request is repeated once.
                if (IsNeedUpdateListRowsSelectionWhenVisible == true)
                {
                    UpdateListRowsSelection();
                    IsNeedUpdateListRowsSelectionWhenVisible = false;
                }
            }
        }

        // ※__ここまで

        /// <summary>
        /// 今のList行のセル選択状態に応じて、プロパティ行のセル選択表示状態を更新する
        /// MainListViewでの対象行の選択状態を保存しておき、Non-ViewableからVisibleに戻ったときVirtualizedする前に、
        ///   対象行の選択状態を更新するように、プロパティ行を更新する
        /// この処理を飛ばすと、Visible時の選択状態はVirtualized直後の状態が残ります、つまり、ホームポジションの行を選択している状態となります。
        /// </summary>
        private void UpdateListRowsSelection()
        {
            // Nothing to redo when no row is selected.
            if (dataGrid.SelectedItems.Count > 0)
            {
                PropertyListSourceItem selectedItem = null;
                List<int> indexes = new List<int>();
                // Rebuilds the index list from the grid's own selected items. Items no longer in
                // Items, where IndexOf returns -1, are dropped, and the item at SelectedIndex
                // becomes the scroll target.
                foreach (var item in dataGrid.SelectedItems)
                {
                    PropertyListSourceItem sourceItem = item as PropertyListSourceItem;
                    if (sourceItem != null)
                    {
                        int index = dataGrid.Items.IndexOf(sourceItem);
                        if (index != -1)
                        {
                            indexes.Add(index);
                            if (dataGrid.SelectedIndex == index)
                            {
                                selectedItem = sourceItem;
                            }
                        }
                    }
                }
                // Both values are required, because ChangeListRowsSelection selects nothing when
                // the list is empty or the scroll target is null. The call is queued through
                // DispatcherHelper, so it runs on the UI dispatcher in a later pass rather than
                // inside the visibility notification.
                if (indexes.Count > 0 && selectedItem != null)
                {
                    DispatcherHelper.RunAsync(() =>
                    {
                        // [InvalidOperationException]:
                        // This type of CollectionView does not support changes to its SourceCollection from a thread different from the Dispatcher thread.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ChangeListRowsSelection(indexes, selectedItem);
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Handles each user selection change in three steps. During a drag it deselects cells
        /// outside the drag column or in disabled rows. It then logs removed and added cells and
        /// keeps LastSelectedRow current, and finally it reports the distinct non-blank selected
        /// row indexes to the view model.
        /// </summary>
        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Only a press that began in a column other than 0 confines the selection to one
            // column. Example: a press in column 3 dragged across columns 3 and 4 ends with column
            // 4's cells deselected, so only column 3 stays selected.
            if (IsMouseButtonPressed && DragStartColumnIndex > 0)
            {
                // Records that the user built a selection, so a later clear from the view model
                // writes one deselect log entry.
                IsSelectingList = true;
                foreach (DataGridCellInfo newSelectedCellInfo in e.AddedCells)
                {
                    DataGridRow newSelectedRow = dataGrid.ItemContainerGenerator.ContainerFromItem(newSelectedCellInfo.Item) as DataGridRow;
                    if (newSelectedRow != null)
                    {
                        // A newly added cell is rejected when its row is disabled or it sits in
                        // another display column than the drag start. Rows whose container is not
                        // realized are left as they are.
                        if (!newSelectedRow.IsEnabled || newSelectedCellInfo.Column.DisplayIndex != DragStartColumnIndex)
                        {
                            int columnIndex = dataGrid.Columns.IndexOf(newSelectedCellInfo.Column);
                            if (columnIndex > 0)
                            {
                                FrameworkElement newCellContent = dataGrid.Columns[columnIndex].GetCellContent(newSelectedRow);
                                if (newCellContent != null)
                                {
                                    DataGridCell targetCell = newCellContent.Parent as DataGridCell;
                                    if (targetCell != null)
                                    {
                                        // Deselecting here raises SelectedCellsChanged again with
                                        // this cell in RemovedCells, which goes through the
                                        // logging and tracking below.
                                        targetCell.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (e.RemovedCells.Count > 0)
            {
                // Set at the first removed cell that has no column header; logging stops from there
                // onward.
                bool headerlessCellSeen = false;
                foreach (var dataCellInfo in e.RemovedCells)
                {
                    // Row index of the removed cell; it only feeds the log text, where the view
                    // model turns it into a channel description.
                    int index = dataGrid.Items.IndexOf(dataCellInfo.Item);
                    if (dataCellInfo.Column.Header != null && !headerlessCellSeen)
                    {
                        // The header is cast to TextBlock, so headed columns must use a TextBlock
                        // header for this log line.
                        LogOP.InfoFormat("deselect PropertyList [{0}] at {1}", ((TextBlock)dataCellInfo.Column.Header).Text,
                            MyViewModel.getReceiverChannelStr(index));
                    }
                    else
                    {
                        headerlessCellSeen = true;
                    }

                    // When the tracked row loses a cell, tracking moves to the row of the first
                    // still-selected cell, or is cleared if nothing remains selected.
                    if (dataGrid.ItemContainerGenerator.ContainerFromItem(dataCellInfo.Item) as DataGridRow == LastSelectedRow)
                    {
                        if (dataGrid.SelectedCells.Count > 0)
                        {
                            DataGridCellInfo selectedCell = dataGrid.SelectedCells[0];
                            LastSelectedRow = dataGrid.ItemContainerGenerator.ContainerFromItem(selectedCell.Item) as DataGridRow;
                        }
                        else
                        {
                            LastSelectedRow = null;
                        }
                    }
                }
            }

            if (e.AddedCells.Count > 0)
            {
                var cellInfo = e.AddedCells[0];
                // Only the first added cell decides LastSelectedRow; with a range of cells added
                // at once, that is the first cell in AddedCells.
                int rowIndex = dataGrid.Items.IndexOf(cellInfo.Item);
                DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
                // Log lines are written only when the first added cell's column has a header.
                // Every line uses the grid's CurrentColumn header, and the row text comes from
                // each added cell's own index.
                if (cellInfo.Column.Header != null)
                {
                    for (int idx = 0; idx < e.AddedCells.Count; idx++)
                    {
                        var dataCellInfo = e.AddedCells[idx];
                        int index = dataGrid.Items.IndexOf(dataCellInfo.Item);
                        LogOP.InfoFormat("select PropertyList [{0}] at {1}", ((TextBlock)((DataGrid)sender).CurrentColumn.Header).Text,
                            MyViewModel.getReceiverChannelStr(index));
                    }
                }

                if (dataGridRow != null)
                {
                    // Blank rows are never recorded as the last selected row, so a release outside
                    // the grid never opens an editor on a blank row.
                    if (MyViewModel.IsBlankRow(rowIndex) == false)
                    {
                        LastSelectedRow = dataGridRow;
                    }
                }
            }
            else
            {
                // With no added cells and an empty selection, no row is left to edit.
                if (dataGrid.SelectedCells.Count == 0)
                {
                    LastSelectedRow = null;
                }
            }

            // The view model receives each selected row once, in SelectedCells order, with blank
            // rows and items missing from Items left out. Example: cells in rows 4, 2 and 4 give
            // [4, 2].
            List<int> indexList = new List<int>();
            foreach (var selectedCell in dataGrid.SelectedCells)
            {
                int rowIndex = dataGrid.Items.IndexOf(selectedCell.Item);
                if (rowIndex >= 0 && !MyViewModel.IsBlankRow(rowIndex) && !indexList.Contains(rowIndex))
                {
                    indexList.Add(rowIndex);
                }
            }
            MyViewModel.OnChangedPropertyListSelection(indexList);
        }

        /// <summary>
        /// Runs before the grid's own click handling. ChangeListRowsSelection leaves the grid in
        /// FullRow mode, so the first click switches it back to Cell mode before anything else
        /// happens.
        /// </summary>
        private void dataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //行選択の場合は、列の選択に変更する
            if (dataGrid.SelectionUnit == DataGridSelectionUnit.FullRow)
            {
                dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            }

            // The press is ignored when it does not land on a cell inside a row, for example on a
            // column header or on empty space.
            int clickedRowIndex = 0;
            int clickedColumnIndex = 0;
            //クリック位置のセルの行列のIndexを検索
            if (GetMouseEventTargetCell(e, out clickedRowIndex, out clickedColumnIndex) == false)
            {
                return;
            }

            #region "ctrlキーを押しながら選択したときの挙動を変更する" begin
            // With Ctrl or Shift held and a selection in another column, the selection is cleared,
            // any edit is cancelled and the event is handled. The grid then does not extend the
            // selection across columns.
            if (KeyboardUtility.IsCtrlKeyDown || KeyboardUtility.IsShiftKeyDown)
            {
                if (dataGrid.SelectedCells.Count > 0)
                {
                    // The column of the first selected cell stands for the whole selection,
                    // because the drag rules keep selections within one column.
                    DataGridCellInfo currentCell = dataGrid.SelectedCells[0];
                    if (clickedColumnIndex != currentCell.Column.DisplayIndex)
                    {
                        //他の列が選択されていた場合、その列の選択を解除する
                        dataGrid.UnselectAllCells();
                        dataGrid.CancelEdit();
                        e.Handled = true;
                    }
                }
            }
            // Shift with nothing selected has no anchor for a range, so the click is swallowed.
            if (dataGrid.SelectedCells.Count == 0)
            {
                if (KeyboardUtility.IsShiftKeyDown)
                {
                    e.Handled = true;
                }
            }
            #endregion "ctrlキーを押しながら選択したときの挙動を変更する" end

            //クリック選択から列選択状態になるようにする
            IsMouseButtonPressed = true;
            // The drag starts here even when the click was handled above.
            // dataGrid_MouseLeftButtonUp and DataGrid_SelectedCellsChanged read these two values.
            DragStartColumnIndex = clickedColumnIndex;
            if (clickedColumnIndex > 0)
            {
                // The hit test is repeated before the cell lookup. If it fails,
                // IsMouseButtonPressed and DragStartColumnIndex stay set until the next release.
                if (GetMouseEventTargetCell(e, out clickedRowIndex, out clickedColumnIndex) == false)
                {
                    return;
                }
                // Columns is indexed with a DisplayIndex here, so display order must match
                // collection order.
                DataGridCellInfo cellInfo = new DataGridCellInfo(dataGrid.Items[clickedRowIndex], dataGrid.Columns[clickedColumnIndex]);
                DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
                if (dataGridRow != null)
                {
                    int colIndex = dataGrid.Columns.IndexOf(cellInfo.Column);
                    if (colIndex > 0)
                    {
                        // A click on a cell that already has focus but is not editing is
                        // swallowed, so the grid does not enter edit mode on the press. The
                        // release handler decides whether an edit starts.
                        DataGridCell targetCell = dataGrid.Columns[colIndex].GetCellContent(dataGridRow).Parent as DataGridCell;
                        //クリックしたCellがフォーカス済みで編集中ではない場合、編集モードに移行させない
                        if (targetCell.IsFocused && !targetCell.IsEditing)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Right clicks never change the selection: the event is always handled, after the same
        /// FullRow-to-Cell switch as the left button.
        /// </summary>
        private void dataGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //行選択の場合は、列の選択に変更する
            if (dataGrid.SelectionUnit == DataGridSelectionUnit.FullRow)
            {
                dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            }
            e.Handled = true;
        }

        /// <summary>
        /// After a left press on a cell, this registers the release handler for releases outside
        /// the captured element, and clears the selection for blank rows and for disabled cells.
        /// </summary>
        private void dataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int clickedRowIndex = 0;
            int clickedColumnIndex = 0;
            //クリック位置のセルの行列のIndexを検索
            if (GetMouseEventTargetCell(e, out clickedRowIndex, out clickedColumnIndex) == false)
            {
                return;
            }
            //カーソルがセルから一回出て行ってこされてもマウスリリースイベントを取れるようにする
            Mouse.AddPreviewMouseUpOutsideCapturedElementHandler(dataGrid, new MouseButtonEventHandler(dataGrid_MouseLeftButtonUp));
            DataGridCellInfo cellInfo = new DataGridCellInfo(dataGrid.Items[clickedRowIndex], dataGrid.Columns[clickedColumnIndex]);
            DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
            // A press on a blank row clears the selection and any edit, leaving nothing selected.
            if (MyViewModel.IsBlankRow(clickedRowIndex))
            {
                dataGrid.UnselectAllCells();
                dataGrid.CancelEdit();
                return;
            }
            var cell = dataGrid.Columns[clickedColumnIndex].GetCellContent(dataGridRow).Parent as DataGridCell;
            if (cell != null)
            {
                //Show Statusの端子行でOn/OFF等の有効な値以外がプルダウン表示される(AlertFuncの端子行のON/OFFも)
                if (cell.IsEnabled == false)
                {
                    //disableなcellをクリックしても編集にしないようにする
                    //SelectionUnitの原因から編集状態になったときcellが編集中にならないと、このバグ事象が再現すると考えられる
                    dataGrid.UnselectAllCells();
                    dataGrid.CancelEdit();
                }
            }
        }

        /// <summary>
        /// Ends a press or drag by putting at most one cell of the drag column into edit mode, with
        /// keyboard focus moved into its TextBox and the text selected. The target is the released
        /// row when it is usable, otherwise the selected row nearest to it. For a release outside
        /// the grid it is LastSelectedRow. Both press fields are reset at the end on every path.
        /// </summary>
        private void dataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int clickedRowIndex = 0;
            int clickedColumnIndex = 0;
            //クリック位置のセルの行列のIndexを検索
            if (DragStartColumnIndex > 0 && GetMouseEventTargetCell(e, out clickedRowIndex, out clickedColumnIndex))
            {
                // The column comes from the drag start, not from where the mouse was released, so
                // releasing over another column still edits the drag column of the released row.
                DataGridCellInfo cellInfo = new DataGridCellInfo(dataGrid.Items[clickedRowIndex], dataGrid.Columns[DragStartColumnIndex]);
                DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
                if (dataGridRow != null)
                {
                    int colIndex = dataGrid.Columns.IndexOf(cellInfo.Column);
                    // Skipped when a cell of the same column is already editing, so a second
                    // release in that column does not restart the edit.
                    if (colIndex > 0 
                        && (CurrentEditingCell?.IsEditing != true || colIndex != dataGrid.Columns.IndexOf(CurrentEditingCell.Column)))
                    {
                        CurrentEditingCell = dataGrid.Columns[colIndex]?.GetCellContent(dataGridRow)?.Parent as DataGridCell;
                        // The released row is used directly only if it is not blank and its cell
                        // is realized, enabled and not already editing.
                        if (MyViewModel.IsBlankRow(clickedRowIndex) == false && CurrentEditingCell != null && CurrentEditingCell.IsEnabled && !CurrentEditingCell.IsEditing)
                        {
                            CurrentEditingCell.Focus();
                            CurrentEditingCell.IsEditing = true;
                            // Focus moves from the cell to the first TextBox in its template, if
                            // any; SelectAll lets typing replace the old value.
                            ContentPresenter p = dataGrid.Columns[colIndex].GetCellContent(dataGridRow) as ContentPresenter;
                            if (p != null)
                            {
                                var child = VisualTreeUtility.FindFirstChild<TextBox>(p);
                                if (child != null)
                                {
                                    child.Focus();
                                    child.SelectAll();
                                }
                            }
                        }
                        else
                        {
                            //プロパティリストのプルダウン/テキストボックスで_手のマウスアイコンが表示されているセルを2つ選択した状態で_セルの上でマウスクリックする → 選択したセル以外のセルが編集状態になる

                            // 単行操作でのクリックの場合、その行の編集状態になるのは道理。
                            // 複数行操作時に下までドラッグした場合は_一番下の行のプロパティが編集状態となるのがUiConceptなので_
                            // for文でSelectedCells.Countを回して一番下の行のセルを編集状態にする。 

                            DataGridRow targetRow = null;
                            // rowIndexDiff holds the row index of the best candidate so far. It
                            // starts at Int32.MaxValue so the first usable row always wins.
                            // Example: a release on row 5 with rows 2, 4 and 7 selected picks row
                            // 2 (distance 3), then row 4 (1 < 3); row 7 loses (2 is not below 1),
                            // so row 4 is edited. Ties keep the earlier cell in SelectedCells.
                            int rowIndexDiff = Int32.MaxValue;
                            foreach (var selectedCell in dataGrid.SelectedCells)
                            {
                                DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(selectedCell.Item) as DataGridRow;
                                if (row != null && MyViewModel.IsBlankRow(row.GetIndex()) == false && Math.Abs(clickedRowIndex - row.GetIndex()) < Math.Abs(clickedRowIndex - rowIndexDiff))
                                {
                                    rowIndexDiff = row.GetIndex();
                                    targetRow = row;
                                }
                            }

                            if (targetRow != null)
                            {
                                // The chosen row goes through the same enabled and not-editing
                                // check and the same focus steps as the released row.
                                CurrentEditingCell = dataGrid.Columns[colIndex]?.GetCellContent(targetRow)?.Parent as DataGridCell;
                                if (CurrentEditingCell != null && CurrentEditingCell.IsEnabled && !CurrentEditingCell.IsEditing)
                                {
                                    CurrentEditingCell.Focus();
                                    CurrentEditingCell.IsEditing = true;
                                    ContentPresenter p = dataGrid.Columns[colIndex].GetCellContent(targetRow) as ContentPresenter;
                                    if (p != null)
                                    {
                                        var child = VisualTreeUtility.FindFirstChild<TextBox>(p);
                                        if (child != null)
                                        {
                                            child.Focus();
                                            child.SelectAll();
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // プロパティリストのプルダウン/テキストボックスで_手のマウスアイコンが表示されているセルを2つ選択した状態で_セルの上でマウスクリックする → 選択したセル以外のセルが編集状態になる

                // 以前の改修に起因して編集状態となっているセルが下にあれば特に気にしなくていいが _
                // ユーザビリティの面から見て_可能な限り始点での編集セルが編集状態であることが望ましいので編集状態にする。

                if (dataGrid.SelectedCells.Count > 0 && DragStartColumnIndex >= 0 && LastSelectedRow != null)
                {
                    // Reached when no drag column above 0 was recorded or the release was not over
                    // a cell, such as a release outside the grid. DragStartColumnIndex 0 is
                    // accepted on this path. The drag column's cell in LastSelectedRow is opened
                    // with the same focus steps as above.
                    CurrentEditingCell = dataGrid.Columns[DragStartColumnIndex]?.GetCellContent(LastSelectedRow)?.Parent as DataGridCell;
                    if (MyViewModel.IsBlankRow(LastSelectedRow.GetIndex()) == false && CurrentEditingCell != null && CurrentEditingCell.IsEnabled && !CurrentEditingCell.IsEditing)
                    {
                        CurrentEditingCell.Focus();
                        CurrentEditingCell.IsEditing = true;
                        ContentPresenter p = dataGrid.Columns[DragStartColumnIndex]?.GetCellContent(LastSelectedRow) as ContentPresenter;
                        if (p != null)
                        {
                            var child = VisualTreeUtility.FindFirstChild<TextBox>(p);
                            if (child != null)
                            {
                                child.Focus();
                                child.SelectAll();
                            }
                        }
                    }
                }
            }

            // Reset on every path, so later SelectedCellsChanged calls do not apply the drag
            // restriction.
            IsMouseButtonPressed = false;
            DragStartColumnIndex = -1;
        }

        /// <summary>
        /// Combo item captured when an edit or a combo load starts. Edit end and the on-edit-only
        /// selection handler compare against it to tell a real change from keeping the same value.
        /// Several handlers clear it to null once used.
        /// </summary>
        private object BeforeEditComboboxItem { get; set; } = null;

        /// <summary>
        /// Called as a cell's editor is prepared. It records the combo's current item, either from
        /// a plain ComboBox editor or, for the four attenuation columns, from the templateComboBox
        /// inside the cell template; any other editor leaves it null.
        /// </summary>
        private void dataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            BeforeEditComboboxItem = null;
            if (e.EditingElement?.GetType() == typeof(ComboBox))
            {
                ComboBox editingComboBox = e.EditingElement as ComboBox;
                BeforeEditComboboxItem = editingComboBox.SelectedItem;
            }
            else if (e.EditingElement?.GetType() == typeof(ContentPresenter))
            {
                var editingPresenter = e.EditingElement as ContentPresenter;
                var template = editingPresenter.ContentTemplate;
                // The column's display position is cast straight to PropertyListColumnType, so
                // display order has to match the enum values.
                var columnType = (PropertyListColumnType)e.Column?.DisplayIndex;
                if (columnType == PropertyListColumnType.UnbalOutAtt
                    || columnType == PropertyListColumnType.UnbalOutAttA
                    || columnType == PropertyListColumnType.UnbalOutAttB
                    || columnType == PropertyListColumnType.BAL_ATT)
                {
                    ComboBox editingComboBox = template?.FindName(@"templateComboBox", editingPresenter) as ComboBox;
                    if (editingComboBox != null)
                    {
                        BeforeEditComboboxItem = editingComboBox.SelectedItem;
                    }
                }
            }
        }


        /// <summary>
        /// Decides whether a finished edit changes anything and, if so, which rows it applies to.
        /// It returns early for cancels, for edits outside the current column, for unchanged or
        /// empty combo picks, for numeric text a key handler rejected or left unchanged, for label
        /// columns and for Encryption or Codec changes the view model refuses. Any edit left over
        /// goes to the single-row path or is copied from the edited row to the other selected rows.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var columnType = (PropertyListColumnType)e.Column?.DisplayIndex;

            //変更無しの編集終了時は無視
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }

            // 上下キーなどセルの編集状態を終了した時は無視
            if (e.Column?.DisplayIndex != dataGrid.CurrentColumn?.DisplayIndex)
            {
                return;
            }

            if (e.EditingElement?.GetType() == typeof(ComboBox))
            {
                ComboBox editingComboBox = e.EditingElement as ComboBox;
                //BeforeEditComboBoxItemと編集結果のComboItemが一緒なら無視
                if ((editingComboBox.SelectedItem != null) && editingComboBox.SelectedItem == BeforeEditComboboxItem)
                {
                    return;
                }
                // A null selection is also dropped, so a combo left without an item never
                // propagates.
                if (editingComboBox.SelectedItem == null)
                {
                    return;
                }
            }
            else if (e.EditingElement?.GetType() == typeof(ContentPresenter))
            {
                // A key handler that rejected the text sets IsValidNumericInput to false before
                // cancelling. This consumes that flag once and restores it, so the next edit is
                // processed normally.
                if (IsValidNumericInput == false)
                {
                    IsValidNumericInput = true;
                    return;
                }

                switch (columnType)
                {
                    case PropertyListColumnType.None:
                        return;
                    case PropertyListColumnType.UnbalOutAtt:
                        var editingPresenter = e.EditingElement as ContentPresenter;
                        // Templated combo columns repeat the combo checks on templateComboBox; if
                        // that combo is not found the edit carries on.
                        ComboBox editingComboBox = editingPresenter.ContentTemplate?.FindName(@"templateComboBox", editingPresenter) as ComboBox;
                        if (editingComboBox != null)
                        {
                            if ((editingComboBox.SelectedItem != null) && editingComboBox.SelectedItem == BeforeEditComboboxItem)
                            {
                                return;
                            }
                            if (editingComboBox.SelectedItem == null)
                            {
                                return;
                            }
                        }
                        break;
                    //数値を入力するようなテキストボックス
                    case PropertyListColumnType.Output1Level:
                    case PropertyListColumnType.UNBALOutATT:
                    case PropertyListColumnType.Gain:
                    case PropertyListColumnType.AttA:
                    case PropertyListColumnType.AttB:
                    case PropertyListColumnType.AttC:
                    case PropertyListColumnType.AttD:
                    case PropertyListColumnType.ATT:
                    case PropertyListColumnType.LCF:
                        // Numeric text columns stop here when the template TextBox still shows
                        // OrgStringValue, the text captured at initialization or after the last
                        // up/down click. Example: a field showing -10 that is confirmed unchanged
                        // is not sent to the view model.
                        var ep = e.EditingElement as ContentPresenter;
                        var textbox = ep.ContentTemplate?.FindName(@"templateTextBox", ep) as TextBox;
                        if (textbox != null && textbox.Text == OrgStringValue)
                        {
                            return;
                        }
                        break;
                    case PropertyListColumnType.RXChannelLabel:
                    case PropertyListColumnType.SlotNo:
                    case PropertyListColumnType.DanteChannelLabel:
                    case PropertyListColumnType.ChannelLabelTemporaryUse:
                        // 文字数によるバリデーションはViewModel側で実施
                        return;
                }
            }

            // For these two columns the view model may refuse the change for the edited row, and
            // then nothing is applied.
            if (columnType == PropertyListColumnType.Encryption || columnType == PropertyListColumnType.Codecmode)
            {
                int editingRowIndex = e.Row.GetIndex();
                if (MyViewModel.IsPropertyChangeCanceled(editingRowIndex, columnType))
                {
                    return;
                }
            }

            // With one selected cell, the view model learns which row and column changed; the row
            // is taken from the selection, not from e.Row.
            if (dataGrid.SelectedCells.Count == 1)
            {
                int rowIndex = dataGrid.Items.IndexOf(dataGrid.SelectedCells[0].Item);
                if (rowIndex >= 0)
                {
                    MyViewModel.OnChangedSingleRowProperty(rowIndex, (PropertyListColumnType)e.Column?.DisplayIndex);
                }
            }
            else if (dataGrid.SelectedCells.Count > 1)
            {
                // With several cells selected, the other rows receive the edited row's value. The
                // edited row, blank rows and duplicates are left out. Example: editing row 3 with
                // rows 1, 3 and 5 selected sends [1, 5] with 3 as the source.
                List<int> indexList = new List<int>();
                int editingRowIndex = e.Row.GetIndex();
                foreach (var selectedCell in dataGrid.SelectedCells)
                {
                    int rowIndex = dataGrid.Items.IndexOf(selectedCell.Item);
                    if (rowIndex >= 0 && editingRowIndex != rowIndex && !indexList.Contains(rowIndex) && !MyViewModel.IsBlankRow(rowIndex))
                    {
                        indexList.Add(rowIndex);
                    }
                }
                if (indexList.Count > 0)
                {
                    // The new value comes from the editor according to its type: a ComboBox's
                    // SelectedItem or a TextBox's Text. For a template, it is read from
                    // templateComboBox in the four attenuation columns and from templateTextBox in
                    // every other column.
                    if (e.EditingElement?.GetType() == typeof(ComboBox))
                    {
                        ComboBox editingComboBox = e.EditingElement as ComboBox;
                        MyViewModel.OnChangedPropertyOfComboBox(editingComboBox.SelectedItem, e.Row.GetIndex(), indexList, (PropertyListColumnType)e.Column?.DisplayIndex);
                    }
                    else if (e.EditingElement?.GetType() == typeof(TextBox))
                    {
                        TextBox editingTextBox = e.EditingElement as TextBox;
                        MyViewModel.OnChangedPropertyOfTextBox(editingTextBox.Text, e.Row.GetIndex(), indexList, (PropertyListColumnType)e.Column?.DisplayIndex);
                    }
                    else if (e.EditingElement?.GetType() == typeof(ContentPresenter))
                    {
                        var editingPresenter = e.EditingElement as ContentPresenter;
                        var template = editingPresenter.ContentTemplate;
                        if (columnType == PropertyListColumnType.UnbalOutAtt
                            || columnType == PropertyListColumnType.UnbalOutAttA
                            || columnType == PropertyListColumnType.UnbalOutAttB
                            || columnType == PropertyListColumnType.BAL_ATT)
                        {
                            ComboBox editingComboBox = template?.FindName(@"templateComboBox", editingPresenter) as ComboBox;
                            if (editingComboBox != null)
                            {
                                MyViewModel.OnChangedPropertyOfComboBox(editingComboBox.SelectedItem, e.Row.GetIndex(), indexList, columnType);
                            }
                        }
                        else
                        {
                            TextBox editingTextBox = template?.FindName(@"templateTextBox", editingPresenter) as TextBox;
                            if (editingTextBox != null)
                            {
                                MyViewModel.OnChangedPropertyOfTextBox(editingTextBox.Text, e.Row.GetIndex(), indexList, (PropertyListColumnType)e.Column?.DisplayIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a time reset from the button's row to the other selected non-blank rows, each
        /// listed once. If only the button's row is selected, the list is empty and no call is
        /// made.
        /// </summary>
        private void btnTimeReset_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out rowIndex))
            {
                List<int> indexList = new List<int>();
                foreach (var selectedCell in dataGrid.SelectedCells)
                {
                    int selectedRowIndex = dataGrid.Items.IndexOf(selectedCell.Item);
                    if (selectedRowIndex >= 0 && selectedRowIndex != rowIndex && !indexList.Contains(selectedRowIndex) && !MyViewModel.IsBlankRow(selectedRowIndex))
                    {
                        indexList.Add(selectedRowIndex);
                    }
                }
                if (indexList.Count > 0)
                {
                    MyViewModel.ResetMultiRowTimes(rowIndex, indexList);
                }
            }
        }

        private void btnPBAlertFunc_Click(object sender, RoutedEventArgs e)
        {
            ShowAlertFunctionSettingWindow(true);
        }

        private void btnPBAlertFunc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A Ctrl-click opens the window right away and is marked handled, so the button does
            // not also process the press.
            if (KeyboardUtility.IsCtrlKeyDown)
            {
                ShowAlertFunctionSettingWindow(true);
                e.Handled = true;
            }
        }

        private void btnRxAlertFunc_Click(object sender, RoutedEventArgs e)
        {
            ShowAlertFunctionSettingWindow();
        }

        private void btnRxAlertFunc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (KeyboardUtility.IsCtrlKeyDown)
            {
                ShowAlertFunctionSettingWindow();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Collects the selected non-blank rows and asks the view model for the PB window or the
        /// receiver alert window. Rows are listed once per selected cell, so a row with several
        /// selected cells appears more than once. Nothing opens when no non-blank row is selected.
        /// </summary>
        private void ShowAlertFunctionSettingWindow(bool isForPB = false)
        {
            List<int> indexList = new List<int>();

            foreach (var selectedCell in dataGrid.SelectedCells)
            {
                object selectedRowData = selectedCell.Item;
                int selectedRowIndex = dataGrid.Items.IndexOf(selectedRowData);
                if (selectedRowIndex >= 0 && !MyViewModel.IsBlankRow(selectedRowIndex))
                {
                    indexList.Add(selectedRowIndex);
                }
            }

            // とりあえず最後に選択した行だけを対象に設定値を取得する
            // 複数行を同時に変更するとき、最後に選択した行の設定値で描画される仕様。
            if (indexList.Count > 0)
            {
                if (isForPB)
                {
                    MyViewModel.ShowPBAlertFunctionSettingWindow(indexList);
                }
                else
                {
                    MyViewModel.ShowAlertFunctionSettingWindow(indexList);
                }
            }
        }

        private void btnGpChSelect_Click(object sender, RoutedEventArgs e)
        {
            ShowGpChSelectionWindow();
        }

        private void btnGpChSelect_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A Ctrl-click opens the selection window at once and is marked handled, as with the
            // alert buttons.
            if (KeyboardUtility.IsCtrlKeyDown)
            {
                ShowGpChSelectionWindow();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses the same row collection as ShowAlertFunctionSettingWindow, one entry per selected
        /// non-blank cell; nothing opens when that collection is empty.
        /// </summary>
        private void ShowGpChSelectionWindow()
        {
            List<int> indexList = new List<int>();

            foreach (var selectedCell in dataGrid.SelectedCells)
            {
                object selectedRowData = selectedCell.Item;
                int selectedRowIndex = dataGrid.Items.IndexOf(selectedRowData);
                if (selectedRowIndex >= 0 && !MyViewModel.IsBlankRow(selectedRowIndex))
                {
                    indexList.Add(selectedRowIndex);
                }
            }

            // とりあえず最後に選択した行だけを対象に設定値を取得する
            // 複数行を同時に変更するとき、最後に選択した行の設定値で描画される仕様。
            if (indexList.Count > 0)
            {
                MyViewModel.ShowGpChSelectionWindow(indexList);
            }
        }

        // トランスミッタの入力値チェックへの対応

        private void CommonTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the name through CommitText with the general mark list; the PB,
            // receiver and transmitter name boxes below do the same.
            if (e.Key == Key.Return)
            {
                CommitText(sender as TextBox, e, false);
            }
        }

        private void textBox_PBName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CommitText(sender as TextBox, e, false);
            }
        }

        private void textBox_ReceiverName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CommitText(sender as TextBox, e, false);
            }
        }

        private void textBox_TransmitterName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CommitText(sender as TextBox, e, false);
            }
        }

        private void textBox_DanteID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                // The ID text is pre-checked before the character check. A value that begins or
                // ends with a dash, or is empty, cancels the edit, and the key is handled so the
                // grid does not act on Enter.
                if (PreCheckIsDanteValidText(textBox.Text) == false)
                {
                    dataGrid.CancelEdit();
                    e.Handled = true;
                    return;
                }

                // Committed with the narrower dash-only mark list.
                CommitText(textBox, e, true);
            }
        }

        /// <summary>
        /// Returns false for text that starts or ends with "-", after sending an error box through
        /// the messenger, and for empty text without a message. Example: "-abc" and "abc-" fail
        /// with the message, "a-b" passes.
        /// </summary>
        private bool PreCheckIsDanteValidText(string inputText)
        {
            if (inputText.StartsWith("-") || inputText.EndsWith("-"))
            {
                var msg = new OpenMessageBoxMessage("Names must not begin or end with -(dash).",
                "Dante ID",
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                MessageBoxResult.OK
                );
                Messenger.Default.Send<OpenMessageBoxMessage>(msg, OpenMessageBoxMessage.Token);
                return false;
            }
            else if (string.IsNullOrEmpty(inputText))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts the text only if every character is an ASCII letter or digit or appears in the
        /// chosen mark list. Example: "Mic 1" passes with PermitMarks but fails with
        /// PermitMarksDanteID because of the space; an empty string passes.
        /// </summary>
        private bool CheckValidText(string target, bool isDanteIdCheck)
        {
            char[] hitText = target.ToCharArray();
            foreach (char single in hitText)
            {
                bool isMatch = false;
                string target2 = single.ToString();
                //正規表現チェック
                if (regex.IsMatch(target2))
                {
                    isMatch = true;
                }
                else
                {
                    foreach (string mark in isDanteIdCheck ? PermitMarksDanteID:PermitMarks)
                    {
                        if (target2.Contains(mark))
                        {
                            isMatch = true;
                            break;
                        }
                    }
                    if (!isMatch)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validates the whole text, then either cancels the edit or pushes the TextBox value to
        /// its binding source and commits. The key is always marked handled, so the grid does not
        /// run its own Enter handling afterwards. If Text has no binding, nothing is committed and
        /// the edit stays open.
        /// </summary>
        private void CommitText(TextBox textBox, KeyEventArgs e, bool isDanteIdCheck)
        {
            if (!CheckValidText(textBox.Text, isDanteIdCheck))
            {
                dataGrid.CancelEdit();
            }
            else
            {
                var exp = textBox.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    exp.UpdateSource();
                    dataGrid.CommitEdit();
                }
            }
            e.Handled = true;
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving a text box cancels the grid's current edit.
            dataGrid.CancelEdit();
        }

        private void CommonTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed or composed text is checked before it reaches the box; input marked
            // handled is discarded.
            CheckInput(e, false);
        }

        private void textBox_PBName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e, false);
        }

        private void textBox_ReceiverName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e, false);
        }

        private void textBox_DanteID_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e, false);
        }

        private void textBox_TransmitterName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e, false);
        }

        /// <summary>
        /// Marks the input handled, which discards it, when it neither matches the letter/digit
        /// pattern nor contains a permitted mark.
        /// </summary>
        private void CheckInput(TextCompositionEventArgs e, bool isDanteIdCheck)
        {
            bool isMatch = regex.IsMatch(e.Text);
            string[] marks = isDanteIdCheck ? PermitMarksDanteID : PermitMarks;
            if (!isMatch)
            {
                foreach (string target in marks)
                {
                    if (e.Text.Contains(target))
                    {
                        isMatch = true;
                        break;
                    }
                }
            }
            e.Handled = !isMatch;
        }

        private void CommonTextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the Paste command is inspected; other commands pass through unchanged.
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste((sender as TextBox).Text, e, false);
            }
        }

        private void textBox_PBName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste((sender as TextBox).Text, e, false);
            }
        }

        private void textBox_ReceiverName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste((sender as TextBox).Text, e, false);
            }
        }

        private void textBox_DanteID_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste((sender as TextBox).Text, e, true);
            }
        }

        private void textBox_TransmitterName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste((sender as TextBox).Text, e, false);
            }
        }

        /// <summary>
        /// Checks every character of the clipboard text. A single disallowed character marks the
        /// command handled, which stops the whole paste. Empty clipboard text passes. Example:
        /// pasting "A-1" succeeds, "A%1" is blocked.
        /// </summary>
        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e, bool isDanteIdCheck)
        {
            string checkText = Clipboard.GetText();
            char[] hitText = checkText.ToCharArray();
            foreach (char single in hitText)
            {
                bool isMatch = false;
                string target2 = single.ToString();
                //正規表現チェック
                if (regex.IsMatch(target2))
                {
                    isMatch = true;
                }
                else
                {
                    foreach (string mark in isDanteIdCheck ? PermitMarksDanteID : PermitMarks)
                    {
                        if (target2.Contains(mark))
                        {
                            isMatch = true;
                            break;
                        }
                    }
                    if (!isMatch)
                    {

                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        #region ComboBoxColumn Behavior

        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription of these handlers
        /// per event, even when Loaded fires again for the same combo. The current item is recorded
        /// as the pre-edit value.
        /// </summary>
        private void DataGridComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;
        }

        /// <summary>
        /// Same wiring as the plain combo, plus selection logging and the on-edit-only commit
        /// handler attached in that order.
        /// </summary>
        private void DataGridOnEditOnlyComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;
            // The Destination log goes on the element ahead of the commit: after CommitEdit the
            // combo has left its row, so the log would find none.
            (sender as ComboBox).SelectionChanged -= comboBox_Destination_SelectionChanged;
            (sender as ComboBox).SelectionChanged += comboBox_Destination_SelectionChanged;
            (sender as ComboBox).SelectionChanged -= DataGridOnEditOnlyComboBox_SelectionChanged;
            (sender as ComboBox).SelectionChanged += DataGridOnEditOnlyComboBox_SelectionChanged;
        }

        /// <summary>
        /// Channel plan combos close through their own handler, which pushes SelectedItem to its
        /// source before committing.
        /// </summary>
        private void DataGridChannelPlanComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= DataGridChannelPlanComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += DataGridChannelPlanComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;
        }

        /// <summary>
        /// Band block combos close through a handler that asks the view model before committing.
        /// </summary>
        private void DataGridBandBlockComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= DataGridBandBlockComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += DataGridBandBlockComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;
        }

        /// <summary>
        /// Encryption and codec combos close through a handler that writes the source only when the
        /// item changed.
        /// </summary>
        private void EncryptionOrCodecComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= EncOrCodecComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += EncOrCodecComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;
        }

        /// <summary>
        /// TX lock combos also clear IsTxLockSetting on load, which re-enables
        /// DataGridTxLockComboBox_SelectionChanged after an earlier commit blocked it.
        /// </summary>
        private void DataGridTxLockComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).DropDownClosed -= DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownClosed += DataGridComboBox_OnDropDownClosed;
            (sender as ComboBox).DropDownOpened -= DataGridComboBox_OnDropDownOpened;
            (sender as ComboBox).DropDownOpened += DataGridComboBox_OnDropDownOpened;
            BeforeEditComboboxItem = (sender as ComboBox).SelectedItem;

            IsTxLockSetting = false;
        }

        bool isTxLockSetting = false;
        /// <summary>
        /// Read and written under a lock on this view instance. Once true, it blocks the TX lock
        /// selection handler until the next load of such a combo.
        /// </summary>
        public bool IsTxLockSetting
        {
            get
            {
                lock (this)
                {
                    return this.isTxLockSetting;
                }
            }
            set
            {
                lock (this)
                {
                    this.isTxLockSetting = value;
                }
            }
        }
        /// <summary>
        /// Commit flag for combo editors: cleared when a drop-down opens, set by a mouse press on
        /// an item and read when the drop-down closes. Closing without a press on an item, for
        /// example with Escape or a click elsewhere, therefore cancels the edit.
        /// </summary>
        private bool ShouldCommitDataGridOnComboBoxDropDownClosed { get; set; } = false;

        private void DataGridComboBox_OnDropDownOpened(object sender, EventArgs e)
        {
            ShouldCommitDataGridOnComboBoxDropDownClosed = false;
        }

        /// <summary>
        /// Commits when an item was clicked and otherwise cancels; BeforeEditComboboxItem is
        /// cleared in both cases.
        /// </summary>
        private void DataGridComboBox_OnDropDownClosed(object sender, EventArgs e)
        {
            BeforeEditComboboxItem = null;
            if (ShouldCommitDataGridOnComboBoxDropDownClosed == true)
            {
                dataGrid.CommitEdit();
                ShouldCommitDataGridOnComboBoxDropDownClosed = false;
            }
            else
            {
                dataGrid.CancelEdit();
            }
        }

        private void DataGridComboBoxItem_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ユーザー操作での選択しか扱わないので
            ShouldCommitDataGridOnComboBoxDropDownClosed = true;
        }

        private void DataGridChannelPlanComboBox_OnDropDownClosed(object sender, EventArgs e)
        {
            // After an item click, the SelectedItem binding is pushed to the source before
            // CommitEdit. With no binding, neither push nor commit happens and the edit stays
            // open.
            if (ShouldCommitDataGridOnComboBoxDropDownClosed == true)
            {
                ShouldCommitDataGridOnComboBoxDropDownClosed = false;
                var exp = (sender as ComboBox).GetBindingExpression(ComboBox.SelectedItemProperty);
                if (exp != null)
                {
                    exp.UpdateSource();
                    dataGrid.CommitEdit();
                }
            }
            else
            {
                //ESC押下によるキャンセル
                dataGrid.CancelEdit();
            }
        }

        private void DataGridBandBlockComboBox_OnDropDownClosed(object sender, EventArgs e)
        {
            // needCancel stays true unless an item was clicked and the view model accepts the new
            // band block for the selected non-blank rows, so a refusal ends in CancelEdit.
            bool needCancel = true;
            if (ShouldCommitDataGridOnComboBoxDropDownClosed == true)
            {
                ShouldCommitDataGridOnComboBoxDropDownClosed = false;
                ComboBox targetCmb = sender as ComboBox;

                List<int> indexList = GetSelectedRowIndexes();

                if (MyViewModel.CanChangeBandBlockComboSelection(targetCmb, indexList))
                {
                    needCancel = false;
                    var exp = (sender as ComboBox).GetBindingExpression(ComboBox.SelectedItemProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                        dataGrid.CommitEdit();
                    }
                }
            }

            if (needCancel == true)
            {
                dataGrid.CancelEdit();
            }
        }

        /// <summary>
        /// Distinct non-blank selected row indexes in SelectedCells order; GetSelectedRowIndexList
        /// builds the same list.
        /// </summary>
        private List<int> GetSelectedRowIndexes()
        {
            List<int> indexList = new List<int>();
            foreach (var selectedCell in dataGrid.SelectedCells)
            {
                int rowIndex = dataGrid.Items.IndexOf(selectedCell.Item);
                if (rowIndex >= 0 && !indexList.Contains(rowIndex) && !MyViewModel.IsBlankRow(rowIndex))
                {
                    indexList.Add(rowIndex);
                }
            }
            return indexList;
        }

        private void EncOrCodecComboBox_OnDropDownClosed(object sender, EventArgs e)
        {
            // The pre-edit item is taken and cleared first. After an item click, the SelectedIndex
            // binding is pushed only if the item differs from it, but the edit is committed either
            // way, so reselecting the same value ends editing without writing the source.
            object beforeEditItem = BeforeEditComboboxItem;
            BeforeEditComboboxItem = null;
            if (ShouldCommitDataGridOnComboBoxDropDownClosed == true)
            {
                ShouldCommitDataGridOnComboBoxDropDownClosed = false;
                ComboBox targetCmb = sender as ComboBox;
                bool isItemChanged = (beforeEditItem != targetCmb.SelectedItem);

                var exp = (sender as ComboBox).GetBindingExpression(ComboBox.SelectedIndexProperty);
                if (exp != null)
                {
                    if (isItemChanged == true)
                    {
                        exp.UpdateSource();
                    }
                    dataGrid.CommitEdit();
                }
            }
            else
            {
                //ESC押下。漏れキャンセル時に編集モードを終了させる
                dataGrid.CancelEdit();
            }
        }
        #endregion ComboBoxColumn Behavior

        #region ComboBoxColumn SelectionChanged

        /// <summary>
        /// Writes one operation-log line for a user change of a combo. The control must be loaded
        /// and have a selection, and exactly one item must replace exactly one different item.
        /// Initial population, with one item added and none removed, is not logged.
        /// </summary>
        private void comboBox_oplog(object sender, SelectionChangedEventArgs e, string item)
        {
            var cb = sender as ComboBox;

            if (IsLoaded && cb.SelectedItem != null
                && e.AddedItems.Count == 1 && e.RemovedItems.Count == 1
                && e.AddedItems[0] != e.RemovedItems[0])
            {
                int index = 0;
                // The return value is ignored: this must run while the combo is still in its row,
                // before the edit is committed, or getReceiverChannelStr(-1) throws.
                GetDataGridRowIndex(sender as DependencyObject, out index);
                LogOP.InfoFormat("[{0}] select [{1}] at {2}", item, cb.SelectedItem,
                    MyViewModel.getReceiverChannelStr(index));
            }
        }

        private void comboBox_BaseUnitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each handler below only supplies the setting name; the text in brackets is what
            // appears in the log.
            comboBox_oplog(sender, e, "Base Unit Type");
        }

        private void comboBox_PBAntAttA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "PB ANT ATT-a");
        }

        private void comboBox_PBAntAttB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "PB ANT ATT-b");
        }

        private void comboBox_PBAntDCOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "PB ANT DC Output");
        }

        private void comboBox_PBAnalogOutputLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Analog OUT Level");
        }

        private void comboBox_PBAesEbuLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "AES/EBU LVL @MIC");
        }

        private void comboBox_PBSyncSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "PB Sync Source");
        }

        private void comboBox_PhonesOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Phones Output");
        }

        private void comboBox_PBQLSensitivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "PB QL Alert SENS");
        }

        private void comboBox_ReceiverType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Receiver Type");
        }

        private void comboBox_Destination_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Receiver Model");
        }

        private void comboBox_DanteIDMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Dante ID Mode");
        }

        private void comboBox_BandBlock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Band Block");
        }

        private void comboBox_UtilityBand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Band(Utility)");
        }

        private void comboBox_RxAntAttA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx ANT ATT-a");
        }

        private void comboBox_RxAntAttB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx ANT ATT-b");
        }

        private void comboBox_RxAntAttC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx ANT ATT-c");
        }

        private void comboBox_RxAntAttD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx ANT ATT-d");
        }

        private void comboBox_RxAntDCOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx ANT DC Output");
        }

        private void comboBox_Diversity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Diversity");
        }

        private void comboBox_MonitorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Monitor Mode");
        }

        private void comboBox_RxSyncSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx Sync Source");
        }

        private void comboBox_DelayAdjust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Delay Adjust");
        }

        private void comboBox_SuboutSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Subout Select");
        }

        private void comboBox_RxQLSensitivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx QL Alert SENS");
        }

        private void comboBox_RXLock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Rx Lock");
        }

        private void comboBox_ReceiverBand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Band(Receiver)");
        }

        private void comboBox_Encryption_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Encryption");
        }

        private void comboBox_CodecMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Codec mode");
        }

        private void comboBox_BalOutLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "BAL Out Level");
        }

        private void comboBox_GroundLift_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Ground Lift");
        }

        private void comboBox_AFOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "AF Output");
        }

        private void comboBox_TransmitterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Channel Label");
        }

        private void comboBox_PowerSave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Power Save");
        }

        private void comboBox_RFPower_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "RF Power");
        }

        private void comboBox_InputLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Input Level");
        }

        private void comboBox_48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "+48V");
        }

        private void comboBox_BatteryRemain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Battery Remain");
        }

        private void comboBox_InternalSG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Internal SG");
        }

        private void comboBox_TXLock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "Lock");
        }

        private void comboBox_RFRemote_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox_oplog(sender, e, "RF Remote");
        }

        #endregion

        #region DataGrid Cell SelectionChanged -> DropDown close

        /// <summary>
        /// Commits a combo edit as soon as the selection really changes, without waiting for the
        /// drop-down to close. A change means exactly one added and one removed item that differ.
        /// </summary>
        private void DataGridComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 &&
                e.AddedItems[0] != e.RemovedItems[0]) //Addのみでは_最初にOpen/Activeになったときが引っ掛かるので
            {
                var cb = sender as ComboBox;
                var exp = cb.GetBindingExpression(ComboBox.SelectedIndexProperty);
                if (exp != null)
                {
                    // The close handler is detached before committing, so the later DropDownClosed
                    // cannot cancel an edit already committed; the next Loaded attaches it again.
                    exp.UpdateSource();
                    //SelectionChanged内でのイベント取り外し
                    cb.DropDownClosed -= DataGridComboBox_OnDropDownClosed;
                    dataGrid.CommitEdit();
                }
            }
        }

        /// <summary>
        /// Commits on either of two patterns: a first selection (one added, none removed) that
        /// differs from BeforeEditComboboxItem, or an ordinary change from one item to another.
        /// BeforeEditComboboxItem is cleared either way, so only the first selection after a load
        /// or edit start can match the first pattern. The SelectedItem binding is pushed, not
        /// SelectedIndex.
        /// </summary>
        private void DataGridOnEditOnlyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            bool needCommit = false;
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 0 &&
                e.AddedItems[0] != BeforeEditComboboxItem) //OnEditModeのみの場合は、編集前のアイテムと一緒かどうかもチェックして判断する
            {
                needCommit = true;
            }
            else if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 &&
                     e.AddedItems[0] != e.RemovedItems[0]) //Addのみでは_最初にOpen/Activeになったときが引っ掛かるので
            {
                needCommit = true;
            }
            BeforeEditComboboxItem = null;

            if (needCommit)
            {
                var exp = cb.GetBindingExpression(ComboBox.SelectedItemProperty);
                if (exp != null)
                {
                    exp.UpdateSource();
                    //SelectionChanged内でのイベント取り外し
                    cb.DropDownClosed -= DataGridComboBox_OnDropDownClosed;
                    dataGrid.CommitEdit();
                }
            }
        }

        #endregion

        #region DataGrid SelectionChanged Specific

        private void DataGridTxLockComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While IsTxLockSetting is true, the event is marked handled and ignored.
            if (IsTxLockSetting)
            {
                e.Handled = true;
                return;
            }

            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 &&
                e.AddedItems[0] != e.RemovedItems[0]) //Addのみでは_最初にOpen/Activeになったときが引っ掛かるので
            {
                var cb = sender as ComboBox;
                var exp = cb.GetBindingExpression(ComboBox.SelectedIndexProperty);
                if (exp != null)
                {
                    // The first real change sets the flag before pushing SelectedIndex and
                    // committing. Every later selection change on TX lock combos is then swallowed
                    // until DataGridTxLockComboBox_Loaded clears it.
                    IsTxLockSetting = true;
                    exp.UpdateSource();
                    //SelectionChanged内でのイベント取り外し
                    cb.DropDownClosed -= DataGridComboBox_OnDropDownClosed;
                    dataGrid.CommitEdit();
                }
            }
        }

        #endregion SelectionChanged Specific

        #region Numeric TextBox Behavior

        /// <summary>
        /// Text of a numeric field when editing began, captured when its template TextBox
        /// initializes and refreshed after each up/down click. Enter handlers push the binding only
        /// when the text differs from it, and dataGrid_CellEditEnding skips unchanged numeric
        /// columns by the same test. The key handlers set it to null once they are done.
        /// </summary>
        private string OrgStringValue { get; set; } = null;

        /// <summary>
        /// False from the moment a numeric key handler rejects the text until
        /// dataGrid_CellEditEnding consumes it or the field gets focus again.
        /// </summary>
        private bool IsValidNumericInput { get; set; }

        private void NumericTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsValidNumericInput = true;
        }

        void templateTextBox_Initialized(object sender, EventArgs e)
        {
            // Captures the TextBox text at initialization as the unchanged baseline; if sender is
            // not a TextBox, the baseline stays null.
            OrgStringValue = null;
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                OrgStringValue = textBox.Text;
            }
        }

        /// <summary>
        /// On Enter, pushes the text to its source only when it differs from the baseline, then
        /// commits. A TextBox without a Text binding counts as invalid input and the edit is
        /// cancelled. In both cases the baseline is cleared and the key handled.
        /// </summary>
        private void NumericTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                var exp = textBox.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    if (OrgStringValue != textBox.Text)
                    {
                        exp.UpdateSource();
                    }
                    dataGrid.CommitEdit();
                }
                else
                {
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                }
                OrgStringValue = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Accepts only text int.TryParse can read, such as "-12" or "0". Empty text and entries
        /// like "12dB" or "1.5" show an error box, flag the input invalid and cancel the edit. A
        /// valid value then takes the same push-if-changed and commit path as the plain numeric
        /// box, cancelling only the current cell when there is no binding.
        /// </summary>
        private void AttTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                if (string.IsNullOrEmpty(textBox.Text))
                {
                    ShowErrorMessageBox("ATT input", "ATT input value Error. The input value is null.Please specify a value to number only.");
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                    e.Handled = true;
                    OrgStringValue = null;
                    return;
                }
                int value2 = 0;
                if (!int.TryParse(textBox.Text, out value2))
                {
                    string message = string.Format("ATT input value Error. {0} is not a valid entry. Please specify a value to number only.", textBox.Text);
                    ShowErrorMessageBox("ATT input", message);
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                    e.Handled = true;
                    OrgStringValue = null;
                    return;
                }
                var exp = textBox.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    if (OrgStringValue != textBox.Text)
                    {
                        exp.UpdateSource();
                    }
                    dataGrid.CommitEdit();
                }
                else
                {
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit(DataGridEditingUnit.Cell);
                }
                OrgStringValue = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Like the ATT box, except that the exact text "OFF" is also accepted; the comparison is
        /// case-sensitive, so "off" is rejected.
        /// </summary>
        private void LcfTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                if (string.IsNullOrEmpty(textBox.Text))
                {
                    ShowErrorMessageBox("LCF input", "LCF input value Error. The input value is null. Please specify a value to OFF or number only.");
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                    e.Handled = true;
                    OrgStringValue = null;
                    return;
                }
                int value2 = 0;
                if (!int.TryParse(textBox.Text, out value2) && textBox.Text != "OFF")
                {
                    string message = string.Format("LCF input value Error. {0} is not a valid entry. Please specify a value to OFF or number only.", textBox.Text);
                    ShowErrorMessageBox("LCF input", message);
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                    OrgStringValue = null;
                    e.Handled = true;
                    return;
                }
                var exp = textBox.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    if (OrgStringValue != textBox.Text)
                    {
                        exp.UpdateSource();
                    }
                    dataGrid.CommitEdit();
                }
                else
                {
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                }
                OrgStringValue = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same checks as the ATT box, except that empty text only shows the message: the edit
        /// stays open, the flag is unchanged and the Enter key is left unhandled.
        /// </summary>
        private void UnbalOutAttTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                if (string.IsNullOrEmpty(textBox.Text))
                {
                    ShowErrorMessageBox("UNBAL Out ATT input", "UNBAL Out ATT input value Error. The input value is null. Please specify a value to number only.");
                    return;
                }
                int value2 = 0;
                if (!int.TryParse(textBox.Text, out value2))
                {
                    string message = string.Format("UNBAL Out ATT input value Error. {0} is not a valid entry. Please specify a value to number only.", textBox.Text);
                    ShowErrorMessageBox("UNBAL Out ATT input", message);
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit();
                    e.Handled = true;
                    OrgStringValue = null;
                    return;
                }
                var exp = textBox.GetBindingExpression(TextBox.TextProperty);
                if (exp != null)
                {
                    if (OrgStringValue != textBox.Text)
                    {
                        exp.UpdateSource();
                    }
                    dataGrid.CommitEdit();
                }
                else
                {
                    IsValidNumericInput = false;
                    dataGrid.CancelEdit(DataGridEditingUnit.Cell);
                }
                OrgStringValue = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Error boxes are requested through the messenger with the OpenMessageBoxMessage token;
        /// whichever recipient is registered for that token shows them.
        /// </summary>
        private void ShowErrorMessageBox(string title, string errorMessage)
        {
            var msg = new OpenMessageBoxMessage(errorMessage,
                title,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                MessageBoxResult.OK
                );
            Messenger.Default.Send<OpenMessageBoxMessage>(msg, OpenMessageBoxMessage.Token);
        }
        #endregion

        #region Numeric Up/Down Button

        /// <summary>
        /// Enter on an up/down button commits the current edit, and the key is marked handled.
        /// </summary>
        private void RepeatButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dataGrid.CommitEdit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each up/down button logs the click and asks the view model to step its column for the
        /// button's row together with the selected non-blank rows. It then refreshes
        /// OrgStringValue. Nothing happens when the button is not inside a row.
        /// </summary>
        private void btnMainOutLevelUp_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[MainOutLevel] Up click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(true, PropertyListColumnType.Output1Level, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnMainOutLevelDown_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[MainOutLevel] Down click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(false, PropertyListColumnType.Output1Level, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnUnbalOutAttUp_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[BalOutAtt] Up click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(true, PropertyListColumnType.UNBALOutATT, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnUnbalOutAttDown_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[BalOutAtt] Down click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(false, PropertyListColumnType.UNBALOutATT, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnAttUp_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[ATT] Up click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(true, PropertyListColumnType.ATT, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnAttDown_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[ATT] Down click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(false, PropertyListColumnType.ATT, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnLcfUp_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[LCF] Up click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(true, PropertyListColumnType.LCF, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        private void btnLcfDown_Click(object sender, RoutedEventArgs e)
        {
            int editingRowIndex = 0;
            if (GetDataGridRowIndex(sender as DependencyObject, out editingRowIndex))
            {
                LogOP.InfoFormat("[LCF] Down click at {0}", MyViewModel.getReceiverChannelStr(editingRowIndex));
                MyViewModel.ExecuteUpDownCommand(false, PropertyListColumnType.LCF, editingRowIndex, GetSelectedRowIndexList());
                UpdateOrgStringValue(sender as RepeatButton);
            }
        }

        /// <summary>
        /// Reads the text of the first TextBox in the button's ContentPresenter. After a step, an
        /// Enter or edit end that shows this same text is then seen as unchanged and is not sent
        /// again.
        /// </summary>
        private void UpdateOrgStringValue(RepeatButton repeatButton)
        {
            var cp = VisualTreeUtility.FindVisualAncestor<ContentPresenter>(repeatButton);
            if (cp != null)
            {
                var textBox = VisualTreeUtility.FindFirstChild<TextBox>(cp);
                if (textBox != null)
                {
                    OrgStringValue = textBox.Text;
                }
            }
        }

        #endregion Numeric Up/Down Button

        #region 左右矢印キー押したときにTabキーと同じ挙動にするための特殊処理

        /// <summary>
        /// Filters keys before the grid handles them: blank rows, Tab and the Left/Right arrows get
        /// special treatment, with the row decided by the first selected cell.
        /// </summary>
        private void dataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (dataGrid.SelectedCells.Count > 0) //non selectでもTABで画面選択はできるように
            {
                int rowIndex = dataGrid.Items.IndexOf(dataGrid.SelectedCells[0].Item);
                // On a blank row, Enter, Left and Right are blocked, and Up or Down is blocked
                // only when the row it would move to is also blank. Example: with rows 4 and 5
                // blank and row 4 selected, Down is blocked but Up to row 3 is allowed.
                if (MyViewModel.IsBlankRow(rowIndex))
                {
                    switch (e.Key)
                    {
                        case Key.Return:
                        case Key.Left:
                        case Key.Right:
                            e.Handled = true;
                            break;
                        case Key.Up:
                            if (MyViewModel.IsBlankRow(rowIndex - 1))
                            {
                                e.Handled = true;
                            }
                            break;
                        case Key.Down:
                            if (MyViewModel.IsBlankRow(rowIndex + 1))
                            {
                                e.Handled = true;
                            }
                            break;
                    }
                }
            }

            //タブキーでグループチャンネルプロパティの呼び出しボタンにフォーカスを移す
            if (e.Key == Key.Tab)
            {
                // Tab always leaves the grid: focus goes to chkBoxPB, or to chkBoxUtility while
                // chkBoxPB is collapsed, and the grid's own Tab navigation never runs.
                var focusTarget = chkBoxPB.Visibility == Visibility.Collapsed ? chkBoxUtility : chkBoxPB;
                focusTarget.Focus();
                e.Handled = true;
            }

            // Left and Right never move between cells. They are let through only when keyboard
            // focus is inside the TextBox of the cell being edited, so the caret can still move in
            // the text.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                bool isTextBoxPreviewKeyEvent = false;
                if (this.CurrentEditingCell?.IsEditing == true && this.CurrentEditingCell.IsKeyboardFocusWithin)
                {
                    ContentPresenter p = this.CurrentEditingCell.Content as ContentPresenter;
                    if (p != null)
                    {
                        var child = VisualTreeUtility.FindFirstChild<TextBox>(p);
                        if (child != null)
                        {
                            isTextBoxPreviewKeyEvent = child.IsKeyboardFocusWithin;
                        }
                    }
                }
                if(isTextBoxPreviewKeyEvent == false)
                {
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region 最初の表示直後時の処理

        /// ViewAfter上 最初に表示されたタイミングに行いたい動作があるので、それを行うためのメソッド。
        private bool IsOnceShown { get; set; }
        private void CheckFirstShown()
        {
            // The one-time work runs as soon as the control has a non-zero size; until then each
            // layout or size change retries. IsOnceShown is never reset, so
            // ReflectChannelSelectionToView is called once for the life of this control.
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                IsOnceShown = true;
                MyViewModel.ReflectChannelSelectionToView();
            }
        }

        private void ThisView_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsOnceShown)
            {
                // TabControlのPageを戻ってきたりVisibilityCollapseからの復帰時にも引っかかるので
                CheckFirstShown();
            }
        }


        private void ThisView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!IsOnceShown)
            {
                CheckFirstShown();
            }
        }

        #endregion


        #region "操作ログ出力用処理" Begin

        private void textBox_PBName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tunnelling PreviewKeyDown runs before the KeyDown handlers that validate and commit,
            // so the log records the text as entered, including text that CommitText later
            // rejects.
            if (e.Key == Key.Return)
            {
                int index = 0;
                if (GetDataGridRowIndex(sender as DependencyObject, out index))
                {
                    LogOP.InfoFormat("[PB Name] set [{0}] at {1}", (sender as TextBox).Text,
                        MyViewModel.getReceiverPBTypeStr(index));
                }
            }
        }

        private void textBox_ReceiverName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int index = 0;
                if (GetDataGridRowIndex(sender as DependencyObject, out index))
                {
                    LogOP.InfoFormat("[Receiver Name] set [{0}] at {1}", (sender as TextBox).Text,
                        MyViewModel.getReceiverReceiverModelStr(index));
                }
            }
        }

        private void textBox_DanteID_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The ID entry is logged the same way, even when PreCheckIsDanteValidText later
            // rejects it.
            if (e.Key == Key.Return)
            {
                int index = 0;
                if (GetDataGridRowIndex(sender as DependencyObject, out index))
                {
                    LogOP.InfoFormat("[Dante ID] set [{0}] at {1}", (sender as TextBox).Text, MyViewModel.getReceiverChannelStr(index));
                }
            }
        }

        private void textBox_ChannelLabel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int index = 0;
                if (GetDataGridRowIndex(sender as DependencyObject, out index))
                {
                    LogOP.InfoFormat("[Channel Label] set [{0}] at {1}", (sender as TextBox).Text,
                        MyViewModel.getReceiverChannelStr(index));
                }
            }
        }

        private void textBox_TransmitterName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int index = 0;
                if (GetDataGridRowIndex(sender as DependencyObject, out index))
                {
                    LogOP.InfoFormat("[Transmitter Name] set [{0}] at {1}", (sender as TextBox).Text,
                        MyViewModel.getReceiverChannelTransmitterTypeStr(index));
                }
            }
        }

        #endregion "操作ログ出力用処理" end

        #region Util for Find current selectedCell

        /// <summary>
        /// マウスイベントが起きた位置にあるDataGridのセルの情報を取得する
        /// </summary>
        /// <param name="e">マウスイベント</param>
        /// <param name="rowIndex">行番号</param>
        /// <param name="columnIndex">列番号</param>
        /// <returns></returns>
        private bool GetMouseEventTargetCell(MouseEventArgs e, out int rowIndex, out int columnIndex)
        {
            // Hit-tests the grid at the mouse position and walks up the visual tree, first to the
            // nearest cell or row, then from a cell on to its row. A hit on a row outside any
            // cell, such as a row header, leaves columnIndex at -1 and returns false, and so does
            // reaching the top of the tree. columnIndex is the column's DisplayIndex; rowIndex
            // comes from DataGridRow.GetIndex.
            bool ret = false;

            rowIndex = -1;
            columnIndex = -1;
            HitTestResult result = VisualTreeHelper.HitTest(dataGrid, e.GetPosition(dataGrid));
            if (result != null)
            {
                DependencyObject targetObj = result.VisualHit;
                //Rowまたは、Cellが見つかるまでVisualParentを検索
                while (!(targetObj is DataGridCell) && !(targetObj is DataGridRow))
                {
                    if (targetObj == null)
                    {
                        return false;
                    }
                    targetObj = VisualTreeHelper.GetParent(targetObj);
                }
                DataGridCell targetCell = null;
                columnIndex = -1;
                if (targetObj is DataGridCell)
                {
                    targetCell = targetObj as DataGridCell;
                    columnIndex = targetCell.Column.DisplayIndex;
                    //行を上にたどっていくために、Rowの親のパスを通過した状態にする
                    targetObj = VisualTreeHelper.GetParent(targetObj);
                }
                //Rowが見つかるまでVisualParentを検索
                while (!(targetObj is DataGridRow))
                {
                    if (targetObj == null)
                    {
                        return false;
                    }
                    targetObj = VisualTreeHelper.GetParent(targetObj);
                }

                DataGridRow targetRow = targetObj as DataGridRow;
                rowIndex = targetRow.GetIndex();
                if (columnIndex >= 0 && rowIndex >= 0)
                {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// ViewModelからのプロパティリストのセル選択依頼のハンドラ
        /// </summary>
        /// <param name="selectedIndexList">選択する行の添字のリスト</param>
        private void ChangeListRowsSelection(List<int> selectedIndexList, PropertyListSourceItem scrollTargetItem)
        {
            // 選択で再度着火しないように外しておく
            this.dataGrid.SelectedCellsChanged -= DataGrid_SelectedCellsChanged;

            // FullRow mode selects whole rows; the next left or right press switches back to Cell
            // mode. Any earlier selection is cleared before the requested rows are applied.
            dataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
            dataGrid.UnselectAll();
            // An empty request or a missing scroll target ends with nothing selected. A "deselect
            // all" line is logged only if the user built a selection since the last clear.
            if (selectedIndexList.Count == 0 || scrollTargetItem == null)
            {
                //リストへのフォーカスの状況に関わらずDataGridを選択不能な状況にするため
                if (IsSelectingList == true)
                {
                    IsSelectingList = false;
                    LogOP.InfoFormat("deselect PropertyList all");
                }

                // The handler is reattached on this early return as well; otherwise user
                // selections would stop reaching the view model.
                this.dataGrid.SelectedCellsChanged += DataGrid_SelectedCellsChanged;
                return;
            }

            // 一つ下へのスクロールを計算したいのだけど
            // DataGrid.ViewportHeightプロパティの時点で行描画のpadding部を含んでいるため、
            // LogicalScrollingDirection.Downスクロールを意図した対応
            int nextItemCnt = (int)((this.dataGrid.ActualHeight - this.dataGrid.ColumnHeaderHeight) / this.dataGrid.RowHeight) - 1;

            // Ascending order lets each forward scroll prepare the rows that come next. The
            // caller's list is sorted in place.
            selectedIndexList.Sort();
            for (int i = 0; i < selectedIndexList.Count; ++i)
            {
                int index = selectedIndexList[i];

                // ScrollIntoViewでアサートが飛ばないように
                // セルを選択状態にしようとしているListRowがVirtualized状態ならScrollIntoViewを飛ばすように
                // この処理が適用された場合は実はScrollIntoView以外の副作用が少ないはず
                DataGridRow target = this.dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                // A row whose container already exists is selected without any scrolling.
                if (target != null)
                {
                    target.IsSelected = true;  // 選択。

                    continue;
                }

                if (index < dataGrid.Items.Count && dataGrid.Items[index] != null)
                {
                    // Otherwise the item is scrolled into view so its container is generated. If
                    // the control is hidden, the request is also remembered, to be repeated by
                    // UpdateListRowsSelection once the control is visible.
                    this.dataGrid.ScrollIntoView(dataGrid.Items[index]);  // 一度仮想化された行要素を実体化させるために一度描画する

                    // Non-ViewableならVisibleになるまで遅延する
                    if (this.IsVisible == false)
                    {
                        IsNeedUpdateListRowsSelectionWhenVisible = true;
                    }
                }

                // ScrollIntoViewでアサートが飛ばないように
                // リストの選択状態を反映したいListRowが既に実体化されていれば以下の処理をスキップして実行しない。
                // プロパティでProperListViewを操作動作 のEX対策も兼ねてキャストしてコンテナが取得できたときのみ処理を行うように修正。
                target = this.dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                // The container is looked up again after scrolling; if it still does not exist,
                // the index is skipped.
                if (target != null)
                {
                    target.IsSelected = true;  // 選択。

                    // After the last index no look-ahead scroll happens. For the others, the grid
                    // scrolls nextItemCnt rows further when that item exists, so the next index is
                    // more likely to be realized already.
                    if (i == selectedIndexList.Count - 1)
                    {
                        break;
                    }
                    if (index + nextItemCnt < dataGrid.Items.Count && dataGrid.Items[index + nextItemCnt] != null)
                    {
                        this.dataGrid.ScrollIntoView(dataGrid.Items[index + nextItemCnt]);
                    }
                }
            }

            // MainListと列位置を合わせる
            if (scrollTargetItem != null)
            {
                // The final scroll brings the view model's target item into view, so this grid's
                // vertical position follows the main list.
                this.dataGrid.ScrollIntoView(scrollTargetItem);
            }

            this.dataGrid.SelectedCellsChanged += DataGrid_SelectedCellsChanged;
        }

        /// <summary>
        /// マウスイベントを発生させたセルが居る行の番号を取得する
        /// </summary>
        /// <param name="d"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool GetDataGridRowIndex(DependencyObject d, out int rowIndex)
        {
            // Starts at the parent of d and walks up the visual tree, returning the first
            // DataGridRow's GetIndex. It returns false with -1 when the element is not inside a
            // row, and callers then skip their work.
            rowIndex = -1;
            while (d != null)
            {
                d = VisualTreeHelper.GetParent(d);
                if (d is DataGridRow)
                {
                    DataGridRow row = d as DataGridRow;
                    rowIndex = row.GetIndex();
                    return true;
                }
            }
            return false;
        }

        // 行の連動操作を行った上でUDされたパラメータをかっさらったMuteするのトラブルFIX

        // バランシング出力アッテネータ(_Unbal Out ATT_)のテキストボックス入力で複数行操作して広がりのある範囲に重複値を入力すると、_<上書きしていい行>(_入力した値がメインの行の値と同じ行)が不可操作状態となる。
        // 10dBで複数行選択してズラっと連動させている状態で_リピートボコが押されると_選択した行全ての値がホーム値にMuteされていました。
        // 多分、MainList上の行の選択状態にかかわらず_PropertyListViewで選択した行に対するメソッド呼び出しが行われていて_Muteが呼び出されてしまっているように見えます。

        private List<int> GetSelectedRowIndexList()
        {
            // Unlike the lists built in dataGrid_CellEditEnding and btnTimeReset_Click, this one
            // keeps the edited row. It holds each non-blank selected row once, in SelectedCells
            // order.
            List<int> selectedRowIndexList = new List<int>();

            foreach (var selectedCell in dataGrid.SelectedCells)
            {
                int rowIndex = dataGrid.Items.IndexOf(selectedCell.Item);

                if (rowIndex >= 0 && !selectedRowIndexList.Contains(rowIndex) && !MyViewModel.IsBlankRow(rowIndex))
                {
                    selectedRowIndexList.Add(rowIndex);
                }
            }

            return selectedRowIndexList;
        }

        /// <summary>
        /// Calls UpdateLayout on the cell whose selection changed, so its layout is recomputed at
        /// once.
        /// </summary>
        private void dataGridCell_SelectChanged(object sender, RoutedEventArgs e)
        {
            (sender as DataGridCell).UpdateLayout();
        }
    }
}
