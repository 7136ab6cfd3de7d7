using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// SimpleStatusViewerView.xaml の相互作用ロジック
    /// </summary>
    public partial class SimpleStatusViewerView : UserControl
    {
        #region プライベートメソッド

        #region プロパティ

        private SimpleStatusViewerViewModel MyViewModel;

        private bool IsOnceShown { get; set; } // 一度でも表示されたか？

        /// <summary>
        /// Set while the view-model's ClearSelectedItemsMessage empties the list and while the tiles
        /// are selected again from their IsControlSelected, so that neither is taken for a user's
        /// selection.
        /// </summary>
        private bool isClearingSelection;

        #endregion

        #region コンストラクタ

        public SimpleStatusViewerView()
        {
			InitializeComponent();

            // Captured once at construction; a DataContext assigned later is not picked up by
            // MyViewModel.
            this.MyViewModel = this.DataContext as SimpleStatusViewerViewModel;

            // The simple viewer's share of the selection messages (IsForDetail false), handled as
            // DetailStatusViewerView handles the detail ones.
            Messenger.Default.Register<ClearSelectedItemsMessage>(this, ClearSelectedItemsMessage.Token, message =>
            {
                if (!message.IsForDetail)
                {
                    this.isClearingSelection = true;
                    this.simpleStatusControlsContainerView.UnselectAll();
                    this.isClearingSelection = false;
                    // The view-model sets every tile's IsControlSelected right after this message;
                    // the tiles are selected from those flags once it has done so.
                    this.Dispatcher.BeginInvoke(new Action(this.SelectFlaggedControls));
                }
            });
            Messenger.Default.Register<ScrollIntoStatusViewerMessage>(this, ScrollIntoStatusViewerMessage.Token, message =>
            {
                if (!message.IsForDetail && message.LastAddedChannelViewModel != null)
                {
                    this.simpleStatusControlsContainerView.ScrollIntoView(message.LastAddedChannelViewModel);
                }
            });
		}

		#endregion

		#region イベントハンドラ

		/// <summary>
		/// The child is made to share this view's DataContext only when both contexts are already
		/// set.
		/// </summary>
		private void groupSettingControl_Loaded(object sender, RoutedEventArgs e)
		{
			// ポップアップ表示用の暫定対応
			if (this.groupSettingControl.DataContext != null && this.DataContext != null)
			{
				this.groupSettingControl.DataContext = this.DataContext;
			}
		}

        private void SimpleStatusControlsContainerView_Loaded(object sender, RoutedEventArgs e)
        {
            this.MyViewModel.OnContainerViewLoaded();
        }

        /// <summary>
        /// Selects exactly the tiles whose IsControlSelected is set, so that the list shows the
        /// shared selection tile for tile.
        /// </summary>
        private void SelectFlaggedControls()
        {
            this.isClearingSelection = true;
            this.simpleStatusControlsContainerView.UnselectAll();
            foreach (StatusViewerChannelViewModelSimple channel in this.MyViewModel.ContainerViewModel.SimpleChannelViewModels.Where(channel => channel.IsControlSelected))
            {
                this.simpleStatusControlsContainerView.SelectedItems.Add(channel);
            }
            this.isClearingSelection = false;
        }

        /// <summary>
        /// The channels picked in the view become the selection the container view-model works on.
        /// The view-model's clearing and reselecting, and changes that leave every tile as its
        /// IsControlSelected already is, are not sent back: the shared selection would be rebuilt
        /// from this page's tiles alone.
        /// </summary>
        private void SimpleStatusControlsContainerView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isClearingSelection
                || (e.AddedItems.OfType<StatusViewerChannelViewModelSimple>().All(item => item.IsControlSelected)
                    && e.RemovedItems.OfType<StatusViewerChannelViewModelSimple>().All(item => !item.IsControlSelected)))
            {
                return;
            }

            this.MyViewModel.ContainerViewModel.OnSelectedItemsChanged(((ListBox)sender).SelectedItems.Cast<StatusViewerChannelViewModelSimple>().ToList());
        }

		#region ウィンドウ表示完了時の処理

		private void ThisView_LayoutUpdated(object sender, EventArgs e)
		{
			if (this.IsOnceShown == false)
			{
				this.CheckFirstShown();
			}
		}

		/// <summary>
		/// 表示幅が更新されたら、表示完了したか状態が更新されているか判定する。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ThisView_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (this.IsOnceShown == false)
			{
				this.CheckFirstShown();
			}
		}

		/// <summary>
		/// 初回表示が完了したか判定する。
		/// </summary>
		private void CheckFirstShown()
		{
			// Both LayoutUpdated and SizeChanged lead here because either may report the first
			// nonzero size; IsOnceShown makes the channel selection reflect only once.
			if (this.ActualWidth > 0 && this.ActualHeight > 0)
			{
				// ウィンドウの表示が行われたので、フラグを立てる
				this.IsOnceShown = true;

                this.MyViewModel.ContainerViewModel.ReflectChannelSelectionToView();
                this.SelectFlaggedControls();
			}
		}

		#endregion

		#endregion

		#endregion
	}
}
