/*
 * Passes events from the spectrum analyzer view to its view model. A messenger message about new
 * CPA data makes the view model apply that data to the graph and the scan parameters. The scroll
 * bar slides the spectrum viewer. The scan and file lists copy their selections into the view
 * model's collections. When either list's bound collection changes, its first item is selected and
 * scrolled into view, which raises the selection handler and refreshes the view model's selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;


namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// SpectrumAnalyzerView.xaml の相互作用ロジック
    /// </summary>
    public partial class SpectrumAnalyzerView : UserControl
    {
		/// <summary>
		/// Has no setter, so it is taken once in the constructor from the DataContext that
		/// InitializeComponent leaves; a DataContext assigned later is not picked up.
		/// </summary>
		private SpectrumAnalyzerViewModel MyViewModel { get; }

		public SpectrumAnalyzerView()
        {
            this.InitializeComponent();

			this.MyViewModel = this.DataContext as SpectrumAnalyzerViewModel;

			// Each CPA update message refreshes both the graph and the scan parameters from the
			// view model's data.
			Messenger.Default.Register<UpdateCPADataOfSpectrumAnalyzerMessage>(this, UpdateCPADataOfSpectrumAnalyzerMessage.Token, message =>
			{
				this.MyViewModel.ApplyCPADataToGraph();
				this.MyViewModel.ApplyCPADataToScanParameter();
			});
		}

		/// <summary>
		/// スクロールバーの位置に応じて描画位置をスライドさせる
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void scrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
		{
			// The scroll value is used directly as the viewer's horizontal offset.
			this.spectrumViewer.HorizontalOffset = e.NewValue;
		}

		// スキャン結果リストの選択項目が変更になったら、選択された結果情報アイテムを確定する
		private void listViewScanList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IList selectedItems = (sender as ListView).SelectedItems;
			if (selectedItems != null)
			{
				// The collection is rebuilt from every selected item, not just the added ones, so
				// it mirrors the list. Each item must be a ScannedResultInfo, or the cast in the
				// loop throws.
				this.MyViewModel.SelectedScanListInfos.Clear();
				foreach (SpectrumAnalyzerViewModel.ScannedResultInfo info in selectedItems)
				{
					this.MyViewModel.SelectedScanListInfos.Add(info);
				}

				this.MyViewModel.OnScanListSelectionChanged();
			}
		}

		// スキャン結果リストの選択項目の更新を検知するイベント
		private void listViewScanList_TargetUpdated(object sender, DataTransferEventArgs e)
		{
			// リストのコレクション変更イベントをフックする
			(this.listViewScanList.ItemsSource as INotifyCollectionChanged).CollectionChanged += listViewScanList_CollectionChanged;
		}

		// スキャン結果リストのコレクションの更新を検知するイベント
		private void listViewScanList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Any change, a removal included, moves the selection to the first item; an empty list
			// is left as it is.
			if (this.listViewScanList.Items.Count > 0)
			{
				// 選択状態を解除してから0番目を選択させる
				this.listViewScanList.SelectedIndex = 0;
				// Setting SelectedIndex raises listViewScanList_SelectionChanged, so the view
				// model's selection follows.
				this.listViewScanList.ScrollIntoView(this.listViewScanList.Items[0]);
			}
		}

		// ファイル結果リストの選択項目が変更になったら、選択された結果情報アイテムを確定する
		private void listViewFileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IList selectedItems = (sender as ListView).SelectedItems;
			if (selectedItems != null)
			{
				// Rebuilt from every selected item, the same way as for the scan list.
				this.MyViewModel.SelectedFileListInfos.Clear();
				foreach (SpectrumAnalyzerViewModel.ScannedResultInfo info in selectedItems)
				{
					this.MyViewModel.SelectedFileListInfos.Add(info);
				}

				this.MyViewModel.OnFileListSelectionChanged();
			}
		}

		// ファイル結果リストの選択項目の更新を検知するイベント
		private void listViewFileList_TargetUpdated(object sender, DataTransferEventArgs e)
		{
			// リストのコレクション変更イベントをフックする
			(this.listViewFileList.ItemsSource as INotifyCollectionChanged).CollectionChanged += listViewFileList_CollectionChanged;
		}

		// ファイル結果リストんコレクションの更新を検知するイベント
		private void listViewFileList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (this.listViewFileList.Items.Count > 0)
			{
				// 選択状態を解除してから0番目を選択させる
				this.listViewFileList.SelectedIndex = 0;
				this.listViewFileList.ScrollIntoView(this.listViewFileList.Items[0]);
			}

			// Unlike the scan list, the file list tells the view model of every change, even when
			// the list is now empty.
			this.MyViewModel.OnFileListCollectionChanged();
		}
	}
}
