/*
 * Keeps three tree views (a receiver tree, a BC/DWX tree and an RMU tree) in step with the
 * IsSelected and IsHighlighted flags of their node view models. Mouse and key handlers on the
 * receiver tree collect its highlighted nodes and pass them to the view model. They also start a
 * drag-and-drop from the item area, and highlight the channels or receivers under a DWR or PB node
 * when one is picked. Messages from the default messenger re-apply view-model state to the
 * receiver tree after a channel is added, or select a BC/DWX node by index; picking a BC/DWX node
 * sends its index back. Child containers often don't exist yet when state must be applied, so
 * several steps hook ItemContainerGenerator.StatusChanged and finish once the status reaches
 * ContainersGenerated.
 */
namespace Sony.WirelessStudio.Views
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalaSoft.MvvmLight.Messaging;
    using Sony.WirelessStudio.ViewModels;
    using Sony.WirelessStudio.ViewModels.Messaging;
    using Sony.WirelessStudio.Views.Utilities;
    #endregion

    /// <summary>
    /// DeviceListview.xaml
    /// </summary>
    public partial class DeviceListView : UserControl
    {
        /// <summary>
        /// Index sent when no BC/DWX node is selected.
        /// </summary>
        private const int InvalidIndex = -1;

        /// <summary>
        /// Whether the SelectedItemChanged handling of the receiver tree is suppressed.
        /// </summary>
        private bool SelectedItemChangedEventLocked;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceListView"/> class.
        /// </summary>
        public DeviceListView()
        {
            // InitializeComponent has to run first, because it creates the named trees that the
            // rest of the constructor subscribes to.
            InitializeComponent();
            // The view model is captured once here and used by most handlers;
            // receiverTree_MouseMove instead reads DataContext again on each move.
            MyViewModel = this.DataContext as DeviceListViewModel;

            // The message carries the most recently added channel node; each one triggers a full
            // pass that re-applies selection and highlight to every receiver and PB container.
            Messenger.Default.Register<ChangeDeviceNodeSelectionMessage>(
                this,
                ChangeDeviceNodeSelectionMessage.Token,
                (message) =>
                    {
                        this.SetHilightStatusToReceiverTreeNodes(message.LastAddedChannelNodeViewModel);
                    });

            // The message carries a position in the BC/DWX tree's top-level items, and that node
            // becomes the selected one.
            Messenger.Default.Register<SelectBCDwxNodeMessage>(
                this,
                SelectBCDwxNodeMessage.Token,
                (message) =>
                {
                    SetSelectedStatusToBCDwxTreeNode(message.SelectedIndex);
                });

            // These two handlers are attached by reference so that
            // SetHilightStatusToReceiverTreeNodes and SetSelectedStatusToBCDwxTreeNode can detach
            // and reattach them around selection changes they make themselves.
            this.receiverTree.SelectedItemChanged += this.receiverTree_SelectedItemChanged;
            this.bcDwxTree.SelectedItemChanged += this.bcDwxTree_SelectedItemChanged;
            // The EventSetter in the item container style makes every generated receiver-tree item
            // route its Expanded event to receiverTree_OnExpanded, with that TreeViewItem as the
            // sender.
            this.receiverTree.ItemContainerStyle.Setters.Add(new EventSetter(TreeViewItem.ExpandedEvent, new RoutedEventHandler(this.receiverTree_OnExpanded)));
        }
        #endregion Constructor
        
        #region Property

        /// <summary>
        /// Gets the my view model.
        /// </summary>
        private DeviceListViewModel MyViewModel { get; }

        /// <summary>
        /// receiverTreeのContent要素
        /// </summary>
        private ItemsPresenter ReceiverTreeCoreItemsPresenter { get; set; }

        #endregion Property

        /// <summary>
        /// Gets or sets the last added channel.
        /// </summary>
        /// <value>
        /// The last added channel.
        /// </value>
        private DeviceListDWRChannelNodeViewModel LastAddedChannelNodeViewModel { get; set; }

        /// <summary>
        /// Handles the Loaded event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void receiverTree_Loaded(object sender, RoutedEventArgs e)
        {
            // The ItemsPresenter found in the tree's template is the area that
            // HitTestReceiverTreeCoreBody tests against. Until this runs it is null, so presses
            // and drags on the receiver tree are ignored.
            this.ReceiverTreeCoreItemsPresenter = VisualTreeUtility.FindControl(this.receiverTree, typeof(ItemsPresenter)) as ItemsPresenter;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dragging.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dragging; otherwise, <c>false</c>.
        /// </value>
        private bool IsDragging { get; set; }

        /// <summary>
        /// Handles the PreviewMouseDown event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void receiverTree_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press outside the item area, such as on a scroll bar, returns here without arming
            // a drag and without touching any selection or highlight.
            if (!this.HitTestReceiverTreeCoreBody(e.OriginalSource as DependencyObject))
            {
                return;
            }

            // Arms drag-and-drop; receiverTree_MouseMove starts a drag only while this flag is
            // true.
            this.IsDragging = true;

            // The foreach casts every item to DeviceListNodeViewModel, so the tree must hold only
            // that type. Nodes in HighlightedItems get IsHighlighted set; every other node loses
            // both flags. For example, with nodes A, B and C where only B is highlighted, B is
            // marked highlighted and A and C are cleared.
            foreach (DeviceListNodeViewModel deviceListNodeView in this.receiverTree.AllItems)
            {
                if (this.receiverTree.HighlightedItems.Contains(deviceListNodeView))
                {
                    deviceListNodeView.IsHighlighted = true;
                }
                else
                {
                    deviceListNodeView.IsSelected = false;
                    deviceListNodeView.IsHighlighted = false;
                }
            }

            // The loop above may have cleared IsSelected on the selected item if it was not
            // highlighted, so it is set back here.
            if (this.receiverTree.SelectedItem != null)
            {
                (this.receiverTree.SelectedItem as DeviceListNodeViewModel).IsSelected = true;
            }


            // Taking keyboard focus lets the Up and Down keys act on this tree, and
            // receiverTree_PreviewKeyUp then reports the resulting highlight.
            this.receiverTree.Focus();
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonUp event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void receiverTree_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button always ends the armed drag state, whether or not a drag took
            // place.
            this.IsDragging = false;

            // Unlike the press handler, this pass changes only IsHighlighted and leaves IsSelected
            // alone. It collects the highlighted nodes in AllItems order.
            List<DeviceListNodeViewModel> hilitedNode = new List<DeviceListNodeViewModel>();
            foreach (DeviceListNodeViewModel deviceListNodeView in this.receiverTree.AllItems)
            {
                if (this.receiverTree.HighlightedItems.Contains(deviceListNodeView))
                {
                    deviceListNodeView.IsHighlighted = true;
                    hilitedNode.Add(deviceListNodeView);
                }
                else
                {
                    deviceListNodeView.IsHighlighted = false;
                }
            }

            // The view model always receives the complete highlighted set, which is an empty list
            // when nothing is highlighted.
            this.MyViewModel.OnMultiNodeHilighted(hilitedNode);
        }

        /// <summary>
        /// Handles the PreviewKeyUp event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void receiverTree_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Up and Down re-sync the highlight; any other key goes to the control's base
            // OnPreviewKeyUp and returns.
            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                base.OnPreviewKeyUp(e);
                return;
            }

            // This is the same pass as on mouse-up, so moving with the arrow keys reports the
            // highlighted set to the view model just as a click does.
            List<DeviceListNodeViewModel> hilitedNode = new List<DeviceListNodeViewModel>();
            foreach (DeviceListNodeViewModel deviceListNodeView in this.receiverTree.AllItems)
            {
                if (this.receiverTree.HighlightedItems.Contains(deviceListNodeView))
                {
                    deviceListNodeView.IsHighlighted = true;
                    hilitedNode.Add(deviceListNodeView);
                }
                else
                {
                    deviceListNodeView.IsHighlighted = false;
                }
            }

            this.MyViewModel.OnMultiNodeHilighted(hilitedNode);
        }

        /// <summary>
        /// Handles the MouseEnter event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void receiverTree_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering clears the flag, so a button held down before the pointer came in from
            // outside cannot start a drag; a new press inside the item area is needed.
            this.IsDragging = false;
        }

        /// <summary>
        /// Handles the MouseLeave event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void receiverTree_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving with the left button still down keeps an armed drag; leaving with it up
            // disarms it.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                this.IsDragging = false;
            }
        }

        /// <summary>
        /// Handles the MouseMove event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void receiverTree_MouseMove(object sender, MouseEventArgs e)
        {
            // Both guards return quietly: the sender must be a TreeView, and DataContext must be
            // the list view model that supplies the drag data.
            TreeView treeView = sender as TreeView;
            if (treeView == null)
            {
                return;
            }

            DeviceListViewModel viewModel = this.DataContext as DeviceListViewModel;
            if (viewModel == null)
            {
                return;
            }

            // A drag starts only when all three hold: the left button is down, the pointer is over
            // the item area and not a scroll bar, and a press there armed IsDragging.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!this.HitTestReceiverTreeCoreBody(e.OriginalSource as DependencyObject))
                {
                    return;
                }

                if (!this.IsDragging)
                {
                    return;
                }

                // The payload is a DragDropData built from the view model's DragSourceName, stored
                // under the view model's DragDropDataFormat key. A drop target must ask for that
                // same format to read it. DoDragDrop blocks until the drop ends and offers Copy
                // only.
                var dragSourceName = new DragDropData(viewModel.DragSourceName);
                var data = new DataObject(viewModel.DragDropDataFormat, dragSourceName);
                DragDrop.DoDragDrop(treeView, data, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Handles the SelectedItemChanged event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs`1"/> instance containing the event data.</param>
        private void receiverTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SetChannelStatus sets this lock while it changes the IsSelected values of channel
            // containers. Selection changes made that way are ignored here, so they never reach
            // the view model.
            if (this.SelectedItemChangedEventLocked)
            {//初期選択をした場合の選択は無効
                return;
            }

            // A repeated notification for the same item does nothing.
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            // When selection moves between two nodes that are both already in HighlightedItems,
            // only their IsSelected flags swap. The range highlight stays as it is, and the view
            // model is not notified.
            if (e.OldValue != null
                && e.OldValue is DeviceListNodeViewModel
                && e.NewValue != null
                && e.NewValue is DeviceListNodeViewModel
                && this.receiverTree.HighlightedItems.Contains(e.OldValue)
                && this.receiverTree.HighlightedItems.Contains(e.NewValue))
            {//範囲選択している内でノード選択された場合はHilight選択されているため検索を行わない
                (e.OldValue as DeviceListNodeViewModel).IsSelected = false;
                (e.NewValue as DeviceListNodeViewModel).IsSelected = true;
                return;
            }

            // The view model is told about the change first, with both old and new items; either
            // one may be null.
            this.MyViewModel.OnSelectedItemChangedByMouseClick(e.OldValue, e.NewValue);

            // For a DWR node, its own container is found and each channel under it is highlighted.
            // For example, an expanded receiver with four channels gets all four highlighted. A
            // collapsed one has no generated channel containers, so FindContainer returns null and
            // nothing is highlighted.
            if (e.NewValue is DeviceListDWRNodeViewModel)
            {
                DeviceListDWRNodeViewModel result = e.NewValue as DeviceListDWRNodeViewModel;
                TreeViewItem container = null;
                // A node with no Parent is searched for from the tree root. Otherwise the parent's
                // container is found first and the node is searched for beneath it.
                if (result.Parent == null)
                {
                    container = this.FindContainer(receiverTree, result);
                }
                else
                {
                    TreeViewItem parentitem = this.FindContainer(receiverTree, result.Parent);
                    container = this.FindContainer(parentitem, result);
                }

                if (container != null)
                {//受信機は自身のChannelをHilight状態に変更
                    foreach (DeviceListNodeViewModel channel in result.Children)
                    {
                        TreeViewItem result_child = this.FindContainer(container, channel);
                        if (result_child != null)
                        {
                            this.receiverTree.SetHighlightedStatus(result_child, true);
                        }
                    }
                }
            }
            else if (e.NewValue is DeviceListPBNodeViewModel)
            {
                // For a PB node, every receiver container under it and every channel container
                // under each receiver is highlighted, two levels deep.
                DeviceListPBNodeViewModel result = e.NewValue as DeviceListPBNodeViewModel;
                TreeViewItem pb_container = this.FindContainer(receiverTree, result);
                if (pb_container != null)
                {
                    foreach (DeviceListNodeViewModel receiverNode in result.Children)
                    {
                        TreeViewItem receiver_container = this.FindContainer(pb_container, receiverNode);
                        if (receiver_container != null)
                        {
                            this.receiverTree.SetHighlightedStatus(receiver_container, true);
                        }

                        // The channel loop runs even when the receiver container is null.
                        // FindContainer returns null for a null parent, so in that case no channel
                        // is highlighted.
                        foreach (DeviceListNodeViewModel channelNode in receiverNode.Children)
                        {
                            TreeViewItem channel_container = this.FindContainer(receiver_container, channelNode);
                            if (channel_container != null)
                            {
                                this.receiverTree.SetHighlightedStatus(channel_container, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Receivers the tree on expanded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void receiverTree_OnExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles, so a parent item's setter can also run this handler with the
            // parent as the sender. A sender that is not a TreeViewItem is ignored.
            TreeViewItem expandedTVI = sender as TreeViewItem;

            if (expandedTVI == null)
            {
                return;
            }

            // For a generated TreeViewItem the Header is the bound node view model. Only DWR and
            // PB nodes get any work here.
            DeviceListNodeViewModel expandedNodeVM = expandedTVI.Header as DeviceListNodeViewModel;
            if (expandedNodeVM is DeviceListDWRNodeViewModel)
            {
                DeviceListDWRNodeViewModel receiverNodeVM = expandedNodeVM as DeviceListDWRNodeViewModel;
                // Right after expanding, the child containers may not exist yet. If they are
                // ready, channel state is applied at once; otherwise it waits for the generator.
                // Passing false means expanding never scrolls to the last added channel.
                if (expandedTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    this.SetChannelStatus(expandedTVI, receiverNodeVM, false);
                }
                else
                {
                    // This handler stays attached, so it re-applies channel state each later time
                    // this item's generator reaches ContainersGenerated.
                    expandedTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                        {
                            if (expandedTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                this.SetChannelStatus(expandedTVI, receiverNodeVM, false);
                            }
                        };
                }
            }
            else if (expandedNodeVM is DeviceListPBNodeViewModel)
            {
                // A PB node follows the same ready-now-or-wait pattern, applying state to the
                // receivers under it and their channels.
                DeviceListPBNodeViewModel pbnodeVM = expandedNodeVM as DeviceListPBNodeViewModel;
                if (expandedTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    this.SetReceiverChildChannelStatusOnExpanded(expandedTVI, pbnodeVM);
                }
                else
                {
                    expandedTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                    {
                        if (expandedTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            this.SetReceiverChildChannelStatusOnExpanded(expandedTVI, pbnodeVM);
                        }
                    };
                }

            }
        }

        /// <summary>
        /// Handles the GotFocus event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TreeView_GotFocus(object sender, RoutedEventArgs e)
        {
            // The focused tree keeps its selection and the other two are cleared. The receiver
            // tree is cleared through DeselectAllReceiverTreeNodes because it also carries a
            // highlight state that must be reset.
            TreeView treeView = sender as TreeView;
            if (treeView == null)
            {
                return;
            }

            if (treeView == receiverTree)
            {
                // Clearing the BC/DWX tree also sends the no-selection index, through
                // DeselectOtherTreeNode.
                this.DeselectOtherTreeNode(this.bcDwxTree);
                this.DeselectOtherTreeNode(this.rmuTree);
            }
            else if (treeView == this.bcDwxTree)
            {
                this.DeselectAllReceiverTreeNodes();
                this.DeselectOtherTreeNode(this.rmuTree);
            }
            else if (treeView == this.rmuTree)
            {
                this.DeselectAllReceiverTreeNodes();
                this.DeselectOtherTreeNode(this.bcDwxTree);
            }
        }

        /// <summary>
        /// Handles the SelectedItemChanged event of the otherTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs`1"/> instance containing the event data.</param>
        private void otherTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Copies the container selection onto the view models: the node that lost selection
            // gets IsSelected false and the one that gained it gets true. A null or foreign item
            // is skipped.
            var oldItem = e.OldValue as DeviceListNodeViewModel;
            if (oldItem != null)
            {
                oldItem.IsSelected = false;
            }

            var newItem = e.NewValue as DeviceListNodeViewModel;
            if (newItem != null)
            {
                newItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Handles the MouseRightButtonDown event of the bcDwxTree item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void bcDwxTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click selects the item under the pointer, so that item becomes the tree's
            // selected one.
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Handles the MouseRightButtonDown event of the rmuTree item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void rmuTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The same right-click selection is done for the RMU tree's items.
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }
        /// <summary>
        /// Sets the hilight status to receiver tree nodes.
        /// </summary>
        /// <param name="lastAddedChannelNodeViewModel">The last added channel node view model.</param>
        private void SetHilightStatusToReceiverTreeNodes(DeviceListDWRChannelNodeViewModel lastAddedChannelNodeViewModel)
        {
            // The handler is detached for the whole pass. The IsSelected changes made here on
            // receiver and PB containers then never reach the view model as clicks; it is
            // reattached at the end.
            this.receiverTree.SelectedItemChanged -= this.receiverTree_SelectedItemChanged;
            // Stored so that SetChannelStatus can scroll the newly added channel into view.
            this.LastAddedChannelNodeViewModel = lastAddedChannelNodeViewModel;
            // Only DWR and PB nodes are acted on directly; channel nodes get their state through
            // their parent receiver.
            foreach (DeviceListNodeViewModel deviceListNodeViewModel in this.receiverTree.AllItems)
            {
                if (deviceListNodeViewModel is DeviceListDWRNodeViewModel)
                {
                    DeviceListDWRNodeViewModel receiverNodeVM = deviceListNodeViewModel as DeviceListDWRNodeViewModel;
                    TreeViewItem receiverTVI = this.FindContainer(receiverTree, receiverNodeVM);
                    if (receiverTVI != null)
                    {
                        // The receiver container itself is left unselected and unhighlighted, so
                        // only its channels show state.
                        receiverTVI.IsSelected = false;
                        this.receiverTree.SetHighlightedStatus(receiverTVI, false);

                        // If any channel is selected, the receiver is expanded so that the
                        // channel's container exists and can show the selection.
                        bool hasChildSelected = false;
                        foreach (DeviceListNodeViewModel channelNodeVM in receiverNodeVM.Children)
                        {
                            if (channelNodeVM.IsSelected)
                            {
                                hasChildSelected = true;
                                break;
                            }
                        }

                        if (hasChildSelected)
                        {
                            // Setting IsExpanded starts container generation. If the containers
                            // are already present, channel state is applied now; otherwise it is
                            // applied when the generator finishes.
                            receiverTVI.IsExpanded = true;
                            if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                receiverTVI.IsExpanded = true;
                                this.SetChannelStatus(receiverTVI, receiverNodeVM);
                            }
                            else
                            {
                                receiverTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                                    {
                                        if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                        {
                                            receiverTVI.IsExpanded = true;
                                            this.SetChannelStatus(receiverTVI, receiverNodeVM);
                                        }
                                    };
                            }
                        }
                        else
                        {
                            // When no channel is selected, channel state is applied without
                            // expanding. If the receiver is collapsed, FindContainer returns null
                            // for every channel and nothing changes.
                            this.SetChannelStatus(receiverTVI, receiverNodeVM);
                        }
                    }
                }
                else if (deviceListNodeViewModel is DeviceListPBNodeViewModel)
                {
                    DeviceListPBNodeViewModel pbNodeVM = deviceListNodeViewModel as DeviceListPBNodeViewModel;
                    TreeViewItem pbTVI = this.FindContainer(receiverTree, pbNodeVM);
                    if (pbTVI != null)
                    {
                        pbTVI.IsSelected = false;
                        this.receiverTree.SetHighlightedStatus(pbTVI, false);

                        // This looks two levels down. The break leaves only the inner loop, which
                        // does not change the result once a selected channel is found.
                        bool hasChildSelected = false;
                        foreach (DeviceListNodeViewModel receiverNodeVM in pbNodeVM.Children)
                        {
                            foreach (DeviceListNodeViewModel channelNodeVM in receiverNodeVM.Children)
                            {
                                if (channelNodeVM.IsSelected)
                                {
                                    hasChildSelected = true;
                                    break;
                                }
                            }
                        }

                        // If a selected channel is found, the PB node is expanded so that its
                        // receivers are generated, then each receiver is expanded and filled in as
                        // well.
                        if (hasChildSelected)
                        {
                            pbTVI.IsExpanded = true;
                            if (pbTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                pbTVI.IsExpanded = true;
                                this.SetReceiverChildChannelStatus(pbTVI, pbNodeVM);
                            }
                            else
                            {
                                pbTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                                    {
                                        if (pbTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                        {
                                            pbTVI.IsExpanded = true;
                                            this.SetReceiverChildChannelStatus(pbTVI, pbNodeVM);
                                        }
                                    };
                            }
                        }
                        else
                        {
                            // With no selected channel, each receiver under the PB node is cleared
                            // and its channels updated without any expanding. A child that is not
                            // a DWR node becomes null here, and FindContainer returns null for it,
                            // so it is skipped.
                            foreach (DeviceListNodeViewModel childNodeVM in pbNodeVM.Children)
                            {
                                DeviceListDWRNodeViewModel receiverNodeVM = childNodeVM as DeviceListDWRNodeViewModel;
                                TreeViewItem receiverTVI = this.FindContainer(pbTVI, receiverNodeVM);
                                if (receiverTVI != null)
                                {
                                    receiverTVI.IsSelected = false;
                                    this.receiverTree.SetHighlightedStatus(receiverTVI, false);
                                    this.SetChannelStatus(receiverTVI, receiverNodeVM);
                                }
                            }
                        }
                    }
                }
            }

            // Reattached only after the whole pass, so that user clicks are handled again.
            this.receiverTree.SelectedItemChanged += this.receiverTree_SelectedItemChanged;
        }

        /// <summary>
        /// チャンネルの点灯ステータスをセットします。
        /// </summary>
        /// <param name="receiverTVI">The receiver TVI.</param>
        /// <param name="receiverNodeVM">The receiver node vm.</param>
        /// <param name="isNeedAutoScroll">自動スクロール処理を行うか</param>
        private void SetChannelStatus(ItemsControl receiverTVI, DeviceListDWRNodeViewModel receiverNodeVM, bool isNeedAutoScroll = true)
        {
            // The lock makes receiverTree_SelectedItemChanged ignore the selection changes this
            // loop causes. It is released after the loop.
            this.SelectedItemChangedEventLocked = true;
            foreach (DeviceListNodeViewModel channelNodeVM in receiverNodeVM.Children)
            {
                TreeViewItem channelTVI = this.FindContainer(receiverTVI, channelNodeVM);
                if (channelTVI != null)
                {
                    // The container mirrors the view model: it is selected when IsSelected is
                    // true, and highlighted when the node is either selected or highlighted. For
                    // example, a channel with IsSelected false and IsHighlighted true ends up
                    // unselected but highlighted.
                    channelTVI.IsSelected = channelNodeVM.IsSelected;
                    this.receiverTree.SetHighlightedStatus(channelTVI, channelNodeVM.IsSelected || channelNodeVM.IsHighlighted);

                    // It scrolls only to the channel that equals LastAddedChannelNodeViewModel,
                    // and only when auto-scroll is requested; the expand handlers pass false.
                    if ((channelNodeVM == this.LastAddedChannelNodeViewModel) & isNeedAutoScroll)
                    {
                        channelTVI.BringIntoView();
                    }
                }
            }

            this.SelectedItemChangedEventLocked = false;
        }

        /// <summary>
        /// Sets the receiver child channel status.
        /// </summary>
        /// <param name="pbTVI">The pb TVI.</param>
        /// <param name="pbNodeVM">The pb node vm.</param>
        private void SetReceiverChildChannelStatus(ItemsControl pbTVI, DeviceListPBNodeViewModel pbNodeVM)
        {
            // Each receiver under the PB node is expanded and its channels set. The receiver
            // container is then cleared afterwards, so only the channels keep selection and
            // highlight.
            foreach (DeviceListNodeViewModel receiverNodeVM in pbNodeVM.Children)
            {
                TreeViewItem receiverTVI = this.FindContainer(pbTVI, receiverNodeVM);
                if (receiverTVI != null)
                {
                    receiverTVI.IsExpanded = true;
                    if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        receiverTVI.IsExpanded = true;
                        this.SetChannelStatus(receiverTVI, receiverNodeVM as DeviceListDWRNodeViewModel);
                        receiverTVI.IsSelected = false;
                        this.receiverTree.SetHighlightedStatus(receiverTVI, false);
                    }
                    else
                    {
                        receiverTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                            {
                                if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    receiverTVI.IsExpanded = true;
                                    this.SetChannelStatus(receiverTVI, receiverNodeVM as DeviceListDWRNodeViewModel);
                                    receiverTVI.IsSelected = false;
                                    this.receiverTree.SetHighlightedStatus(receiverTVI, false);
                                }
                            };
                    }
                }
            }
        }

        /// <summary>
        /// タグの展開により受信機のチャンネルをセットします
        /// </summary>
        /// <param name="pbTVI">プールを表すTreeViewItem</param>
        /// <param name="pbNodeVM">プール情報</param>
        private void SetReceiverChildChannelStatusOnExpanded(ItemsControl pbTVI, DeviceListPBNodeViewModel pbNodeVM)
        {
            // This differs from SetReceiverChildChannelStatus in three ways: the receiver's own
            // highlight follows its IsHighlighted flag instead of being cleared, its selection is
            // left alone, and no auto-scroll occurs.
            foreach (DeviceListNodeViewModel receiverNodeVM in pbNodeVM.Children)
            {
                TreeViewItem receiverTVI = this.FindContainer(pbTVI, receiverNodeVM);
                if (receiverTVI != null)
                {
                    receiverTVI.IsExpanded = true;
                    if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        this.receiverTree.SetHighlightedStatus(receiverTVI, receiverNodeVM.IsHighlighted);
                        receiverTVI.IsExpanded = true;
                        this.SetChannelStatus(receiverTVI, receiverNodeVM as DeviceListDWRNodeViewModel, false);
                    }
                    else
                    {
                        receiverTVI.ItemContainerGenerator.StatusChanged += (c, d) =>
                        {
                            if (receiverTVI.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                this.receiverTree.SetHighlightedStatus(receiverTVI, receiverNodeVM.IsHighlighted);
                                receiverTVI.IsExpanded = true;
                                this.SetChannelStatus(receiverTVI, receiverNodeVM as DeviceListDWRNodeViewModel, false);
                            }
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Deselects all rootnodes in the receiver tree.
        /// </summary>
        private void DeselectAllReceiverTreeNodes()
        {
            // The static ContainerFromItem is used here. It searches the generated containers at
            // every depth, so the selected item is found even when it is nested.
            ItemContainerGenerator ig = this.receiverTree.ItemContainerGenerator;
            // The selected node is cleared in both the view model and its container, including the
            // container's highlight.
            if (this.receiverTree.SelectedItem != null)
            {
                (this.receiverTree.SelectedItem as DeviceListNodeViewModel).IsSelected = false;
                TreeViewItem selectedItem = ContainerFromItem(ig, this.receiverTree.SelectedItem);
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = false;
                    this.receiverTree.SetHighlightedStatus(selectedItem, false);
                }
            }

            // Every node's IsHighlighted is cleared, along with the highlight of any container
            // that has been generated. The selection of other nodes is not touched.
            foreach (DeviceListNodeViewModel deviceListNodeView in this.receiverTree.AllItems)
            {
                if (deviceListNodeView != null)
                {
                    deviceListNodeView.IsHighlighted = false;

                    TreeViewItem highlitedItem = ContainerFromItem(ig, deviceListNodeView);
                    if (highlitedItem != null)
                    {
                        this.receiverTree.SetHighlightedStatus(highlitedItem, false);
                    }
                }
            }
        }

        /// <summary>
        /// Deselects all root nodes in the given tree.
        /// </summary>
        /// <param name="treeView">The tree view.</param>
        private void DeselectOtherTreeNode(TreeView treeView)
        {
            // Only top-level items are cleared; a selected nested item keeps its selection.
            foreach (object node in treeView.Items)
            {
                DeviceListNodeViewModel nodeView = node as DeviceListNodeViewModel;
                nodeView.IsSelected = false;
                TreeViewItem treeViewItem = ContainerFromItem(treeView.ItemContainerGenerator, nodeView);
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = false;
                }
            }

            // For the BC/DWX tree, InvalidIndex (-1) is also broadcast, so listeners learn that no
            // BC/DWX node is selected.
            if (treeView == this.bcDwxTree)
            {
                Messenger.Default.Send<SelectBCDwxControlMessage>(
                    new SelectBCDwxControlMessage(InvalidIndex),
                    SelectBCDwxControlMessage.Token);
            }
        }

        /// <summary>
        /// Gets the container from item.
        /// </summary>
        /// <param name="containerGenerator">The container generator.</param>
        /// <param name="item">The item.</param>
        /// <returns>The container of the item, or null if it is not found.</returns>
        private static TreeViewItem ContainerFromItem(ItemContainerGenerator containerGenerator, object item)
        {
            // The direct lookup comes first. The hard cast throws if the container found is not a
            // TreeViewItem.
            TreeViewItem container = (TreeViewItem)containerGenerator.ContainerFromItem(item);
            if (container != null)
            {
                return container;
            }

            // This is a depth-first search through generated children only. Each child container's
            // generator is checked directly, then searched recursively. For example, an item three
            // levels down is missed by the root and by child A's generator, then found in the
            // recursion under A's child. Items without a container are skipped, and the result is
            // null if nothing matches.
            foreach (object childItem in containerGenerator.Items)
            {
                TreeViewItem childContainer = containerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                if (childContainer != null)
                {
                    container = childContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (container != null)
                    {
                        return container;
                    }

                    container = DeviceListView.ContainerFromItem(childContainer.ItemContainerGenerator, item);
                    if (container != null)
                    {
                        return container;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// brief Find a TreeViewItem using its node DataItem.
        /// param Parent of node you are searching for.
        /// param The DataItem of node you are searching for.
        /// return Returns a TreeViewItem or null in case of non-existance.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childItem">The child item.</param>
        /// <returns>Find TreeViewItem.</returns>
        private TreeViewItem FindContainer(ItemsControl parent, object childItem)
        {
            // A null parent or null item gives null, which lets callers pass the result of a
            // failed lookup straight back in.
            if (parent == null || childItem == null)
            {
                return null;
            }

            // If the parent's containers are not generated, for example because it is collapsed or
            // still being generated, this returns null at once. That is why callers set IsExpanded
            // and wait on StatusChanged.
            if (parent.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            // A direct child container is returned as a TreeViewItem, or as null if it is some
            // other container type.
            DependencyObject obj = parent.ItemContainerGenerator.ContainerFromItem(childItem);
            if (obj != null)
            {
                return obj as TreeViewItem;
            }
            else
            {
                // Otherwise the search recurses into each generated child that has items. Each
                // level of that search again needs ContainersGenerated.
                foreach (object item in parent.Items)
                {
                    ItemsControl nextContainer = parent.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                    if (nextContainer != null && nextContainer.Items.Count > 0)
                    {
                        TreeViewItem resultContainer = this.FindContainer(nextContainer, childItem);
                        if (resultContainer != null)
                        {
                            return resultContainer;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the selected status to bcdwx tree node.
        /// </summary>
        /// <param name="selectedIndex">Index of the selected.</param>
        private void SetSelectedStatusToBCDwxTreeNode(int selectedIndex)
        {
            // The guards return quietly. An index at or beyond the item count changes nothing. A
            // negative index such as -1 passes the check and matches no node, so every node gets
            // IsSelected false; with three nodes, all three are cleared.
            if (this.bcDwxTree == null)
            {
                return;
            }

            if (selectedIndex >= this.bcDwxTree.Items.Count)
            {
                return;
            }

            ItemContainerGenerator ig = this.bcDwxTree.ItemContainerGenerator;
            if (ig == null)
            {
                return;
            }

            int index = 0;
            // The walk relies on the items being DeviceListBCNodeViewModel instances in order, so
            // the count of items passed equals the index.
            foreach (DeviceListBCNodeViewModel node in this.bcDwxTree.Items)
            {
                // A null item ends the walk, which leaves later nodes' flags unchanged.
                if (node == null)
                {
                    return;
                }

                if (index == selectedIndex)
                {
                    node.IsSelected = true;
                    // If the matched node has no generated container, the method returns with the
                    // view model marked selected. Nodes after it are not cleared.
                    TreeViewItem childContainer = (TreeViewItem)ig.ContainerFromItem(node);
                    if (childContainer == null)
                    {
                        return;
                    }

                    // The handler is detached while the container is selected. Otherwise
                    // bcDwxTree_SelectedItemChanged would run and broadcast
                    // SelectBCDwxControlMessage back for a selection that came from a message.
                    this.bcDwxTree.SelectedItemChanged -= this.bcDwxTree_SelectedItemChanged;
                    childContainer.IsSelected = true;
                    this.bcDwxTree.SelectedItemChanged += this.bcDwxTree_SelectedItemChanged;

                    // Scrolls the selected node into view.
                    childContainer.BringIntoView();
                }
                else
                {
                    node.IsSelected = false;
                }

                index++;
            }
        }

        /// <summary>
        /// Handles the SelectedItemChanged event of the bcDwxTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs`1"/> instance containing the event data.</param>
        private void bcDwxTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Both guards, a non-TreeView sender and a missing generator, return without changing
            // anything.
            TreeView treeView = sender as TreeView;
            if (treeView == null)
            {
                return;
            }

            ItemContainerGenerator ig = this.bcDwxTree.ItemContainerGenerator;
            if (ig == null)
            {
                return;
            }

            int index = 0;
            // Each top-level node's IsSelected is set from its container. A null item or an
            // ungenerated container stops the walk at that point.
            foreach (DeviceListBCNodeViewModel node in this.bcDwxTree.Items)
            {
                if (node == null)
                {
                    return;
                }

                TreeViewItem childContainer = (TreeViewItem)ig.ContainerFromItem(node);
                if (childContainer == null)
                {
                    return;
                }

                // Items[index] is the same node as the loop variable, because index counts the
                // items already passed.
                var nodeView = this.bcDwxTree.Items[index] as DeviceListBCNodeViewModel;
                // The selected node's position is broadcast; for example, selecting the second
                // node sends index 1.
                if (childContainer.IsSelected)
                {
                    nodeView.IsSelected = true;
                    Messenger.Default.Send<SelectBCDwxControlMessage>(
                        new SelectBCDwxControlMessage(index),
                        SelectBCDwxControlMessage.Token);
                }
                else
                {
                    nodeView.IsSelected = false;
                }

                index++;
            }
        }

        /// <summary>
        /// Hittests the receiver tree content body.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>In Body: True, others False</returns>
        private bool HitTestReceiverTreeCoreBody(DependencyObject sender)
        {
            // Returns true only when three conditions hold: the presenter has been found, the
            // event source is not inside a scroll bar, and the current mouse position hits
            // something within the presenter.
            if (this.ReceiverTreeCoreItemsPresenter != null)
            {
                if (this.IsScrollBarDescendants(sender) == false)
                {
                    // The position is taken relative to the presenter, so a point outside its
                    // bounds gives no hit.
                    Point position = Mouse.GetPosition(this.ReceiverTreeCoreItemsPresenter);
                    if (VisualTreeHelper.HitTest(this.ReceiverTreeCoreItemsPresenter, position) != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// スクロールバーの子階層のノードであるかを判定します。
        /// </summary>
        /// <param name="sender">The sender.</param>
        private bool IsScrollBarDescendants(DependencyObject sender)
        {
            // Walks up the visual parents until it reaches a ScrollBar or the root. A null source
            // therefore gives false.
            while (sender != null && !(sender is System.Windows.Controls.Primitives.ScrollBar))
            {
                sender = VisualTreeHelper.GetParent(sender);
            }

            return (sender is System.Windows.Controls.Primitives.ScrollBar);
        }
        
        /// <summary>
        /// Handles the MouseDoubleClick event of the receiverTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void receiverTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click runs ShowPropertyCommand with a null parameter, and only when the
            // command reports that it can execute.
            if (this.MyViewModel.ShowPropertyCommand.CanExecute(null))
            {
                this.MyViewModel.ShowPropertyCommand.Execute(null);
            }
        }
    }
}
