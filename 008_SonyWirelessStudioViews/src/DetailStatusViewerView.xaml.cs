using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The detail status viewer: the pages, their channels, and dropping channels from the device
    /// list into them (StatusViewerViewModelDetail).
    /// </summary>
    public partial class DetailStatusViewerView : UserControl
    {
        /// <summary>
        /// Where a drag of the selected channels started, or null.
        /// </summary>
        private Point? dragStart;

        /// <summary>
        /// Set while the view-model's ClearSelectedItemsMessage empties the list and while the rows
        /// are selected again from their IsChannelViewSelected, so that neither is taken for a
        /// user's selection.
        /// </summary>
        private bool isClearingSelection;

        public DetailStatusViewerView()
        {
            this.InitializeComponent();

            Messenger.Default.Register<SetSelectedTabIndexMessage>(this, SetSelectedTabIndexMessage.Token, message => this.pageTabs.SelectedIndex = message.Index);
            Messenger.Default.Register<ClearSelectedItemsMessage>(this, ClearSelectedItemsMessage.Token, message =>
            {
                if (message.IsForDetail)
                {
                    this.isClearingSelection = true;
                    this.channelList.UnselectAll();
                    this.isClearingSelection = false;
                    // The view-model sets every row's IsChannelViewSelected right after this
                    // message; the rows are selected from those flags once it has done so.
                    this.Dispatcher.BeginInvoke(new Action(this.SelectFlaggedChannels));
                }
            });
            Messenger.Default.Register<ScrollIntoStatusViewerMessage>(this, ScrollIntoStatusViewerMessage.Token, message =>
            {
                object target = message.LastAddedChannelViewModel ?? message.LastAddedChannelViewModelsList?.LastOrDefault();
                if (message.IsForDetail && target != null)
                {
                    this.channelList.ScrollIntoView(target);
                }
            });
            // The number and label columns of every page's rows follow their display settings.
            Messenger.Default.Register<SetStatusViewerColmunWidthMessage>(this, SetStatusViewerColmunWidthMessage.Token, message =>
            {
                foreach (StatusViewerChannelViewModelDetail channel in this.ViewModel.Pages.SelectMany(page => page.StatusViewerChannels).OfType<StatusViewerChannelViewModelDetail>())
                {
                    if (message.ColumnName == "Number")
                    {
                        channel.NumberVisible = message.IsVisible;
                    }
                    else if (message.ColumnName == "Label")
                    {
                        channel.LabelVisible = message.IsVisible;
                    }
                }
            });
        }

        private StatusViewerViewModelDetail ViewModel => this.DataContext as StatusViewerViewModelDetail;

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel?.OnListViewLoaded();
            this.ViewModel?.ContainerViewModel.OnListViewLoaded();
        }

        private void PageTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != this.pageTabs || this.ViewModel == null)
            {
                return;
            }

            this.ViewModel.PageSelectionChanged(
                e.AddedItems.OfType<StatusViewerPageViewModel>().FirstOrDefault(),
                e.RemovedItems.OfType<StatusViewerPageViewModel>().FirstOrDefault());
        }

        /// <summary>
        /// Selects exactly the rows whose IsChannelViewSelected is set, rows without a container
        /// included, so that the list shows the shared selection row for row.
        /// </summary>
        private void SelectFlaggedChannels()
        {
            this.isClearingSelection = true;
            this.channelList.UnselectAll();
            foreach (StatusViewerChannelViewModelDetail channel in this.ViewModel.ContainerViewModel.ChannelViewModels.Where(channel => channel.IsChannelViewSelected))
            {
                this.channelList.SelectedItems.Add(channel);
            }
            this.isClearingSelection = false;
        }

        /// <summary>
        /// Only a user's selection is sent to the view-model. The view-model's clearing and
        /// reselecting, and changes that leave every row as its IsChannelViewSelected already is
        /// (rows dropped when a page's rows are replaced), are not sent back: the shared selection
        /// would be rebuilt from this page's rows alone.
        /// </summary>
        private void ChannelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isClearingSelection
                || (e.AddedItems.OfType<StatusViewerChannelViewModelDetail>().All(item => item.IsChannelViewSelected)
                    && e.RemovedItems.OfType<StatusViewerChannelViewModelDetail>().All(item => !item.IsChannelViewSelected)))
            {
                return;
            }

            this.ViewModel?.ContainerViewModel.OnSelectedItemsChanged(this.channelList.SelectedItems.OfType<StatusViewerChannelViewModelDetail>().ToList());
        }

        private void ChannelList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.dragStart = e.GetPosition(this.channelList);
        }

        /// <summary>
        /// Dragging the selected channels moves them within the page.
        /// </summary>
        private void ChannelList_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || this.dragStart == null || this.ViewModel == null)
            {
                return;
            }

            Vector moved = e.GetPosition(this.channelList) - this.dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            this.dragStart = null;
            var data = new DragDropData(this.ViewModel.DragSourceName);
            if (this.ViewModel.CanDragDataToMove(data))
            {
                DragDrop.DoDragDrop(this.channelList, new DataObject(this.ViewModel.DragDropDataFormat, data), DragDropEffects.Move);
            }
        }

        private void ChannelList_DragOver(object sender, DragEventArgs e)
        {
            DragDropData data = this.DataOf(e);
            e.Effects = data == null ? DragDropEffects.None
                : data.DragSourceName == this.ViewModel.DragSourceName ? DragDropEffects.Move : DragDropEffects.Copy;
            e.Handled = true;
        }

        /// <summary>
        /// Channels dragged from another view are added at the drop position; channels of this
        /// view are moved there.
        /// </summary>
        private void ChannelList_Drop(object sender, DragEventArgs e)
        {
            DragDropData data = this.DataOf(e);
            if (data == null)
            {
                return;
            }

            var item = VisualTreeUtility.FindVisualAncestor<ListBoxItem>(e.OriginalSource as DependencyObject);
            int index = item != null ? this.channelList.ItemContainerGenerator.IndexFromContainer(item) : this.channelList.Items.Count;
            if (data.DragSourceName == this.ViewModel.DragSourceName)
            {
                if (this.ViewModel.CanDropDataToMove(data))
                {
                    this.ViewModel.DropDataToMove(index, data);
                }
            }
            else if (this.ViewModel.CanDropDataToAdd(data))
            {
                this.ViewModel.DropDataToAdd(index, data);
            }
        }

        private DragDropData DataOf(DragEventArgs e)
        {
            return this.ViewModel == null ? null : e.Data.GetData(this.ViewModel.DragDropDataFormat) as DragDropData;
        }
    }
}
