/*
 * Code-behind for a grid step that drives cell selection and editing in dataGrid from the mouse. A
 * preview press switches the grid to cell selection and records the column of the cell under the
 * pointer. The press handler clears selection and cancels editing when the hit row or cell is
 * disabled, and hooks the release handler so it also runs outside the element holding mouse
 * capture. On release, a cell in the recorded column enters edit mode with its text selected, then
 * the recorded state is reset. ComboBox picks in the grid are pushed to their binding and
 * committed at once.
 */
using Sony.WirelessStudio.Views.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// Interaction logic for SelectAvailableChannelsStepView.xaml
    /// </summary>
    public partial class SelectAvailableChannelsStepView : UserControl
    {
        public SelectAvailableChannelsStepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 开始选中的列的Index
        /// </summary>
        int SelectStartCellColumnIndex { get; set; }

        /// <summary>
        /// 鼠标左键是否被按下
        /// </summary>
        bool IsMouseButtonPressed { get; set; }

        /// <summary>
        /// 当前编辑对象
        /// </summary>
        DataGridCell CurrentEditingCell { get; set; }

        /// <summary>
        /// 最后被选中的行
        /// </summary>
        DataGridRow LastSelectedRow { get; set; }

        /// <summary>
        /// ComboBox的SelectionChanged响应
        /// </summary>
        private void DataGridComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a one-for-one swap to a different item is handled; this skips the initial fill,
            // where nothing is removed, and reselecting the same item.
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 && e.AddedItems[0] != e.RemovedItems[0])
            {
                var bindingExpression = (sender as ComboBox).GetBindingExpression(Selector.SelectedIndexProperty);
                if(bindingExpression != null)
                {
                    // Pushing SelectedIndex to the source before CommitEdit means the new value is
                    // stored without waiting for the cell to lose focus.
                    bindingExpression.UpdateSource();
                    this.dataGrid.CommitEdit();
                }
            }
        }

        private void dataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // From the first press on, the grid stays in cell selection, so later presses can
            // select single cells rather than whole rows.
            if (this.dataGrid.SelectionUnit == DataGridSelectionUnit.FullRow)
            {
                this.dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            }
            int rowIndex, columnIndex;
            // If the press is not over a cell, no start column is recorded, and the release
            // handler will find no start column above zero.
            if (!this.GetMouseEventTargetCell(e, out rowIndex, out columnIndex))
            {
                return;
            }

            this.IsMouseButtonPressed = true;
            // This is the column's DisplayIndex, from GetMouseEventTargetCell; the release handler
            // uses it as an index into Columns.
            this.SelectStartCellColumnIndex = columnIndex;
        }

        private void dataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            int rowIndex, columnIndex;
            if (!this.GetMouseEventTargetCell(e, out rowIndex, out columnIndex))
            {
                return;
            }

            // Registered on every press over a cell, so dataGrid_MouseUp also runs when the button
            // is released after capture moved elsewhere.
            Mouse.AddPreviewMouseUpOutsideCapturedElementHandler(this.dataGrid, this.dataGrid_MouseUp);

            // The cell info is built only to reach the row item, and through it the row container.
            var cellInfo = new DataGridCellInfo(this.dataGrid.Items[rowIndex], this.dataGrid.Columns[columnIndex]);
            var lastSelectedRow = this.dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
            // Clicking a disabled row or cell clears selection and cancels any edit, so nothing
            // stays selected there.
            if (lastSelectedRow != null && !lastSelectedRow.IsEnabled)
            {
                this.dataGrid.UnselectAllCells();
                this.dataGrid.CancelEdit();
                return;
            }
            var cell = this.dataGrid.Columns[columnIndex].GetCellContent(lastSelectedRow).Parent as DataGridCell;
            if (cell != null && !cell.IsEnabled)
            {
                this.dataGrid.UnselectAllCells();
                this.dataGrid.CancelEdit();
                return;
            }
        }

        private void dataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            int rowIndex, columnIndex;
            // Only a press that started past column 0 and a release over a cell take this path;
            // the reset value -1 and the initial 0 both fail the test.
            if (SelectStartCellColumnIndex > 0 && this.GetMouseEventTargetCell(e, out rowIndex, out columnIndex))
            {
                // The row comes from the release point but the column from the press, so pressing
                // at row 1, column 2 and releasing at row 4, column 3 edits row 4, column 2.
                var cellInfo = new DataGridCellInfo(dataGrid.Items[rowIndex], dataGrid.Columns[SelectStartCellColumnIndex]);
                var lastSelectedRow = dataGrid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item) as DataGridRow;
                if (lastSelectedRow != null)
                {
                    var index = dataGrid.Columns.IndexOf(cellInfo.Column);
                    if (index > 0)
                    {
                        this.CurrentEditingCell = this.dataGrid.Columns[index].GetCellContent(lastSelectedRow).Parent as DataGridCell;
                        if (this.CurrentEditingCell != null && this.CurrentEditingCell.IsEnabled && !this.CurrentEditingCell.IsEditing)
                        {
                            // BeginEdit, focus and IsEditing are set in this order so the cell
                            // under the pointer becomes the one being edited.
                            this.dataGrid.BeginEdit();
                            this.CurrentEditingCell.Focus();
                            this.CurrentEditingCell.IsEditing = true;
                            var presenter = dataGrid.Columns[index].GetCellContent(lastSelectedRow) as ContentPresenter;
                            if (presenter != null)
                            {
                                // The first TextBox in the cell is focused with its text selected,
                                // so typing replaces the value.
                                var textBox = VisualTreeUtility.FindFirstChild<TextBox>(presenter);
                                if (textBox != null)
                                {
                                    textBox.Focus();
                                    textBox.SelectAll();
                                }
                            }
                        }
                        else if (dataGrid.SelectedCells.Count > 0)
                        {
                            // If that cell cannot be edited, the selected row nearest the release
                            // row is used. Starting the best index at Int32.MaxValue lets the
                            // first realized row win. Releasing at row 5 with rows 2 and 7
                            // selected gives distances 3 and 2, so row 7 is picked. On a tie, the
                            // row met first in SelectedCells is kept.
                            DataGridRow targetRow = null;
                            int index1 = System.Int32.MaxValue;
                            // 根据选中的e.GetPosition(dataGrid)所在的行来判断哪个是需要编辑的行
                            foreach (DataGridCellInfo dataGridCellInfo in dataGrid.SelectedCells)
                            {
                                var tempRow = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGridCellInfo.Item) as DataGridRow;
                                if (tempRow != null && Math.Abs(rowIndex - tempRow.GetIndex()) < Math.Abs(rowIndex - index1))
                                {
                                    index1 = tempRow.GetIndex();
                                    targetRow = tempRow;
                                }
                            }

                            if (targetRow != null)
                            {
                                this.CurrentEditingCell = this.dataGrid.Columns[index].GetCellContent(targetRow).Parent as DataGridCell;
                                if (this.CurrentEditingCell != null && this.CurrentEditingCell.IsEnabled && !this.CurrentEditingCell.IsEditing)
                                {
                                    this.dataGrid.BeginEdit();
                                    this.CurrentEditingCell.Focus();
                                    this.CurrentEditingCell.IsEditing = true;
                                    var presenter = dataGrid.Columns[index].GetCellContent(targetRow) as ContentPresenter;
                                    if (presenter != null)
                                    {
                                        var textBox = VisualTreeUtility.FindFirstChild<TextBox>(presenter);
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
            else if (dataGrid.SelectedCells.Count > 0 && SelectStartCellColumnIndex >= 0 && this.LastSelectedRow != null)
            {
                // When the press was not tracked past column 0 or the release missed a cell, a
                // start column of 0 or more and LastSelectedRow decide which cell to edit.
                this.CurrentEditingCell = this.dataGrid.Columns[SelectStartCellColumnIndex].GetCellContent(this.LastSelectedRow).Parent as DataGridCell;
                if (this.CurrentEditingCell != null && this.CurrentEditingCell.IsEnabled && !this.CurrentEditingCell.IsEditing)
                {
                    this.dataGrid.BeginEdit();
                    this.CurrentEditingCell.Focus();
                    this.CurrentEditingCell.IsEditing = true;
                    var presenter = dataGrid.Columns[SelectStartCellColumnIndex].GetCellContent(this.LastSelectedRow) as ContentPresenter;
                    if (presenter != null)
                    {
                        var textBox = VisualTreeUtility.FindFirstChild<TextBox>(presenter);
                        if (textBox != null)
                        {
                            textBox.Focus();
                            textBox.SelectAll();
                        }
                    }
                }
            }
            // Resetting the start column to -1 makes both branches above fail on a later release
            // until a new press records a column.
            this.IsMouseButtonPressed = false;
            this.SelectStartCellColumnIndex = -1;
        }

        /// <summary>
        /// 获取MouseDown事件目标
        /// </summary>
        private bool GetMouseEventTargetCell(MouseEventArgs e, out int rowIndex, out int columnIndex)
        {
            // The method succeeds only when the hit walks up to a DataGridCell and then to its
            // DataGridRow. A hit on a row outside any cell leaves columnIndex at -1 and returns
            // false.
            bool isSuccess = false;
            rowIndex = -1;
            columnIndex = -1;
            var hit = VisualTreeHelper.HitTest(this.dataGrid, e.GetPosition(this.dataGrid));
            if (hit != null)
            {
                DependencyObject dep = hit.VisualHit;
                // The walk goes up to whichever of cell or row comes first; reaching the top of
                // the tree without one returns false.
                while (!(dep is DataGridCell) && !(dep is DataGridRow))
                {
                    if (dep == null)
                    {
                        return false;
                    }
                    dep = VisualTreeHelper.GetParent(dep);
                }

                DataGridCell cell = null;
                columnIndex = -1;
                if (dep is DataGridCell)
                {
                    cell = dep as DataGridCell;
                    // DisplayIndex is the column's position on screen, which can differ from its
                    // index in Columns.
                    columnIndex = cell.Column.DisplayIndex;
                }

                while (!(dep is DataGridRow))
                {
                    if (dep == null)
                    {
                        return false;
                    }
                    dep = VisualTreeHelper.GetParent(dep);
                }
                var srcDataGridRow = dep as DataGridRow;
                // GetIndex gives the row's position in the grid's items, which the handlers use to
                // index Items.
                rowIndex = srcDataGridRow.GetIndex();
                if (columnIndex >= 0 && rowIndex >= 0)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }
    }
}
