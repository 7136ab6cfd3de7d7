/*
 * Code-behind for the scan parameter window. It keeps non-digit typing and non-digit pastes out of
 * the repeat-count and threshold-level text boxes. It holds the repeat count between 1 and 10 and
 * passes it to the view model. One click in a grid cell opens that cell for editing. The view
 * model is taken from DataContext when the window loads, and text changes before that are not
 * forwarded. Mouse-down records the column a press began in, and mouse-up acts on that record and
 * then resets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// ScanParameterWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SpectrumAnalyzerScanParameterWindow : WindowBase
    {

		#region プロパティ

		// 開始セルのカラムインデックス
		int SelectStartCellColumnIndex { get; set; }

		// マウスボタンが押下されているか
		bool IsMouseButtonPressed { get; set; }

		// 現在編集中のセル
		DataGridCell CurrentEditingCell { get; set; }

		// 最後に選択されていた行
		DataGridRow LastSelectedRow { get; set; }

		/// <summary>
		/// ViewModel
		/// </summary>
		private SpectrumAnalyzerScanParameterViewModel MyViewModel { get; set; }

		#endregion

		#region 実装データ

		// 入力文字列の正規表現
		static Regex InputRegex = new Regex(@"[\d]");

		// Typed text, an input-method composition included, must be the digits 0-9 only.
		static Regex TextInputRegex = new Regex(@"^[0-9]+$");

		#endregion

		#region コンストラクタ

		public SpectrumAnalyzerScanParameterWindow()
        {
			this.InitializeComponent();

            // Lets other code close the window by sending this message on its token; the window
            // itself is the registered recipient.
            Messenger.Default.Register<CloseScanParameterWindowMessage>(this, CloseScanParameterWindowMessage.Token, message =>
            {
                this.Close();
            });
		}

		#endregion

		#region イベントハンドラ

		private void window_Loaded(object sender, RoutedEventArgs e)
		{
			// Relies on DataContext already holding the scan parameter view model when the window
			// loads; later handlers use this value.
			this.MyViewModel = this.DataContext as SpectrumAnalyzerScanParameterViewModel;

			this.MyViewModel.OnLoadedWindow();
		}

		private void window_Closed(object sender, EventArgs e)
		{
			// 閉じられたことをメッセージで通知する
			OnClosedSpectrumAnalyzerScanParameterWindowMessage message = new OnClosedSpectrumAnalyzerScanParameterWindowMessage();
			// Listeners hear of the close before the view model is cleaned up below.
			Messenger.Default.Send(message, OnClosedSpectrumAnalyzerScanParameterWindowMessage.Token);

			// ViewModelのクリーンアップを実行する
			var vm = this.DataContext as GalaSoft.MvvmLight.ICleanup;
			if (vm != null)
			{
				vm.Cleanup();
			}
		}

		private void repeatRepeatCountUp_Click(object sender, RoutedEventArgs e)
		{
			int current = 0;
			// The new text goes through txtRepeatCount_TextChanged, which clamps it: 10 becomes 11
			// and is set back to 10. Text that does not parse leaves the box unchanged.
			if (int.TryParse(this.txtRepeatCount.Text, out current))
			{
				this.txtRepeatCount.Text = (current + 1).ToString();
			}
		}

		private void repeatRepeatCountDown_Click(object sender, RoutedEventArgs e)
		{
			int current = 0;
			// Same as the up button in reverse: 1 becomes 0, and TextChanged sets it back to 1.
			if (int.TryParse(this.txtRepeatCount.Text, out current))
			{
				this.txtRepeatCount.Text = (current - 1).ToString();
			}
		}

		private void txtRepeatCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects typed text that is not all 0-9, including an input-method composition.
			if (!TextInputRegex.IsMatch(e.Text))
			{
				// Marking the event handled stops the text from reaching the box, so a minus sign,
				// decimal point or letter is refused.
				e.Handled = true;
			}
		}

		private void txtThresholdLevel_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Same digits-only rule as the repeat count, so this box takes no sign or decimal
			// point from typing.
			if (!TextInputRegex.IsMatch(e.Text))
			{
				e.Handled = true;
			}
		}

		private void txtRepeatCount_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Only Paste is inspected; every other command passes through untouched.
			if (e.Command == ApplicationCommands.Paste)
			{
				this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
			}
		}

		private void txtThresholdLevel_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command == ApplicationCommands.Paste)
			{
				this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
			}
		}


		private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e)
		{
			string txt = Clipboard.GetText();
			// InputRegex has no anchors, so a paste is blocked only when the clipboard text
			// contains no digit at all; for example "ab" is refused while "12" goes through.
			if (!InputRegex.IsMatch(txt))
			{
				e.Handled = true;
				return;
			}
		}

		private void txtRepeatCount_TextChanged(object sender, TextChangedEventArgs e)
		{
			int newValue = 0;
			// Text that does not parse, such as an empty box, is left alone and is not passed to
			// the view model.
			if (int.TryParse(this.txtRepeatCount.Text, out newValue))
			{
				// Setting Text here raises this handler again with the clamped value; for example
				// "0" becomes "1" and "25" becomes "10".
				if (newValue < 1)
				{
					this.txtRepeatCount.Text = "1";
				}
                else if (newValue > 10)
                {
                    this.txtRepeatCount.Text = "10";
                }

				// MyViewModel is null until window_Loaded runs, so text set before then is not
				// forwarded.
				if (this.MyViewModel != null)
				{
					// Text is read again so the view model gets the clamped value rather than
					// newValue.
					this.MyViewModel.RepeatCount = int.Parse(this.txtRepeatCount.Text);
				}
			}
		}

		private void DataGridComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Acts only when one selection replaces another, so a selection made with nothing
			// removed does not trigger a commit.
			if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1)
			{
				// ComboBoxの選択項目に変更があったらコミットを行う
				var binding = (sender as ComboBox).GetBindingExpression(Selector.SelectedIndexProperty);
				if (binding != null)
				{
					// Pushes the chosen index to the bound item before the grid's edit is
					// committed.
					binding.UpdateSource();
					this.dataGrid.CommitEdit();
				}
			}
		}

		private void dataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			int rowIndex, columnIndex;
			// A press outside any cell leaves the flag and the start column unchanged.
			if (!GetMouseEventTargetCell(e, out rowIndex, out columnIndex))
			{
				return;
			}

			this.IsMouseButtonPressed = true;

			// 開始セルのカラムインデックスを設定する
			SelectStartCellColumnIndex = columnIndex;
		}

		private void dataGrid_MouseUp(object sender, MouseButtonEventArgs e)
		{
			int rowIndex, columnIndex;
			// Opens a cell only when the press began in display column 1 and the release also
			// lands on a cell; the release's row and column are what get used.
			if ((this.SelectStartCellColumnIndex == 1) && GetMouseEventTargetCell(e, out rowIndex, out columnIndex))
			{
				// ここで選択セルの情報を取得し、ComboBoxを表示させる
				var cell = new DataGridCellInfo(this.dataGrid.Items[rowIndex], this.dataGrid.Columns[columnIndex]);
				// ContainerFromItem gives null when the item has no row container, and then
				// nothing is opened.
				var row = this.dataGrid.ItemContainerGenerator.ContainerFromItem(cell.Item) as DataGridRow;
				if (row != null)
				{
					var index = this.dataGrid.Columns.IndexOf(cell.Column);
					// The first column, index 0, is never put into edit mode here.
					if (index > 0)
					{
						// GetCellContent returns the element inside the cell, and its Parent is
						// the DataGridCell itself.
						this.CurrentEditingCell = this.dataGrid.Columns[index].GetCellContent(row).Parent as DataGridCell;
						if (this.CurrentEditingCell != null && this.CurrentEditingCell.IsEnabled)
						{
							if (!this.CurrentEditingCell.IsEditing)
							{
								// CurrentCellをEditCellに編集するようにする
								this.dataGrid.BeginEdit();

								// フォーカスをセットし、編集モードに設定する
								this.CurrentEditingCell.Focus();
								this.CurrentEditingCell.IsEditing = true;

								// 全選択状態を解除する
								this.dataGrid.UnselectAllCells();
							}
						}
					}
				}
			}

			// フラグとパラメータを解除する
			this.IsMouseButtonPressed = false;
			// -1 matches no column, so a mouse-up with no recorded press never opens a cell.
			this.SelectStartCellColumnIndex = -1;
		}

		/// <summary>
		/// マウスイベントの対象となったセルが存在するか判定し、存在する場合は行インデックスと列インデックスを取得する
		/// </summary>
		/// <param name="e"></param>
		/// <param name="rowIndex"></param>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		private bool GetMouseEventTargetCell(MouseEventArgs e, out int rowIndex, out int columnIndex)
		{
			bool result = false;

			rowIndex = -1;
			columnIndex = -1;

			// The hit is taken in the grid's own coordinates. It is usually an element deep inside
			// a cell, so the loop below walks up through its parents.
			HitTestResult hitTestResult = VisualTreeHelper.HitTest(this.dataGrid, e.GetPosition(this.dataGrid));
			if (hitTestResult != null)
			{
				DependencyObject obj = hitTestResult.VisualHit;

				// セルを上から探す
				while ((!(obj is DataGridCell) && !(obj is DataGridRow)))
				{
					if (obj == null)
					{
						// The walk reached the top of the tree without meeting a cell or a row, so
						// the point is not on grid content.
						return false;
					}
					obj = VisualTreeHelper.GetParent(obj);
				}

				// 列を探す
				DataGridCell cell = null;
				columnIndex = -1;
				// If the walk stopped at a row first, for example on a row header, columnIndex
				// stays -1 and the result is false.
				if (obj is DataGridCell)
				{
					cell = obj as DataGridCell;
					// DisplayIndex is the column's position on screen, which can differ from its
					// place in Columns after the columns are reordered.
					columnIndex = cell.Column.DisplayIndex;
				}

				// 行を探す
				while (!(obj is DataGridRow))
				{
					if (obj == null)
					{
						return false;
					}
					obj = VisualTreeHelper.GetParent(obj);
				}
				DataGridRow row = obj as DataGridRow;
				// Example: a click in the second shown column of the third row gives rowIndex 2
				// and columnIndex 1, and the method returns true.
				rowIndex = row.GetIndex();

				// 行と列を表すインデックスが0以上であれば、セルが存在することになる
				if (columnIndex >= 0 && rowIndex >= 0)
				{
					result = true;
				}
			}

			return result;
		}

		#endregion

	}
}
