/*
 * Drives the detailed status viewer. It keeps one StatusViewerPageViewModel per page of the status
 * viewer manager, tracks which page is selected, and feeds that page's channel view models into
 * the shared DetailStatusControlsContainerViewModel. The add, delete and rename commands ask the
 * user through Messenger messages (a message box and a page-name window) and then call the
 * manager. The manager's PageAdded and PageRemoved events, handled on the UI thread, keep the page
 * list in step. Manager property changes drive frequency editing: the edit box moves up, down or
 * on Enter between channel rows, and when editing ends the first page's channels are re-sent their
 * band, group and channel on a background task, with any mismatches reported. Display-setting
 * changes are copied to the channel view models of every page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Localization.Properties;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Serves as the parent of its page view models through
    /// StatusViewerPageViewModel.IParentViewModel. Manager, PageProvider, Pages, ChannelSelection,
    /// DisplaySettings and the other providers used throughout come from StatusViewerViewModelBase.
    /// </summary>
    public class StatusViewerViewModelDetail : StatusViewerViewModelBase, StatusViewerPageViewModel.IParentViewModel
    {
        #region logger
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the StatusViewerViewModelDetail class.
        /// </summary>
        public StatusViewerViewModelDetail()
        {
            // Event handler
            WeakEventManager<IStatusViewerManager, GenericEventArgs<IStatusViewerPage>>.AddHandler(
                this.Manager, 
                "PageAdded", 
                this.StatusViewerManager_PageAdded);
            // PageRemoved is subscribed through the same weak-event manager as PageAdded, so the
            // manager does not keep this view model alive. Both handlers push their work onto the
            // UI thread before touching the pages collection.
            WeakEventManager<IStatusViewerManager, GenericEventArgs<IStatusViewerPage>>.AddHandler(
                this.Manager, 
                "PageRemoved", 
                this.StatusViewerManager_PageRemoved);

            // PropertyChanged
            PropertyChangedEventHelper.ObserveWeakly(this.Manager, this.StatusViewerManager_PropertyChanged);

            // StatusViewerPageViewModelを構築
            foreach (IStatusViewerPage page in this.PageProvider.Pages)
            {
                // Each page view model shares this view model's channel selection, channel plan
                // source provider and configuration, so a channel selection made on one page is
                // the same selection object on every page.
                StatusViewerPageViewModel viewModel = new StatusViewerPageViewModel(this.ChannelSelection, this.ChannelPlanSourceProvider, this.Configuration);
                this.pages.Add(viewModel);
                viewModel.ParentViewModel = this;
                // Page is assigned after ParentViewModel. ApplyDisplaySettings then gives the new
                // page the current column visibility. Later setting changes reach it through
                // OnDisplaySettingsPropertyChanged, which loops over Pages.
                viewModel.Page = page;
                viewModel.ApplyDisplaySettings(this.DisplaySettings);
            }

            // ControlsContainerViewModelを構築
            this.ContainerViewModel = new DetailStatusControlsContainerViewModel(this, this.ChannelPlanSourceProvider, this.Configuration);

        }
        #endregion

        #region Public method
        /// <summary>
        /// ListViewがLoaded()したときの処理。
        /// </summary>
        public void OnListViewLoaded()
        {
            // 初回のフレームレートが２～３Hz程度に抑えられてしまうので、意味のないInvokeを実施して
            // 事前に収集スレッドを動作させる。
            DisplaySettings.GetDwlNc();
        }
        #endregion

        #region Public Propertyt

        /// <summary>
        /// Gets TabControlViewModel.
        /// </summary>
        public DetailStatusControlsContainerViewModel ContainerViewModel { get; set; }

        /// <summary>
        /// Gets DragDropDataFormat.
        /// </summary>
        public string DragDropDataFormat
        {
            get
            {
                // Drag-and-drop data leaving this view uses the receiver-channel data format, so
                // drop targets elsewhere can recognise it by that format.
                return DragDropDataFormats.ReceiverChannel;
            }
        }

        /// <summary>
        /// Gets DragSourceName.
        /// </summary>
        public string DragSourceName
        {
            get 
            { 
                // Identifies this detailed view as the drag source. DragSourceNameForSimple below
                // returns the name for the simple status viewer instead.
                return Constants.DragSources.StatusViewer; 
            }
        }

        /// <summary>
        /// Gets DragSourceNameForSimple.
        /// </summary>
        public string DragSourceNameForSimple
        {
            get
            {
                // Lets bindings tell the simple viewer's drag source apart from this one without
                // referring to the constants directly.
                return Constants.DragSources.SimpleStatusViewer;
            }
        }

        /// <summary>
        /// Gets a header text of 'Add Page'.
        /// </summary>
        public string MenuItemHeaderOfAddPage
        {
            get
            {
                // The header is the localized format string with the selected page's name as its
                // argument. With no selected page the argument is an empty string rather than
                // null, so string.Format still succeeds.
                StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                string foundPageName = foundViewModel != null ? foundViewModel.Name : string.Empty;
                return string.Format(Sony.WirelessStudio.Localization.Properties.Resources.StatusViewerMenuCaptionAddPage, foundPageName);
            }
        }

        /// <summary>
        /// Gets a header text of 'Delete Page'.
        /// </summary>
        public string MenuItemHeaderOfDeletePage
        {
            get
            {
                StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                string foundPageName = foundViewModel != null ? foundViewModel.Name : string.Empty;
                // This header and the rename header are re-read when PageSelectionChanged or the
                // CurrentMainDisplay handler raises PropertyChanged for their names.
                return string.Format(Sony.WirelessStudio.Localization.Properties.Resources.StatusViewerMenuCaptionDeletePage, foundPageName);
            }
        }

        /// <summary>
        /// Gets a header text of 'Change Page Name'.
        /// </summary>
        public string MenuItemHeaderOfChangePageName
        {
            get
            {
                StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                string foundPageName = foundViewModel != null ? foundViewModel.Name : string.Empty;
                return string.Format(Sony.WirelessStudio.Localization.Properties.Resources.StatusViewerMenuCaptionChangePageName, foundPageName);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page can be added.
        /// </summary>
        public bool CanAddPage
        {
            get
            {
                // Adding is always offered here. The real page limit is checked when the command
                // runs, through Manager.CanAddPage, which shows a warning instead of the name
                // window.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page can be deleted.
        /// </summary>
        public bool CanDeletePage
        {
            get
            {
                // Without a selected page nothing can be deleted. Otherwise the page itself
                // decides through its CanDelete flag.
                StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                if (foundViewModel == null)
                {
                    return false;
                }
                return foundViewModel.CanDelete;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page name can be changed.
        /// </summary>
        public bool CanChangePageName
        {
            get
            {
                // The page decides through CanChangeName, and a missing selection always gives
                // false.
                StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                if (foundViewModel == null)
                {
                    return false;
                }
                return foundViewModel.CanChangeName;
            }
        }

        /// <summary>
        /// Gets a command that aims to 'Add Page' at the current selected tab.
        /// </summary>
        public ICommand AddPageCommand
        {
            get
            {
                // A new RelayCommand is built every time this property is read, so each binding
                // that reads it holds its own instance.
                return new RelayCommand(() =>
               {
                    LogOP.Info("@OPERATION StatusViewerDetail/AddPage");
                   // When the manager reports that no further page fits, a warning box goes out
                   // through the Messenger and the command stops before any name is asked for.
                   if (!this.Manager.CanAddPage)
                   {
                       // can not add pages. Show warning message.
                       string messageText = "Can not add a new page since exceed maximum page limitation.";
                       OpenMessageBoxMessage message = new OpenMessageBoxMessage(messageText, "Status Viewer", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);

                       Messenger.Default.Send<OpenMessageBoxMessage>(message, OpenMessageBoxMessage.Token);

                       return;
                   }

                   string pageName;

                   // OpenEditPageNameWindow returns false for a null or empty name, so cancelling
                   // the window adds nothing.
                   if (this.OpenEditPageNameWindow(out pageName))
                   {
                       this.Manager.AddPage(pageName);

                        // The new page's view model is looked up by the name just entered. If no
                        // page with that name is in Pages yet, or nothing is currently selected,
                        // the selection and the tab stay as they are.
                        StatusViewerPageViewModel newPage = this.FindNewPage(pageName);

                        StatusViewerPageViewModel currentPage = this.FindSelectedPage();

                        if (newPage != null && currentPage != null)
                        {
                            // Selection moves from the current page to the new one. The tab
                            // control is then sent the index the manager reports as selected,
                            // because PageSelectionChanged has just told the manager about the
                            // change.
                            this.PageSelectionChanged(newPage, currentPage);

                            // タブページの自動切り替え
                            Messenger.Default.Send(new SetSelectedTabIndexMessage(this.Manager.GetSelectedPageIndex()), SetSelectedTabIndexMessage.Token);
                        }
                   }
               }, false);
            }
        }

        /// <summary>
        /// Gets a command that aims to 'Delete Page' at the current selected tab.
        /// </summary>
        public ICommand DeletePageCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewerDetail/DeletePage");
                    StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                    if (foundViewModel == null)
                    {
                        return;
                    }

                    // Deletion goes ahead only when the box's result is exactly Yes. Any other
                    // result, including the message's default when no receiver changes it, ends
                    // the command.
                    if (this.OpenMessageBox(Sony.WirelessStudio.Localization.Properties.Resources.StatusViewerWarningBeforeDeletingPage, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // The manager removes the model page. The view model is detached, cleaned up
                    // and taken out of the pages collection in the PageRemoved handler, not here.
                    this.Manager.RemovePage(foundViewModel.Page);
                },
                false);
            }
        }

        /// <summary>
        /// Gets a command that aims to 'Change Page Name' at the current selected tab.
        /// </summary>
        public ICommand ChangePageNameCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewerDetail/ChangePageName");
                    StatusViewerPageViewModel foundViewModel = this.FindSelectedPage();
                    if (foundViewModel == null)
                    {
                        return;
                    }

                    string pageName;

                    // The name window opens with the current name. A null or empty result is
                    // treated as cancel and leaves the name unchanged.
                    if (!this.OpenEditPageNameWindow(foundViewModel.Name, out pageName))
                    {
                        return;
                    }

                    foundViewModel.Name = pageName;
                    // The page's context menu is rebuilt after the rename so that its captions
                    // show the new name.
                    foundViewModel.UpdateContextMenu();                    
                },
                false);
            }
        }
        #endregion

        /// <summary>
        /// 選択中のページViewModelを探して返す。
        /// </summary>
        /// <returns>the page view model.</returns>
        public StatusViewerPageViewModel FindSelectedPage()
        {
            // Returns the first page whose IsSelected is true, or null when none is. The delete,
            // rename, drop and channel-selection members stop when it returns null, and the menu
            // headers fall back to an empty name.
            StatusViewerPageViewModel foundPageViewModel = null;
            foreach (StatusViewerPageViewModel pageViewModel in this.Pages)
            {
                if (pageViewModel.IsSelected)
                {
                    foundPageViewModel = pageViewModel;
                    break;
                }
            }
            return foundPageViewModel;
        }

        private StatusViewerPageViewModel FindNewPage(string name)
        {
            // Names are compared with string ==, which is ordinal and case-sensitive. The first
            // match in Pages is returned, so with duplicate names the earliest page wins, and null
            // is returned when nothing matches.
            StatusViewerPageViewModel foundPageViewModel = null;
            foreach (StatusViewerPageViewModel pageViewModel in this.Pages)
            {
                if (pageViewModel.Name == name)
                {
                    foundPageViewModel = pageViewModel;
                    break;
                }
            }
            return foundPageViewModel;
        }


        /// <summary>
        /// ページの選択状態が更新された時、変更を適用する。
        /// </summary>
        /// <param name="newPage">The new page view model.</param>
        /// <param name="oldPage">The old page view model.</param>
        public void PageSelectionChanged(StatusViewerPageViewModel newPage, StatusViewerPageViewModel oldPage)
        {
            // Either argument may be null. The old page is cleared before the new one is set, so
            // when both refer to the same page it ends up selected.
            if (oldPage != null)
            {
                oldPage.IsSelected = false;
            }

            if (newPage != null)
            {
                newPage.IsSelected = true;                
            }

            // 画面更新
            this.RaisePropertyChanged("MenuItemHeaderOfDeletePage");
            // These notifications come after the IsSelected updates because each of the four
            // properties re-reads FindSelectedPage.
            this.RaisePropertyChanged("MenuItemHeaderOfChangePageName");
            this.RaisePropertyChanged("CanDeletePage");
            this.RaisePropertyChanged("CanChangePageName");

            // ReceiverChannnelVMの選択状態をクリア
            this.ChannelSelection.Clear();

            // ChannelVMのリストを書き換える
            if (newPage != null)
            {
                // The container list is filled with Add only while it is empty. After that, its
                // slots are overwritten in place by index, unobserving the old channel and
                // observing the new one. For example, with 8 slots present and a new page of 8
                // channels, slots 0 to 7 are swapped one for one. The in-place path needs the
                // container to already hold at least as many slots as the page has channels.
                bool isFirst = this.ContainerViewModel.ChannelViewModels.Count == 0;
                int i = 0;
                foreach (StatusViewerChannelViewModelCore channel in newPage.StatusViewerChannels)
                {
                    if (isFirst)
                    {
                        // The as cast gives null for a channel that is not the detail type, and
                        // that null is what goes into the container list.
                        var cvm = channel as StatusViewerChannelViewModelDetail;
                        this.ContainerViewModel.ChannelViewModels.Add(cvm);
                        PropertyChangedEventHelper.ObserveWeakly(channel, this.StatusViewerChannelViewModel_PropertyChanged);
                    }
                    else
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(this.ContainerViewModel.ChannelViewModels[i], this.StatusViewerChannelViewModel_PropertyChanged);
                        this.ContainerViewModel.ChannelViewModels[i] = channel as StatusViewerChannelViewModelDetail;
                        i++;
                        PropertyChangedEventHelper.ObserveWeakly(channel, this.StatusViewerChannelViewModel_PropertyChanged);
                    }
                }
            }

            // 表示の切り替えのため、ページのUpdateSelectionStateを呼ぶ。
            foreach (StatusViewerPageViewModel pvm in this.Pages)
            {
                // Every page, not only the two whose IsSelected changed, gets PageSelectionChanged
                // so that each can update its own display.
                pvm.PageSelectionChanged();
            }

            // IStatusViewerManagerへ通知
            this.Manager.OnSelectedPageChanged();

            // The container is pointed at the new page only after its channel slots and the
            // manager are updated. AdjustLabelColumnWidth then sizes the label column for the
            // channels now shown.
            this.ContainerViewModel.SelectedPageViewModel = newPage;
            this.ContainerViewModel.AdjustLabelColumnWidth();

        }

        /// <summary>
        /// MessageBoxの表示を依頼する。
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="button">Which button will be displayed.</param>
        /// <param name="image">The icon shown in message box.</param>
        /// <param name="defaultResult">The default result before the Messenger responds.</param>
        /// <returns>ユーザーの選択されたボタン。</returns>
        private MessageBoxResult OpenMessageBox(string messageText, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // The title is fixed for every box this view model raises, matching the one used by
            // the add-page warning.
            string title = "Status Viewer";

            // Messenger.Default.Send delivers synchronously to the receivers registered for the
            // token. Result is therefore read after Send returns and holds whatever those
            // receivers left in the message.
            OpenMessageBoxMessage message = new OpenMessageBoxMessage(messageText, title, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
            Messenger.Default.Send<OpenMessageBoxMessage>(message, OpenMessageBoxMessage.Token);

            return message.Result;
        }

        /// <summary>
        /// ページ名の編集依頼する。
        /// </summary>
        /// <param name="editedPageName">編集後のページ名</param>
        /// <returns>
        /// true if the user changed the page name.
        /// </returns>
        private bool OpenEditPageNameWindow(out string editedPageName)
        {
            // Passing null as the default name marks the request as a new page rather than a
            // rename.
            return this.OpenEditPageNameWindow(null, out editedPageName);
        }

        /// <summary>
        /// ページ名の編集依頼する。
        /// </summary>
        /// <param name="defaultPageName">編集前のページ名（新規の場合はnull）</param>
        /// <param name="editedPageName">編集後のページ名</param>
        /// <returns>
        /// true if the user changed the page name.
        /// </returns>
        private bool OpenEditPageNameWindow(string defaultPageName, out string editedPageName)
        {
            // The names of all current pages travel with the request, so the name window has the
            // full list of existing names, including the one being renamed.
            List<string> existPageNames = new List<string>();
            foreach (StatusViewerPageViewModel pvm in this.Pages)
            {
                existPageNames.Add(pvm.Name);
            }

            OpenEditPageNameWindowMessage message = new OpenEditPageNameWindowMessage(defaultPageName, existPageNames);

            Messenger.Default.Send<OpenEditPageNameWindowMessage>(message, OpenEditPageNameWindowMessage.Token);

            editedPageName = message.EditedPageName;

            // Only null or empty counts as cancel. Any other string, even one equal to the default
            // name, is reported as an edit.
            return !string.IsNullOrEmpty(editedPageName);
        }

        /// <summary>
        /// Determines whether dropped data can be added to the PageViewModel.
        /// </summary>
        /// <param name="data">The data was dropped.</param>
        /// <returns>true if the data can be inserted. otherwise, false.</returns>
        public bool CanDropDataToAdd(object data)
        {
            // Dropping is delegated to whichever page is selected. With no selected page nothing
            // can be dropped, and the page itself judges the data.
            StatusViewerPageViewModel pvm = this.FindSelectedPage();
            
            if (pvm == null)
            {
                return false;
            }

            return pvm.CanDropDataToAdd(data);
        }

        /// <summary>
        /// Drops the data to the PageViewModel.
        /// </summary>
        /// <param name="droppedIndex">The zero-based tab index.</param>
        /// <param name="data">The data was dropped.</param>
        public void DropDataToAdd(int droppedIndex, object data)
        {
            StatusViewerPageViewModel pvm = this.FindSelectedPage();
            if (pvm == null)
            {
                return;
            }

            // droppedIndex is passed through unchanged; any range checking is up to the page view
            // model.
            pvm.DropDataToAdd(droppedIndex, data);
        }

        /// <summary>
        /// Determines whether dropped data can be added to the PageViewModel.
        /// </summary>
        /// <param name="data">The data was dropped.</param>
        /// <returns>true if the data can be inserted. otherwise, false.</returns>
        public bool CanDropDataToMove(object data)
        {
            StatusViewerPageViewModel pvm = this.FindSelectedPage();

            if (pvm == null)
            {
                return false;
            }

            // The move check asks the selected page the same CanDropDataToAdd question that adding
            // uses.
            return pvm.CanDropDataToAdd(data);
        }

        /// <summary>
        /// The drag-side check also goes to the selected page's CanDropDataToAdd, so dragging,
        /// dropping to add and dropping to move all accept the same data.
        /// </summary>
        public bool CanDragDataToMove(object data)
        {
            StatusViewerPageViewModel pvm = this.FindSelectedPage();

            if (pvm == null)
            {
                return false;
            }

            return pvm.CanDropDataToAdd(data);
        }

        /// <summary>
        /// Drops the data to the PageViewModel.
        /// </summary>
        /// <param name="droppedIndex">The zero-based tab index.</param>
        /// <param name="data">The data was dropped.</param>
        public void DropDataToMove(int droppedIndex, object data)
        {
            StatusViewerPageViewModel pvm = this.FindSelectedPage();
            if (pvm == null)
            {
                return;
            }

            // Unlike the checks above, the move itself goes through the page's DropDataToMove.
            pvm.DropDataToMove(droppedIndex, data);
        }

        /// <summary>
        /// Status画面の選択状態が変化した状態に対応する
        /// </summary>
        public void ChannelSelectionChangedOfSelectedPage()
        {
            StatusViewerPageViewModel pvm = this.FindSelectedPage();
            if (pvm == null)
            {
                return;
            }

            // Only the selected page is told about the channel selection change; other pages are
            // not notified here.
            pvm.ChannelSelectionChanged();
        }

        #region event Handlers

        /// <summary>
        /// Event handler for "PageAdded" of StatusViewerManager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void StatusViewerManager_PageAdded(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            // A null page in the event arguments is ignored. The view model is built inside
            // CheckBeginInvokeOnUI, which runs the work at once on the UI thread and otherwise
            // queues it on the UI dispatcher, so the pages collection is only changed there.
            IStatusViewerPage newPage = e.Content;

            if (newPage == null)
            {
                return;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    StatusViewerPageViewModel viewModel = new StatusViewerPageViewModel(this.ChannelSelection, this.ChannelPlanSourceProvider, this.Configuration);
                    viewModel.ParentViewModel = this;
                    viewModel.Page = newPage;
                    // Pages added later get the current column visibility, as the pages built in
                    // the constructor do.
                    viewModel.ApplyDisplaySettings(this.DisplaySettings);
                    // The view model is added last, after its parent, page and display settings
                    // are set, so it enters the collection already configured.
                    this.pages.Add(viewModel);
                });
        }

        /// <summary>
        /// Event handler for "PageRemoved" of StatusViewerManager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void StatusViewerManager_PageRemoved(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            IStatusViewerPage removedPage = e.Content;

            if (removedPage == null)
            {
                return;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {

                    // FindPageFor maps the model page back to its view model. If no view model
                    // matches, for example after an earlier removal, the handler does nothing.
                    StatusViewerPageViewModel removedViewModel = this.FindPageFor(removedPage);

                    if (removedViewModel == null)
                    {
                        return;
                    }

                    // Links to this parent and to the page are cut and Cleanup is called before
                    // the view model leaves the collection.
                    removedViewModel.ParentViewModel = null;
                    removedViewModel.Page = null;
                    removedViewModel.Cleanup();
                    this.pages.Remove(removedViewModel);
                });
        }

        /// <summary>
        /// Event handler for "PropertyChanged" of Manager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void StatusViewerManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a switch to the Detail display is handled. The tab index is re-sent from the
            // manager, and the menu headers and every page's context menu are refreshed. A switch
            // to any other display does nothing here.
            if (e.PropertyName == "CurrentMainDisplay" &&
                this.Manager.CurrentMainDisplay == MainDisplay.Detail)
            {
                // ウィンドウ切り替え直後には、ReceiverVMを再構築するよう依頼する。
                Messenger.Default.Send(new SetSelectedTabIndexMessage(this.Manager.GetSelectedPageIndex()), SetSelectedTabIndexMessage.Token);

                // GP/CH表記の固定
                this.RaisePropertyChanged("MenuItemHeaderOfDeletePage");
                this.RaisePropertyChanged("MenuItemHeaderOfChangePageName");
                foreach (StatusViewerPageViewModel pvm in this.Pages)
                {
                    pvm.UpdateContextMenu();
                }
            }
            else if (e.PropertyName == "FreqEditing")
            {
                // Detail View 左上の 周波数編集ボタンが押されたのでRxの候補Viewを活性 / 非活性にする

                // 存在しないRx欄を消す
                if (this.Manager.FreqEditing)
                {
                    // The scan counts the rows that come before the first selected one and
                    // deselects every selected row after it, so at most one selection survives.
                    // For example, with rows 0 to 3 and rows 2 and 3 selected, rxCount is 2 and
                    // row 3 is deselected. With no row selected, rxCount ends at the total row
                    // count.
                    int rxCount = 0;
                    Boolean selectTunerCheck = false;

                    foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                    {
                        if (!selectTunerCheck && rxChannel.IsSelected)
                        {
                            selectTunerCheck = true;
                        }
                        else
                        {
                            if (!selectTunerCheck)
                            {
                                rxCount++;
                            }
                            if (rxChannel.IsSelected)
                            {
                                rxChannel.IsSelected = false;
                            }
                        }
                    }

                    // Freq Setting ボタン同時押下によるクラッシュ防止
                    if (rxCount >= FixedValue.MaxStatusViewerChannelCount)
                    {
                        this.Manager.FreqEditingReset();
                        return;
                    }

                    // The row at position rxCount on the selected page's view models is made
                    // editable and focused. The manager's Channels and the page's
                    // StatusViewerChannels are therefore expected to be in the same order.
                    var viewModel = this.FindSelectedPage();
                    int i = 0;

                    foreach (StatusViewerChannelViewModelDetail rxChannelViewModel in viewModel.StatusViewerChannels)
                    {
                        if (i == rxCount)
                        {
                            rxChannelViewModel.TBFocusable = true;
                            rxChannelViewModel.IsFreqRO = false;
                            rxChannelViewModel.IsTBFocus = true;
                            break;
                        }
                        i++;
                    }
                }
                else
                {
                    // ボタン有効化処理
                    foreach (StatusViewerChannelViewModelDetail rxChannelVM in this.FindSelectedPage().StatusViewerChannels)
                    {
                        // Only the first view model marked IsChannelVMSelected is examined. If its
                        // edit box still has focus, the box is closed and made read-only again.
                        // The loop stops at that row either way.
                        if (rxChannelVM.IsChannelVMSelected)
                        {
                            if (rxChannelVM.IsTBFocus)
                            {
                                rxChannelVM.FreqUpdateFlag = false;
                                rxChannelVM.IsTBFocus = false;
                                rxChannelVM.IsFreqRO = true;
                                rxChannelVM.TBFocusable = false;
                            }
                            break;
                        }
                    }


                    // for All Tuners
                    var allTunersPage = this.pages[0];
                    // errIndexs collects the Number of each receiver channel whose setting ended
                    // with a band, group or channel mismatch. It is filled inside the background
                    // task and read after the progress message has been sent.
                    List<int> errIndexs = new List<int>();

                    // totalCount is the progress denominator and is taken before the task starts.
                    // An empty first page gives 0, but then the loop body never runs, so no
                    // division happens.
                    int totalCount = allTunersPage.StatusViewerChannels.Count();
                    // The task is built with the main window's dispatcher. Its delegate receives a
                    // progress control whose Progress rises from 0.0 towards 1.0 as channels are
                    // visited.
                    var task = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher)
                    {
                        Task = (progressControl) =>
                        {
                            progressControl.Progress = 0.0;

                            int count = 0;

                            foreach (StatusViewerChannelViewModelDetail rxChannelVM in allTunersPage.StatusViewerChannels)
                            {
                                // Channels with no receiver channel, or whose receiver is not
                                // alive, are not changed, but they still advance count at the
                                // bottom of the loop.
                                if (rxChannelVM.ReceiverChannel != null && rxChannelVM.ReceiverChannel.Receiver.Alive)
                                {
                                    // The second channel of a 1ch 4-diversity receiver is skipped
                                    // but still counted, so progress still reaches 1.0 when every
                                    // channel has been visited.
                                    if (rxChannelVM.ReceiverChannel.Receiver?.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver && rxChannelVM.ReceiverChannel.ChannelIndex == 1)
                                    {
                                        count++;
                                        progressControl.Progress = (double)count / totalCount;
                                        continue;
                                    }

                                    // The band and group/channel properties are read so that the
                                    // channel's current band, group index and channel index can be
                                    // sent back through ChangeData.
                                    var band = rxChannelVM.ReceiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandCode>;
                                    var groupAndChannel = rxChannelVM.ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;

                                    ITask<ITaskResult> task_freqset = groupAndChannel.ChangeData(band.Value, groupAndChannel.Group.Value.Index, groupAndChannel.Channel.Value.Index, true, null);
                                    if (task_freqset != null)
                                    {
                                        // WaitUntilDone blocks the background thread, so each
                                        // channel's change finishes before the next channel is
                                        // started.
                                        task_freqset.WaitUntilDone();
                                    }

                                    // Only failures that IsUnmatchedErrorOccurred classes as band,
                                    // group or channel mismatches start the retry. Any other
                                    // error, or success, moves straight on to the next channel.
                                    if (task_freqset != null && task_freqset.Result.ResultCode == TaskResultCode.Error && IsUnmatchedErrorOccurred(task_freqset.Result))
                                    {
                                        // The retry lookup gets the displayed Frequency string
                                        // with its last three characters removed, so Frequency
                                        // must be at least three characters long here or Substring
                                        // throws.
                                        IAvailableFreqInfo freqInfo = rxChannelVM.ReceiverChannel.GetRetryBandGpChTV38(rxChannelVM.Frequency.Substring(0, rxChannelVM.Frequency.Length - 3));
                                        if (freqInfo != null)
                                        {
                                            // If the lookup's band, group or channel differs from
                                            // the cached RxStatus, a second ChangeData is tried
                                            // with the found values. If all three already match,
                                            // the channel is recorded as mismatched without a
                                            // second attempt.
                                            if (rxChannelVM.ReceiverChannel.Status.RxStatus.BandCode != freqInfo.BandCode
                                                || rxChannelVM.ReceiverChannel.Status.RxStatus.GP != freqInfo.GroupIndex
                                                || rxChannelVM.ReceiverChannel.Status.RxStatus.CH != freqInfo.ChannelIndex)
                                            {
                                                // 検索結果のバンドが表示しているRXの持っているBANDと異なる場合、同期を間違えないように強制的に合わせる。
                                                BandSource tmp = BandSource.Create(rxChannelVM.ReceiverChannel);
                                                // i ends at the position of the found band code in
                                                // AvailableValues, or at Count when the code is
                                                // absent, in which case SelectedIndex is left
                                                // unchanged. For example, with three bands and the
                                                // wanted one second, i is 1 and SelectedIndex
                                                // becomes 1.
                                                int i = 0;

                                                foreach (var item in tmp.AvailableValues)
                                                {
                                                    if (item.Value.Code == freqInfo.BandCode) { break; }
                                                    i++;
                                                }

                                                if (tmp.AvailableValues.Count > i) { tmp.SelectedIndex = i; }
                                                // The group/channel property is fetched again and
                                                // sent the found band, group and channel, and this
                                                // call is also waited on before its result is
                                                // checked.
                                                ITask<ITaskResult> task_bandgpch_receiver = (rxChannelVM.ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty).ChangeData(freqInfo.BandCode, freqInfo.GroupIndex, freqInfo.ChannelIndex, true, null);
                                                if (task_bandgpch_receiver != null)
                                                {
                                                    task_bandgpch_receiver.WaitUntilDone();
                                                }

                                                // A mismatch on the second attempt is recorded and
                                                // logged with the found band. Whether it failed or
                                                // not, the cached RxStatus is then overwritten with
                                                // the found values.
                                                if (task_bandgpch_receiver != null && task_bandgpch_receiver.Result.ResultCode == TaskResultCode.Error &&
                                                    this.IsUnmatchedErrorOccurred(task_bandgpch_receiver.Result))
                                                {
                                                    errIndexs.Add(rxChannelVM.ReceiverChannel.Number);
                                                    Log.WarnFormat("RX[{0}] INDEX[{1}] TX[{2}] BAND[{3}] FREQ[{4}] Band unmatch occurred",
                                                        rxChannelVM.ReceiverChannel.Receiver.Status.DeviceModel,
                                                        rxChannelVM.ReceiverChannel.ChannelIndex,
                                                        rxChannelVM.ReceiverChannel.Status.Metadata.TransmitterType,
                                                        freqInfo.BandCode,
                                                        FrequencyUtility.ToDisplayString(groupAndChannel.Channel.Value.Frequency));
                                                }
                                                rxChannelVM.ReceiverChannel.Status.RxStatus.BandCode = freqInfo.BandCode;
                                                rxChannelVM.ReceiverChannel.Status.RxStatus.GP = freqInfo.GroupIndex;
                                                rxChannelVM.ReceiverChannel.Status.RxStatus.CH = freqInfo.ChannelIndex;
                                            }
                                            else
                                            {
                                                // The lookup matched the cached RxStatus, so nothing
                                                // more is tried. The channel is recorded and logged
                                                // with the band it was originally sent.
                                                errIndexs.Add(rxChannelVM.ReceiverChannel.Number);
                                                Log.WarnFormat("RX[{0}] INDEX[{1}] TX[{2}] BAND[{3}] FREQ[{4}] Band unmatch occurred",
                                                    rxChannelVM.ReceiverChannel.Receiver.Status.DeviceModel,
                                                    rxChannelVM.ReceiverChannel.ChannelIndex,
                                                    rxChannelVM.ReceiverChannel.Status.Metadata.TransmitterType,
                                                    band.Value,
                                                    FrequencyUtility.ToDisplayString(groupAndChannel.Channel.Value.Frequency));
                                            }
                                        }
                                        else
                                        {
                                            // No retry information was found for the frequency, so
                                            // the channel is recorded and logged the same way.
                                            errIndexs.Add(rxChannelVM.ReceiverChannel.Number);
                                            Log.WarnFormat("RX[{0}] INDEX[{1}] TX[{2}] BAND[{3}] FREQ[{4}] Band unmatch occurred",
                                                rxChannelVM.ReceiverChannel.Receiver.Status.DeviceModel,
                                                rxChannelVM.ReceiverChannel.ChannelIndex,
                                                rxChannelVM.ReceiverChannel.Status.Metadata.TransmitterType,
                                                band.Value,
                                                FrequencyUtility.ToDisplayString(groupAndChannel.Channel.Value.Frequency));
                                        }
                                    }
                                }
                                count++;
                                progressControl.Progress = (double)count / totalCount; 
                            }

                            Thread.Sleep(300);

                            // The task always returns true; mismatches reach the user only through
                            // errIndexs.
                            return true;
                        },
                    };
                    var message = new OpenProgressWindowMessage()
                    {
                        OwnerWindow = Application.Current.MainWindow,
                        Title = "Frequency Setting",
                        MessageText = "Now Setting...",
                        Task = task,
                        ProgressSource = task.ProgressSource
                    };
                    // Run starts the task before the message is sent, so the work is already under
                    // way when the progress window is requested.
                    message.WaitInfo.WaitTime = 1;
                    (message.Task as ConvenientBackgroundTask<bool>).Run();
                    Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

                    // Focus is returned to the main window once Send has returned.
                    Application.Current.MainWindow.Focus();

                    if (errIndexs.Count > 0)
                    {
                        // Numbers are joined with ", ", but after every twelfth entry the
                        // separator becomes a comma, a newline and padding spaces. For example, 13
                        // numbers put 12 on the first line and the 13th on the next. No separator
                        // follows the last number.
                        string indexs = "";
                        foreach (var item in errIndexs.Select((Entry, Index) => new { Entry, Index }))
                        {
                            indexs += item.Entry.ToString();
                            int index = item.Index + 1;
                            if (errIndexs.Count != index)
                            {
                                indexs += index % 12 == 0 ? ",\n                              " : ", ";
                            }
                        }

                        string text = "The frequency setting of receiver and the transmitter is unmatch.\nAll tuners number " + indexs;

                        OpenMessageBoxMessage errMessage = new OpenMessageBoxMessage(text,
                        "Frequency Setting",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information,
                        MessageBoxResult.OK);

                        // One information box lists every mismatched number from the run, instead
                        // of one box per channel.
                        Messenger.Default.Send(errMessage, OpenMessageBoxMessage.Token);
                    }
                }
            }
            else if (e.PropertyName == "FreqEditUpFlag")
            {
                // Every position starts at MaxStatusViewerChannelCount, which stands for "not
                // found". Positions are row indices on the selected page. Skipped rows also
                // advance all_tuners_count, so positions match the manager's Channels order that
                // is walked below.
                StatusViewerPageViewModel viewModel = this.FindSelectedPage();
                int exist_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_ChannelVM = null;
                int false_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail false_tuners_ChannelVM = null;
                int exist_tuners_before_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_before_ChannelVM = null;

                int count = 0;
                int all_tuners_count = 0;

                // 選択されている対象となるRx欄の名前を保存
                foreach (StatusViewerChannelViewModelDetail rxChannelVM in viewModel.StatusViewerChannels)
                {
                    // The second channel of a 1ch 4-diversity receiver keeps its position in the
                    // count but can never be a target.
                    if (rxChannelVM.ReceiverChannel?.Receiver?.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver && rxChannelVM.ReceiverChannel?.ChannelIndex == 1)
                    {
                        all_tuners_count++;
                        continue; 
                    }

                    // 選択されている見えるRx欄、見えない場所のRx欄(Auto/Manual切り替え時非表示になる可能性がある)をそれぞれ保存
                    if (rxChannelVM.IsChannelViewSelected && exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                    {
                        exist_tuners_count = all_tuners_count;
                        exist_tuners_ChannelVM = rxChannelVM;
                    }
                    // false_tuners keeps moving to each selectable row until the current row is
                    // found, so it ends on the nearest selectable row above it.
                    // exist_tuners_before ends on the last selectable row of the page. For
                    // example, with selectable rows 0, 1, 3 and 4, a current row of 3 gives 1, and
                    // a current row of 0 gives no row above, so the fallback is 4.
                    if (rxChannelVM.IsSelectable)
                    {
                        // 見えない場所のRx欄を見つけたら、↑する場所へ飛ばす
                        if (exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                        {
                            false_tuners_count = all_tuners_count;
                            false_tuners_ChannelVM = rxChannelVM;
                        }

                        exist_tuners_before_count = all_tuners_count;
                        exist_tuners_before_ChannelVM = rxChannelVM;
                    }
                    all_tuners_count++;
                }

                // Nothing selected means there is nowhere to move from. A read-only current row
                // means no edit is in progress, so nothing moves.
                if (exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                {
                    // 選択対象が無い場合終了
                    return;
                }
                else if (exist_tuners_ChannelVM.IsFreqRO)
                {
                    // ReadOnly Textformならば遷移できないので終了
                    return;
                }
                else
                {
                    // ボタン無効化処理 ※2つ
                    exist_tuners_ChannelVM.FreqUpdateFlag = false;
                    // The current row's edit box is closed and made read-only before another row
                    // is opened.
                    exist_tuners_ChannelVM.IsTBFocus = false;
                    exist_tuners_ChannelVM.IsFreqRO = true;
                    exist_tuners_ChannelVM.TBFocusable = false;
                }

                // 現在選択中の枠を無選択に
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    // Only the first selected channel in the manager's page is cleared, matching
                    // the single selection that the FreqEditing handler leaves.
                    if (rxChannel.IsSelected)
                    {
                        rxChannel.IsSelected = false;
                        break;
                    }
                }

                int switchLocation;
                StatusViewerChannelViewModelDetail messageViewModel;

                // The target is the nearest selectable row above when one exists. Otherwise it
                // wraps to the last selectable row of the page.
                if (false_tuners_count < FixedValue.MaxStatusViewerChannelCount)
                {
                    // 見えないRx欄が存在
                    switchLocation = false_tuners_count;
                    messageViewModel = false_tuners_ChannelVM;
                }
                else
                {
                    // 見えない場所のRx欄が存在しないときは見える場所に合わせる
                    switchLocation = exist_tuners_before_count;
                    messageViewModel = exist_tuners_before_ChannelVM;
                }
                count = 0;
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    // The manager's channel at the target position is selected by walking its
                    // Channels in order, which relies on that order matching the view model rows
                    // scanned above.
                    if (count == switchLocation)
                    {
                        // 移動先の欄のSelect状態をTrue
                        rxChannel.IsSelected = true;
                        break;
                    }
                    count++;
                }

                // 移動先のReceiverMessage操作許可
                messageViewModel.TBFocusable = true;
                messageViewModel.IsFreqRO = false;
                messageViewModel.IsTBFocus = true;

            }
            else if (e.PropertyName == "FreqEditDownFlag")
            {
                // This is the same scan as the Up case, but it looks forward, and the same "not
                // found" value is used for every position.
                StatusViewerPageViewModel viewModel = this.FindSelectedPage();
                int exist_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_ChannelVM = null;
                int false_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail false_tuners_ChannelVM = null;
                int exist_tuners_before_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_before_ChannelVM = null;

                int count = 0;
                int all_tuners_count = 0;
                // 選択されている対象となるRx欄の名前を保存
                foreach (StatusViewerChannelViewModelDetail rxChannelVM in viewModel.StatusViewerChannels)
                {
                    // As in the Up scan, a skipped row still advances the position so that
                    // positions stay aligned with the manager's Channels.
                    if (rxChannelVM.ReceiverChannel?.Receiver?.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver && rxChannelVM.ReceiverChannel?.ChannelIndex == 1)
                    {
                        all_tuners_count++;
                        continue;
                    }

                    // 選択されている見えるRx欄、見えない場所のRx欄(Auto/Manual切り替え時非表示になる可能性がある)をそれぞれ保存
                    if (rxChannelVM.IsChannelViewSelected && exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                    {
                        exist_tuners_count = all_tuners_count;
                        exist_tuners_ChannelVM = rxChannelVM;
                    }
                    if (rxChannelVM.IsSelectable)
                    {
                        // Rx欄が無い場所から、下に移動した時、足りない行に移動しない為の対策
                        if (exist_tuners_count < all_tuners_count && false_tuners_count == FixedValue.MaxStatusViewerChannelCount)
                        {
                            false_tuners_count = all_tuners_count;
                            false_tuners_ChannelVM = rxChannelVM;
                        }


                        if (exist_tuners_before_count >= FixedValue.MaxStatusViewerChannelCount)
                        {
                            exist_tuners_before_count = all_tuners_count;
                            exist_tuners_before_ChannelVM = rxChannelVM;
                        }
                    }
                    all_tuners_count++;
                }
                if (exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                {
                    // 選択対象が無い場合終了
                    return;
                }
                else if (exist_tuners_ChannelVM.IsFreqRO)
                {
                    // ReadOnly Textformならば遷移できないので終了
                    return;
                }
                else
                {
                    // ボタン無効化処理 ※2つ
                    exist_tuners_ChannelVM.FreqUpdateFlag = false;
                    exist_tuners_ChannelVM.IsTBFocus = false;
                    exist_tuners_ChannelVM.IsFreqRO = true;
                    exist_tuners_ChannelVM.TBFocusable = false;
                }

                // 現在選択中の枠を無選択に
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    if (rxChannel.IsSelected)
                    {
                        rxChannel.IsSelected = false;
                        break;
                    }
                }

                int switchLocation;
                StatusViewerChannelViewModelDetail messageViewModel;

                // The target is the next selectable row below when there is one. Otherwise it
                // wraps to the first selectable row of the page.
                if (false_tuners_count < FixedValue.MaxStatusViewerChannelCount)
                {
                    switchLocation = false_tuners_count;
                    messageViewModel = false_tuners_ChannelVM;
                }
                else
                {
                    switchLocation = exist_tuners_before_count;
                    messageViewModel = exist_tuners_before_ChannelVM;
                }
                count = 0;
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    if (count == switchLocation)
                    {
                        // 移動先の欄のSelect状態をTrue
                        rxChannel.IsSelected = true;
                        break;
                    }
                    count++;
                }

                // 移動先のReceiverMessage操作許可
                messageViewModel.TBFocusable = true;
                messageViewModel.IsFreqRO = false;
                messageViewModel.IsTBFocus = true;
            }
            else if (e.PropertyName == "FreqEditEnterFlag")
            {
                StatusViewerPageViewModel viewModel = this.FindSelectedPage();
                int exist_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_ChannelVM = null;
                int false_tuners_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail false_tuners_ChannelVM = null;
                int exist_tuners_before_count = FixedValue.MaxStatusViewerChannelCount;
                StatusViewerChannelViewModelDetail exist_tuners_before_ChannelVM = null;
                // ceiling ends as the position of the last selectable row, which marks the bottom
                // of the list for the Enter key.
                int ceiling = FixedValue.MaxStatusViewerChannelCount;

                int count = 0;
                int all_tuners_count = 0;

                // 選択されている対象となるRx欄の名前を保存
                foreach (StatusViewerChannelViewModelDetail rxChannelVM in viewModel.StatusViewerChannels)
                {
                    if (rxChannelVM.ReceiverChannel?.Receiver?.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver && rxChannelVM.ReceiverChannel?.ChannelIndex == 1)
                    {
                        all_tuners_count++;
                        continue;
                    }

                    // 選択されている見えるRx欄、見えない場所のRx欄(Auto/Manual切り替え時非表示になる可能性がある)をそれぞれ保存
                    if (rxChannelVM.IsChannelViewSelected && exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                    {
                        exist_tuners_count = all_tuners_count;
                        exist_tuners_ChannelVM = rxChannelVM;
                    }

                    if (rxChannelVM.IsSelectable)
                    {
                        // Rx欄が無い場所から、下に移動した時の対策
                        if (exist_tuners_count < all_tuners_count && false_tuners_count == FixedValue.MaxStatusViewerChannelCount)
                        {
                            // As in the Down case, this is the first selectable row after the
                            // current one, and exist_tuners_before becomes the first selectable
                            // row of the page.
                            false_tuners_count = all_tuners_count;
                            false_tuners_ChannelVM = rxChannelVM;
                        }

                        // エンターキーの場合現Rx欄から下、無い場所から下、現Rx欄から上の３種全てで、足りないRx欄に移動しない対策
                        if (exist_tuners_before_count >= FixedValue.MaxStatusViewerChannelCount)
                        {
                            exist_tuners_before_count = all_tuners_count;
                            exist_tuners_before_ChannelVM = rxChannelVM;
                        }
                        ceiling = all_tuners_count;
                    }
                    all_tuners_count++;
                }
                if (exist_tuners_count >= FixedValue.MaxStatusViewerChannelCount)
                {
                    // 選択対象が無い場合終了
                    return;
                }
                else if (exist_tuners_ChannelVM.IsFreqRO)
                {
                    // ReadOnly Textformならば遷移できないので終了
                    return;
                }
                else
                {
                    // Freq入力検知 init
                    exist_tuners_ChannelVM.IsFreqSetSucceed = true;
                    // IsFreqSetSucceed is set true and FreqUpdateFlag is raised and then lowered.
                    // The check below reads IsFreqSetSucceed afterwards, so any change made to it
                    // while the flag was set decides the outcome; if nothing changes it, it stays
                    // true.
                    exist_tuners_ChannelVM.FreqUpdateFlag = true;

                    // ボタン無効化処理 ※2つ
                    exist_tuners_ChannelVM.IsTBFocus = false;
                    exist_tuners_ChannelVM.FreqUpdateFlag = false;

                    // Freq入力が成功かつ、最後のTunerでなければ(TV時nullreferenceの為、配置注意)
                    if (exist_tuners_ChannelVM.IsFreqSetSucceed && exist_tuners_count != ceiling)
                    {
                        exist_tuners_ChannelVM.IsFreqRO = true;
                        exist_tuners_ChannelVM.TBFocusable = false;
                    }
                    else
                    {
                        // 失敗か、最後の場合エンターキーでの移動無し

                        exist_tuners_ChannelVM.IsTBFocus = true;
                        return;
                    }
                }

                // 現在選択中の枠を無選択に
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    if (rxChannel.IsSelected)
                    {
                        rxChannel.IsSelected = false;
                        break;
                    }
                }

                int switchLocation;
                StatusViewerChannelViewModelDetail messageViewModel;

                // Rx欄が存在しなくても下に移動可能の３種を場合分け
                if (false_tuners_count < FixedValue.MaxStatusViewerChannelCount)
                {
                    switchLocation = false_tuners_count;
                    messageViewModel = false_tuners_ChannelVM;
                }
                else
                {
                    switchLocation = exist_tuners_before_count;
                    messageViewModel = exist_tuners_before_ChannelVM;
                }
                count = 0;
                foreach (var rxChannel in this.Manager.SelectedPage.Channels)
                {
                    if (count == switchLocation)
                    {
                        // 移動先の欄のSelect状態をTrue
                        rxChannel.IsSelected = true;
                        break;
                    }
                    count++;
                }

                // 移動先のReceiverMessage操作許可
                messageViewModel.TBFocusable = true;
                messageViewModel.IsFreqRO = false;
                messageViewModel.IsTBFocus = true;
            }
        }

        /// <summary>
        /// Returns true as soon as one error in the GpChError domain carries BandUnmatch,
        /// GroupUnmatch or ChannelUnmatch. Errors from other domains are passed over, and an empty
        /// Errors list gives false.
        /// </summary>
        private bool IsUnmatchedErrorOccurred(ITaskResult taskResult)
        {
            bool isUnmatchedErrorOccurred = false;
            foreach (IError error in taskResult.Errors)
            {
                if (error.Domain == GpChError.Domain)
                {
                    GpChError.Code code = (GpChError.Code)error.Code;
                    if (code == GpChError.Code.BandUnmatch ||
                        code == GpChError.Code.GroupUnmatch ||
                        code == GpChError.Code.ChannelUnmatch)
                    {
                        isUnmatchedErrorOccurred = true;
                    }
                }

                if (isUnmatchedErrorOccurred)
                {
                    break;
                }
            }

            return isUnmatchedErrorOccurred;
        }

        /// <summary>
        /// Event handler for "PropertyChanged" of the child view model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void StatusViewerChannelViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The label column is resized only when a channel's Label changes, the container
            // exists and the label column is shown. Every other property change is ignored.
            if (e.PropertyName == "Label" &&
                this.ContainerViewModel != null &&
                this.DisplaySettings.StatusViewerLabel)
            {
                ContainerViewModel.AdjustLabelColumnWidth();
            }
        }
        #endregion

        #region Media方面
        /// <summary>
        /// Notifies the property changed of DisplaySettings.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void OnDisplaySettingsPropertyChanged(string propertyName)
        {
            // The base handling runs first. Number and Label are sent to the view as column-width
            // messages. The other listed settings are copied to the matching flag of every
            // non-null detail channel view model on every page. Names not listed reach default and
            // change nothing.
            base.OnDisplaySettingsPropertyChanged(propertyName);
            switch (propertyName)
            {
                case "StatusViewerNumber":
                    Messenger.Default.Send<SetStatusViewerColmunWidthMessage>(new SetStatusViewerColmunWidthMessage("Number", this.DisplaySettings.StatusViewerNumber), SetStatusViewerColmunWidthMessage.Token);
                    break;

                case "StatusViewerLabel":
                    // ContainerViewModel is assigned last in the constructor, so it is checked for
                    // null before the label column is resized.
                    if (this.ContainerViewModel != null)
                    {
                        ContainerViewModel.AdjustLabelColumnWidth();
                    }
                    Messenger.Default.Send<SetStatusViewerColmunWidthMessage>(new SetStatusViewerColmunWidthMessage("Label", this.DisplaySettings.StatusViewerLabel), SetStatusViewerColmunWidthMessage.Token);
                    break;

                case "StatusViewerSearchTX":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        // The foreach casts each channel to the detail type, so a channel of any
                        // other type would throw InvalidCastException. A null passes the cast and
                        // is skipped by the check below.
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.SearchTXVisible = this.DisplaySettings.StatusViewerSearchTX;
                            }
                        }
                    }
                    break;
                case "StatusViewerGPCH":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.GPCHVisible = this.DisplaySettings.StatusViewerGPCH;
                            }
                        }
                    }
                    break;
                case "StatusViewerFrequency":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.FrequencyVisible = this.DisplaySettings.StatusViewerFrequency;
                            }
                        }
                        // The frequency setting is also stored on the page itself, after its
                        // channels have been updated.
                        pvm.IsStatusViewerFrequencyVisible = this.DisplaySettings.StatusViewerFrequency;
                    }
                    break;
                case "StatusViewerRFalert":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.RfAlertVisible = this.DisplaySettings.StatusViewerRFalert;
                            }
                        }
                    }
                    break;
                case "StatusViewerRFmeter":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.RfMeterVisible = this.DisplaySettings.StatusViewerRFmeter;
                            }
                        }
                    }
                    break;
                case "StatusViewerQLalert":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.QlAlertVisible = this.DisplaySettings.StatusViewerQLalert;
                            }
                        }
                    }
                    break;
                case "StatusViewerQLmeter":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.QlMeterVisible = this.DisplaySettings.StatusViewerQLmeter;
                            }
                        }
                    }
                    break;
                case "StatusViewerTxName":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.TxNameVisible = this.DisplaySettings.StatusViewerTxName;
                            }
                        }
                    }
                    break;
                case "StatusViewerIndividual":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.IndividualVisible = this.DisplaySettings.StatusViewerIndividual;
                            }
                        }
                    }
                    break;
                case "StatusViewerAFmeter":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.AfMeterVisible = this.DisplaySettings.StatusViewerAFmeter;
                            }
                        }
                    }
                    break;
                case "StatusViewerAFPeakAlert":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.AfPeakAlertVisible = this.DisplaySettings.StatusViewerAFPeakAlert;
                            }
                        }
                    }
                    break;
                case "StatusViewerBatteryStatus":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.BatteryStatusVisible = this.DisplaySettings.StatusViewerBatteryStatus;
                            }
                        }
                    }
                    break;
                case "StatusViewerRFPowerStatus":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.RfPowerStatusVisible = this.DisplaySettings.StatusViewerRFPowerStatus;
                            }
                        }
                    }
                    break;
                case "StatusViewerRFRemoteStatus":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.RfRemoteStatusVisible = this.DisplaySettings.StatusViewerRFRemoteStatus;
                            }
                        }
                    }
                    break;
                case "StatusViewerWordSyncStatus":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.WordSyncStatusVisible = this.DisplaySettings.StatusViewerWordSyncStatus;
                            }
                        }
                    }
                    break;
                case "StatusViewerOutputChannel":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.OutputChannelVisible = this.DisplaySettings.StatusViewerOutputChannel;
                            }
                        }
                    }
                    break;
                case "StatusViewerAutoFreqChangeStatus":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.AutoFreqChangeStatusVisible = this.DisplaySettings.StatusViewerAutoFreqChangeStatus;
                            }
                        }
                    }
                    break;
                case "OtherIndividualMutingEnabled":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                // Unlike its neighbours, this setting copies an enabled flag
                                // rather than a visibility flag to each channel view model.
                                rxChannelVM.OtherIndividualMutingEnabled = this.DisplaySettings.OtherIndividualMutingEnabled;
                            }
                        }
                    }
                    break;
                case "StatusViewerDanteAudioMonitoring":
                    foreach (StatusViewerPageViewModel pvm in this.Pages)
                    {
                        foreach (StatusViewerChannelViewModelDetail rxChannelVM in pvm.StatusViewerChannels)
                        {
                            if (rxChannelVM != null)
                            {
                                rxChannelVM.DanteMonitorVisible = this.DisplaySettings.StatusViewerDanteAudioMonitoring;
                            }
                        }
                    }
                    break;
                    default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether the frequency is being edited by the user.
        /// </summary>
        public bool IsFreqEditing
        {
            get
            {
                // The manager's FreqEditing is read on every access. This class raises no change
                // notification for IsFreqEditing, so bindings see a new value only when they
                // re-read it.
                if (this.Manager.FreqEditing) { return true; }
                return false;
            }
        }
    }
}
