/*
 * Code-behind for a wizard step with two numeric text boxes and an editable data grid. The repeat
 * count is held to 1–10. The threshold is held to 5–30 in dBuVemf or -108 to -83 in dBm, through
 * input filters, spin buttons, clamping while typing and a final clamp on LostFocus. Accepted
 * values go to the step's view model, which Loaded fetches from the DataContext. In the grid,
 * PreviewMouseDown switches to cell selection and records the pressed column, MouseDown drops
 * selection on disabled rows or cells and hooks a release handler, and MouseUp opens a cell of the
 * recorded column for editing, then resets the record to -1. All three locate the cell under the
 * pointer through GetMouseEventTargetCell.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Sony.WirelessStudio.Views.Utilities;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// DetectOccupiedChannelsStepView.xaml の相互作用ロジック
    /// </summary>
    public partial class DetectOccupiedChannelsStepView : UserControl
    {
        /// <summary>
        /// 数字の入力判定
        /// </summary>
        private static Regex InputRegex = new Regex("[\\d]"); //match a digit.
        /// <summary>
        /// Typed text, an input-method composition included, must be the digits 0-9 only.
        /// </summary>
        private static Regex TextInputRegex = new Regex("^[0-9]+$");
        /// <summary>初期化する</summary>
        public DetectOccupiedChannelsStepView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// loadイベントでviewmodelを取得する
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベントデータ</param>
        private void view_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only while MyViewModel is still unset, so a later Loaded keeps the first view
            // model. The DataContext must be the whole adviser view model, not the step's own. If
            // either cast yields null, MyViewModel stays null: handlers that check it do nothing,
            // while the spin buttons and the threshold input filter read it directly and so depend
            // on this step having succeeded.
            if (this.MyViewModel is null && this.DataContext != null)
            {
                ChannelPlanAdviserViewModel viewModel = this.DataContext as ChannelPlanAdviserViewModel;
                if (viewModel?.DetectOccupiedChannelsStep != null)
                {
                    this.MyViewModel = viewModel.DetectOccupiedChannelsStep as DetectOccupiedChannelsStepViewModel;
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the select start cell column.
        /// </summary>
        /// <value>
        /// The index of the select start cell column.
        /// </value>
        private int SelectStartCellColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets whether the mouse button is pressed on a cell.
        /// </summary>
        /// <value>
        /// true while the mouse button is pressed.
        /// </value>
        private bool IsMouseButtonPressed { get; set; }

        /// <summary>
        /// Gets the current editing cell.
        /// </summary>
        /// <value>
        /// The current editing cell.
        /// </value>
        private DataGridCell CurrentEditingCell { get; set; }

        /// <summary>
        /// Gets the last selected row.
        /// </summary>
        /// <value>
        /// The last selected row.
        /// </value>
        private DataGridRow LastSelectedRow { get; set; }

        /// <summary>
        /// Gets the view model
        /// </summary>
        /// <value>
        /// The my view model.
        /// </value>
        private DetectOccupiedChannelsStepViewModel MyViewModel { get; set; }
        /// <summary>
        /// UpButton Click 
        /// </summary>
        /// <param name="sender">
        /// repeat button
        /// </param>
        /// <param name="e">
        /// click
        /// </param>
        private void repeatRepeatCountUp_Click(object sender, RoutedEventArgs e)
        {
            // The text box, not the view model, holds the current value, so empty or non-numeric
            // text makes TryParse fail and the click does nothing. The count only rises while
            // below 10, giving the same ceiling as txtRepeatCount_TextChanged.
            int currentNumber = 0;
            if (int.TryParse(this.txtRepeatCount.Text, out currentNumber) && currentNumber < 10)
            {
                this.txtRepeatCount.Text = (currentNumber + 1).ToString();
                // Setting Text above already raises txtRepeatCount_TextChanged, which stores the
                // same number when the view model is present; this line stores it directly as
                // well.
                MyViewModel.RepeatCount = (currentNumber + 1);
            }
        }
        /// <summary>
        /// DownButton Click 
        /// </summary>
        /// <param name="sender">
        /// repeat button
        /// </param>
        /// <param name="e">
        /// click
        /// </param>
        private void repeatRepeatCountDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the up button: the count only falls while above 1, so 1 is the floor.
            int currentNumber = 0;
            if (int.TryParse(this.txtRepeatCount.Text, out currentNumber) && currentNumber > 1)
            {
                this.txtRepeatCount.Text = (currentNumber - 1).ToString();
                MyViewModel.RepeatCount = (currentNumber - 1);
            }
        }
        /// <summary>
        /// UpButton Click 
        /// </summary>
        /// <param name="sender">
        /// repeat button
        /// </param>
        /// <param name="e">
        /// click
        /// </param>
        private void repeatThresholdUp_Click(object sender, RoutedEventArgs e)
        {
            int currentNumber = 0;
            if (int.TryParse(this.txtThresholdLevel.Text, out currentNumber))
            {
                // The ceiling depends on the unit: 30 in dBuVemf, -83 otherwise. E.g. in dBm the
                // text "-84" becomes "-83", and at "-83" the click does nothing.
                int max = this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf ? 30 : -83;


                if (currentNumber < max)
                {
                    // Only the text changes here; txtThresholdLevel_TextChanged, raised by this
                    // assignment, copies the new number into the view model.
                    this.txtThresholdLevel.Text = (currentNumber + 1).ToString();
                }
            }
        }
        /// <summary>
        /// DownButton Click 
        /// </summary>
        /// <param name="sender">
        /// repeat button
        /// </param>
        /// <param name="e">
        /// click
        /// </param>
        private void repeatThresholdDown_Click(object sender, RoutedEventArgs e)
        {
            int currentNumber = 0;
            if (int.TryParse(this.txtThresholdLevel.Text, out currentNumber))
            {
                // The floor is 5 in dBuVemf and -108 otherwise, the same bounds that
                // txtThresholdLevel_LostFocus enforces.
                int min = this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf ? 5 : -108;
                if (currentNumber > min)
                {
                    this.txtThresholdLevel.Text = (currentNumber - 1).ToString();
                }
            }
        }
        /// <summary>
        /// 数字以外の入力を抑止する
        /// </summary>
        /// <param name="sender">textbox</param>
        /// <param name="e">input data </param>
        private void txtRepeatCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each composition must be one or more ASCII digits; anything else (letters, spaces,
            // signs, non-ASCII digits) is rejected by marking the event handled. Pasted text is
            // checked separately in txtRepeatCount_PreviewExecuted.
            if (!TextInputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 数字以外の入力を抑止する（dBm時は'-'を許可）
        /// </summary>
        /// <param name="sender">textbox</param>
        /// <param name="e">input data </param>
        private void txtThresholdLevel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Non-digit input is always blocked in dBuVemf, whose range has no negatives. In dBm,
            // the single character "-" is let through so that values such as -90 can be typed.
            // Where the minus lands is not checked here; text that then fails to parse is skipped
            // by TextChanged and settled on LostFocus.
            if (!TextInputRegex.IsMatch(e.Text))
            {
                if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf)
                {
                    e.Handled = true;
                }
                else if (e.Text != "-")
                {
                    e.Handled = true;

                }
            }
        }
        /// <summary>
        /// txtRepeatCount PreviewExecuted
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <Comment>
        /// When txtRepeatCount PreviewExecuted, execute this event handler
        /// </Comment>
        /// <param name="e">
        /// data
        /// </param>
        private void txtRepeatCount_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the Paste command is inspected; every other command passes through unchanged.
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        /// <summary>
        /// txtThresholdLevel PreviewExecuted
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <Comment>
        /// When txtThresholdLevel PreviewExecuted, execute this event handler           
        /// 
        /// </Comment>
        /// <param name="e">
        /// data
        /// </param>
        private void txtThresholdLevel_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }
        /// <summary>
        /// 貼り付ける文字列に数字が含まれない場合は貼り付けを抑止する
        /// </summary>
        /// <param name="currentText">currentText</param>
        /// <param name="e">e</param>
        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e)
        {
            // The clipboard decides, not the box: the paste is cancelled only when the clipboard
            // text holds no digit at all. E.g. "abc" is blocked, while "a1" passes and lands in
            // the box, where TextChanged skips text that does not parse as a whole number.
            string strClipboard = System.Windows.Clipboard.GetText();
            if (!InputRegex.IsMatch(strClipboard))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// txtRepeatCount_TextChanged
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <param name="e">
        /// TextChanged
        /// </param>
        private void txtRepeatCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or non-numeric text leaves both box and view model untouched. E.g. "0" is
            // rewritten to "1" and "25" to "10". Rewriting Text raises this handler again, and
            // that second pass finds an in-range value and stores it.
            int number = 0;
            if (int.TryParse(this.txtRepeatCount.Text, out number))
            {
                if (number < 1)
                {
                    this.txtRepeatCount.Text = "1";
                    // MyViewModel is null until Loaded has fetched it, so text changes before then
                    // only clamp the box.
                    if (MyViewModel != null)
                    {
                        MyViewModel.RepeatCount = 1;
                    }
                }
                else if (number > 10)
                {
                    this.txtRepeatCount.Text = "10";
                    if (MyViewModel != null)
                    {
                        MyViewModel.RepeatCount = 10;
                    }
                }
                else
                {
                    if (MyViewModel != null)
                    {
                        MyViewModel.RepeatCount = number;
                    }
                }
            }
        }
        /// <summary>
        /// txtThresholdLevel
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <param name="e">
        /// selectedtextbox
        /// </param>
        private void txtThresholdLevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing is clamped or stored until Loaded has provided the view model, because the
            // bounds depend on its RFLevelUnit.
            if (this.MyViewModel == null)
            {
                return;
            }

            int number = 0;
            if (int.TryParse(this.txtThresholdLevel.Text, out number))
            {
                // Only one bound per unit is enforced while typing: the top (30) in dBuVemf and
                // the bottom (-108) in dBm. The other bound is left to LostFocus because partial
                // entries cross it. Typing "15" passes through "1", below 5, and typing "-90"
                // passes through "-9", above -83.
                if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf && number > 30)
                {
                    this.txtThresholdLevel.Text = "30";
                    this.MyViewModel.DetectThresholdLevel = 30;
                }
                else if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBm && number < -108)
                {
                    this.txtThresholdLevel.Text = "-108";
                    this.MyViewModel.DetectThresholdLevel = -108;
                }
                else
                {
                    // A value in range, or past a bound not checked here, is stored as typed. E.g.
                    // "2" in dBuVemf is stored as 2 until LostFocus raises it to 5.
                    MyViewModel.DetectThresholdLevel = int.Parse(this.txtThresholdLevel.Text);
                }
            }
        }
        /// <summary>
        /// txtThresholdLevel_LostFocus
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <param name="e">
        /// selectedtextbox
        /// </param>
        private void txtThresholdLevel_LostFocus(object sender, RoutedEventArgs e)
        {
            // Final check when the box loses focus: both bounds for the current unit are applied
            // to the text, then the result is stored.
            if (this.MyViewModel == null)
            {
                return;
            }

            int number = 0;
            if (int.TryParse(this.txtThresholdLevel.Text, out number))
            {
                if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf)
                {
                    if (number < 5)
                    {
                        this.txtThresholdLevel.Text = "5";
                    }
                    else if (number > 30)
                    {
                        this.txtThresholdLevel.Text = "30";
                    }
                }
                else if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBm)
                {
                    if (number < -108)
                    {
                        this.txtThresholdLevel.Text = "-108";
                    }
                    else if (number > -83)
                    {
                        this.txtThresholdLevel.Text = "-83";
                    }
                }

                // The text is parsed again because it may just have been replaced by a clamped
                // value. E.g. "3" in dBuVemf becomes "5", and 5 is stored.
                MyViewModel.DetectThresholdLevel = int.Parse(this.txtThresholdLevel.Text);
            }
            else
            {
                // Empty or unparseable text, such as a lone "-", stores a default without changing
                // the text: the floor 5 in dBuVemf, the ceiling -83 in dBm.
                if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBuVemf)
                {
                    MyViewModel.DetectThresholdLevel = 5;
                }
                else if (this.MyViewModel.RFLevelUnit == RFLevelUnit.dBm)
                {
                    MyViewModel.DetectThresholdLevel = -83;
                }
            }
        }
        /// <summary>
        /// TextBox_GotFocus
        /// </summary>
        /// <param name="sender">
        /// textbox
        /// </param>
        /// <param name="e">
        /// gotfocus
        /// </param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // SelectAll is queued on the dispatcher rather than called at once. It then runs
                // after the focus change and any mouse click that caused it have been processed,
                // so the click cannot place the caret over the selection.
                this.Dispatcher.InvokeAsync(delegate
                {
                    textBox.SelectAll();
                });
            }
        }


        /// <summary>
        /// Datagrid的ComboBox选择改变时提交此Item的编辑
        /// </summary>
        /// <param name="sender">ComboBox</param>
        /// <param name="e">选择改变数据</param>
        private void DataGridComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Acts only when one item replaces another. This skips a freshly created combo box
            // getting its first selection, where nothing is removed, and a cleared selection,
            // where nothing is added.
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1)
            {
                // 当选择被替换时
                BindingExpression bindingExpression = (sender as ComboBox).GetBindingExpression(Selector.SelectedIndexProperty);
                if (bindingExpression != null)
                {
                    // SelectedIndex is pushed to the bound item at once and the grid edit is
                    // committed, so the choice is saved without the user leaving the cell.
                    bindingExpression.UpdateSource();
                    this.dataGrid.CommitEdit();
                }
            }
        }

        /// <summary>处理预览鼠标按下</summary>
        /// <param name="sender">若干</param>
        /// <param name="e">一些数据</param>
        private void dataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A grid that starts in full-row mode switches to per-cell selection on the first
            // press and stays that way.
            if (this.dataGrid.SelectionUnit == DataGridSelectionUnit.FullRow)
            {
                this.dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            }

            int targetRowIndex;
            int targetColumnIndex;
            // Records the display index of the pressed cell; dataGrid_MouseUp later edits that
            // column. A press outside any cell keeps the old value, which is -1 after any MouseUp,
            // or 0 before the first one.
            if (this.GetMouseEventTargetCell(e, out targetRowIndex, out targetColumnIndex))
            {
                this.IsMouseButtonPressed = true;
                this.SelectStartCellColumnIndex = targetColumnIndex;
            }
        }

        /// <summary>处理鼠标按下</summary>
        /// <param name="sender">若干</param>
        /// <param name="e">一些数据</param>
        private void dataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            int targetRowIndex;
            int targetColumnIndex;
            // Presses that do not land on a cell change nothing.
            if (!this.GetMouseEventTargetCell(e, out targetRowIndex, out targetColumnIndex))
            {
                return;
            }

            // MouseUpイベントハンドラ登録 Datagridからマイマウスが外出時も起動出来る
            Mouse.AddPreviewMouseUpOutsideCapturedElementHandler(this.dataGrid, this.dataGrid_MouseUp);

            // The column index is the DisplayIndex from GetMouseEventTargetCell, used here as a
            // position in Columns, so the two orders are taken to match. The row container, looked
            // up from the item, can be null.
            DataGridCellInfo cellInfo = new DataGridCellInfo(this.dataGrid.Items[targetRowIndex], this.dataGrid.Columns[targetColumnIndex]);
            DataGridRow row = this.dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;

            // 選択不可
            if (row != null && row.IsEnabled == false)
            {
                // A press on a disabled row clears any selection the press produced and abandons a
                // pending edit.
                this.dataGrid.UnselectAllCells();
                this.dataGrid.CancelEdit();
                return;
            }

            // A disabled cell in an enabled row gets the same treatment, except that the method
            // ends here anyway.
            DataGridCell selectCell = this.dataGrid.Columns[targetColumnIndex].GetCellContent(row).Parent as DataGridCell;
            if (selectCell != null && selectCell.IsEnabled == false)
            {
                this.dataGrid.UnselectAllCells();
                this.dataGrid.CancelEdit();
            }
        }

        /// <summary>处理鼠标松开</summary>
        /// <param name="sender">若干</param>
        /// <param name="e">一些数据</param>
        private void dataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            int targetRowIndex;
            int targetColumnIndex;
            // First path: the press began past the first column and the release is over a cell.
            // The start column, not the release column, is edited in the release row, so a drag
            // ending in another column still edits the column where it began.
            if (this.SelectStartCellColumnIndex > 0 &&
                this.GetMouseEventTargetCell(e, out targetRowIndex, out targetColumnIndex))
            {
                // 実行編集単元格
                DataGridCellInfo cellInfo = new DataGridCellInfo(this.dataGrid.Items[targetRowIndex], this.dataGrid.Columns[this.SelectStartCellColumnIndex]);
                DataGridRow row = this.dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
                if (row != null)
                {
                    // IndexOf turns the column back into a Columns position; its test above 0
                    // repeats the start-column check.
                    int columnIndex = this.dataGrid.Columns.IndexOf(cellInfo.Column);
                    if (columnIndex > 0)
                    {
                        // CurrentEditingCell is found as the parent of the column's content
                        // element in this row.
                        this.CurrentEditingCell = this.dataGrid.Columns[columnIndex].GetCellContent(row).Parent as DataGridCell;

                        // 編集可能時
                        if (this.CurrentEditingCell != null
                            && this.CurrentEditingCell.IsEnabled
                            && this.CurrentEditingCell.IsEditing == false)
                        {
                            // Editing steps: BeginEdit on the grid, focus on the cell, IsEditing
                            // set on it. Then the first TextBox inside the cell's content gets
                            // focus with all its text selected, so typing replaces the old value.
                            // A null or disabled cell, or one already editing, skips these steps.
                            this.dataGrid.BeginEdit();
                            this.CurrentEditingCell.Focus();
                            this.CurrentEditingCell.IsEditing = true;

                            ContentPresenter cellControl = this.dataGrid.Columns[columnIndex].GetCellContent(row) as ContentPresenter;
                            if (cellControl != null)
                            {
                                TextBox textBox = VisualTreeUtility.FindFirstChild<TextBox>(cellControl);
                                if (textBox != null)
                                {
                                    textBox.Focus();
                                    textBox.SelectAll();
                                }
                            }
                        }
                        else if (this.dataGrid.SelectedCells.Count > 0)
                        {
                            // Selectedリストのセルが有効ではない為、最も近い行を選択
                            DataGridRow currentRow = null;
                            // When the release cell cannot be opened but cells are selected, a
                            // selected row is used instead. rowGap holds the index of the best row
                            // so far, not a distance. E.g. target row 5 with selected rows 2 then
                            // 4: row 2 beats the starting int.MaxValue, then row 4 (distance 1)
                            // beats row 2 (distance 3), so row 4 is chosen.
                            int rowGap = int.MaxValue;
                            foreach (DataGridCellInfo cell in this.dataGrid.SelectedCells)
                            {
                                DataGridRow targetRow = this.dataGrid.ItemContainerGenerator.ContainerFromItem(cell.Item) as DataGridRow;
                                if (targetRow != null && Math.Abs(targetRowIndex - targetRow.GetIndex()) < Math.Abs(targetRowIndex - rowGap))
                                {
                                    rowGap = targetRow.GetIndex();
                                    currentRow = targetRow;
                                }
                            }

                            // The chosen row gets the same editing steps in the start column.
                            if (currentRow != null)
                            {
                                // 編集單元格
                                this.CurrentEditingCell = this.dataGrid.Columns[columnIndex].GetCellContent(currentRow).Parent as DataGridCell;

                                // 編集可能時
                                if (this.CurrentEditingCell != null
                                    && this.CurrentEditingCell.IsEnabled
                                    && this.CurrentEditingCell.IsEditing == false)
                                {
                                    this.dataGrid.BeginEdit();
                                    this.CurrentEditingCell.Focus();
                                    this.CurrentEditingCell.IsEditing = true;

                                    ContentPresenter cellControl = this.dataGrid.Columns[columnIndex].GetCellContent(currentRow) as ContentPresenter;
                                    if (cellControl != null)
                                    {
                                        TextBox textBox = VisualTreeUtility.FindFirstChild<TextBox>(cellControl);
                                        if (textBox != null)
                                        {
                                            textBox.Focus();
                                            textBox.SelectAll();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (this.dataGrid.SelectedCells.Count > 0 && this.SelectStartCellColumnIndex >= 0 && this.LastSelectedRow != null)
            {
                // Fallback when the press began in column 0 or the release missed a cell. With a
                // selection and a LastSelectedRow, the start column of that row is opened with the
                // same editing steps; a start index of -1 skips this.
                this.CurrentEditingCell = this.dataGrid.Columns[this.SelectStartCellColumnIndex].GetCellContent(this.LastSelectedRow).Parent as DataGridCell;

                // 編集可能時
                if (this.CurrentEditingCell != null
                    && this.CurrentEditingCell.IsEnabled
                    && this.CurrentEditingCell.IsEditing == false)
                {
                    this.dataGrid.BeginEdit();
                    this.CurrentEditingCell.Focus();
                    this.CurrentEditingCell.IsEditing = true;

                    ContentPresenter cellControl = this.dataGrid.Columns[this.SelectStartCellColumnIndex].GetCellContent(this.LastSelectedRow) as ContentPresenter;
                    if (cellControl != null)
                    {
                        TextBox textBox = VisualTreeUtility.FindFirstChild<TextBox>(cellControl);
                        if (textBox != null)
                        {
                            textBox.Focus();
                            textBox.SelectAll();
                        }
                    }
                }
            }

            // With the start column reset to -1, a later release without a fresh cell press falls
            // through both branches. So a mouse-up caught outside the grid does nothing but this
            // reset.
            this.IsMouseButtonPressed = false;
            this.SelectStartCellColumnIndex = -1;
        }

        /// <summary>
        /// Gets the target cell.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>true:Success/false:Failure</returns>
        private bool GetMouseEventTargetCell(MouseEventArgs e, out int rowIndex, out int columnIndex)
        {
            // Hit-tests the grid at the pointer position, then walks up visual parents from the
            // element hit until a DataGridCell or DataGridRow is reached. It returns false if it
            // passes the root first.
            bool isResult = false;
            // Both outputs start at -1 and can stay so on failure; rowIndex may also be set while
            // false is returned.
            rowIndex = -1;
            columnIndex = -1;

            HitTestResult result = VisualTreeHelper.HitTest(this.dataGrid, e.GetPosition(this.dataGrid));
            if (result != null)
            {
                DependencyObject targetObject = result.VisualHit;
                while (!(targetObject is DataGridCell) && !(targetObject is DataGridRow))
                {
                    if (targetObject == null)
                    {
                        return false;
                    }
                    else
                    {
                        targetObject = VisualTreeHelper.GetParent(targetObject);
                    }
                }

                DataGridCell targetCell = null;
                columnIndex = -1;
                // Only a cell yields a column. A hit on a row but outside any cell leaves
                // columnIndex at -1, so the result is false.
                if (targetObject is DataGridCell)
                {
                    targetCell = targetObject as DataGridCell;
                    columnIndex = targetCell.Column.DisplayIndex;
                }

                // From the cell, the walk continues up to its row to get the row index.
                while (!(targetObject is DataGridRow))
                {
                    if (targetObject == null)
                    {
                        return false;
                    }
                    else
                    {
                        targetObject = VisualTreeHelper.GetParent(targetObject);
                    }
                }

                DataGridRow targetRow = targetObject as DataGridRow;
                rowIndex = targetRow.GetIndex();
                // Success needs both indexes; GetIndex returns -1 for a row not tied to an item.
                if (columnIndex >= 0 && rowIndex >= 0)
                {
                    isResult = true;
                }
            }

            return isResult;
        }
    }
}
