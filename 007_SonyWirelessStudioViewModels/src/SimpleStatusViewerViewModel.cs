/*
 * Presents the status viewer pages in the simple display: it keeps one page view model per model
 * page, a parallel list of page names for selection, and the scale mode and common scale of the
 * selected page. Selecting an index picks the model page at the same position and makes it the
 * current Page. Setting Page moves a weak property-change subscription to that page and copies its
 * scale mode and scale into the bindable properties. Changes made in the view write back to that
 * page, and changes on the page come back through Page_PropertyChanged; equality guards in the
 * setters stop this loop. Manager events add, remove and rename pages, marshalling list updates to
 * the UI thread.
 */
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Sony.WirelessStudio.ViewModels
{
    using LogUtility = Sony.WirelessStudio.ViewModels.Utilities.LogUtility;

    /// <summary>
    /// The name list in pageStrings is filled in the constructor and rebuilt by the change
    /// handlers. The selected index starts at -1, meaning no page is selected.
    /// </summary>
    public class SimpleStatusViewerViewModel : StatusViewerViewModelBase
    {


        private ObservableCollection<string> pageStrings;


        #region コンストラクタ



        /// <summary>
        /// Resolves each dependency from the application context. The channel plan source provider
        /// comes from the view-model locator; the other dependencies come from the model locator.
        /// </summary>
        public SimpleStatusViewerViewModel() :
            this(Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>(),
                 Context.Instance.ModelLocator.GetInstance<IStatusViewerPageProvider>(),
                 Context.Instance.ModelLocator.GetInstance<IConfiguration>(),
                 Context.Instance.ModelLocator.GetInstance<IChannelSelection>(),
                 Context.Instance.ViewModelLocator.GetInstance<IChannelPlanSourceProvider>(),
                 Context.Instance.ModelLocator.GetInstance<IDisplaySettings>()) { }

        private int pageSelectIndex = -1;
        public SimpleStatusViewerViewModel(IStatusViewerManager manager,
                                           IStatusViewerPageProvider pageProvider,
                                           IConfiguration configuration,
                                           IChannelSelection channelSelection,
                                           IChannelPlanSourceProvider channelPlanSourceProvider,
                                           IDisplaySettings displaySettings)
            : base(manager, pageProvider, configuration, channelSelection, channelPlanSourceProvider, displaySettings)
        {

            // WeakEventManager subscribes by event name and holds this listener weakly, so the
            // manager does not keep this view model alive.
            System.Windows.WeakEventManager<IStatusViewerManager, GenericEventArgs<IStatusViewerPage>>.AddHandler(this.Manager, "PageAdded", this.StatusViewerManager_PageAdded);
            System.Windows.WeakEventManager<IStatusViewerManager, GenericEventArgs<IStatusViewerPage>>.AddHandler(this.Manager, "PageRemoved", this.StatusViewerManager_PageRemoved);

            // Builds the display names for the scale-mode list from every enum member except the
            // one whose integer value is -1. SelectedScaleModeIndex casts a list position straight
            // to the enum.
            var modes = new List<string>();
            foreach (var value in Enum.GetValues(typeof(SimpleStatusViewerScaleMode)))
            {
                if (value is SimpleStatusViewerScaleMode)
                {
                    if ((int)value != -1)
                    {
                        modes.Add(((SimpleStatusViewerScaleMode)value).ToDisplayName());
                    }
                }
            }
            this.ScaleModes = modes;
            // Sets the field directly, so no change is raised and no page is written; the Page
            // assignment below sets the real value.
            this.scaleSliderValue = 0;
            // Adds one view model per provider page, in provider order, so position i in the
            // view-model list matches provider page i.
            foreach (var page in pageProvider.Pages)
            {
                var pageViewModel = new StatusViewerPageViewModel(this.ChannelSelection, this.ChannelPlanSourceProvider, this.Configuration);
                this.pages.Add(pageViewModel);
                pageViewModel.Page = page;
            }
            this.pageStrings = new ObservableCollection<string>();
            foreach (var page in this.Pages)
            {
                this.pageStrings.Add(page.Name);
            }

            // The container must exist before the Page assignment below, because the Page setter
            // passes the page on to it.
            this.ContainerViewModel = new SimpleStatusControlsContainerViewModel(displaySettings);

            // Starts on the first provider page. If the provider or its Pages is null, Page stays
            // null.
            this.Page = this.PageProvider?.Pages?.ElementAt(0);
            PropertyChangedEventHelper.ObserveWeakly(this.Pages, this.Pages_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.Manager, this.StatusViewerManager_PropertyChanged);
        }

        /// <summary>
        /// Called once the container view has loaded; it only asks the display settings for
        /// GetDwlNc.
        /// </summary>
        public void OnContainerViewLoaded()
        {
            this.DisplaySettings.GetDwlNc();
        }

        #endregion



        /// <summary>
        /// Get the list of the page name
        /// </summary>
        public ObservableCollection<string> PageStrings
        {
            get => this.pageStrings;
            private set
            {
                this.pageStrings = value;
            }
        }

        /// <summary>
        /// Get or set a value of the current page index
        /// </summary>
        public int PageSelectIndex
        {
            // Returns -1 while no page is selected.
            get => this.pageSelectIndex;
            set
            {
                // Returning on an unchanged value also makes re-assigning the current index a
                // no-op, which the change handlers below rely on.
                if (this.pageSelectIndex == value)
                {
                    return;
                }

                // In the simple display, exactly one page view model ends up selected: every page
                // is cleared first, and then only the page at the new index is marked.
                if(Manager.CurrentMainDisplay == MainDisplay.Simple)
                {
                    // unselect all pages
                    foreach (var item in this.pages)
                    {
                        item.IsSelected = false;
                    }
                }

                this.pageSelectIndex = value;
                this.RaisePropertyChanged(nameof(this.PageSelectIndex));

                // A negative index clears the selection without selecting any page.
                if (Manager.CurrentMainDisplay == MainDisplay.Simple && value >= 0)
                {
                    // select current page
                    var currentPage = Pages.ElementAt(value);
                    if (currentPage != null)
                    {
                        currentPage.IsSelected = true;

                        // notify selected page which has tuner display area
                        Manager.OnSelectedPageChanged();
                    }
                }

                // Uses the same index in the provider's model pages as in the view-model list. An
                // index out of range, for example -1 or a value equal to the page count, leaves
                // Page null.
                IStatusViewerPage pageInModel = null;
                var pagesModel = this.PageProvider.Pages;
                if (pagesModel != null && 0 <= this.pageSelectIndex && this.pageSelectIndex < pagesModel.Count())
                {
                    pageInModel = pagesModel.ElementAt(this.pageSelectIndex);
                }

                this.Page = pageInModel;

                // Switching pages always clears the channel selection, even when the new Page is
                // null.
                this.ChannelSelection.Clear();
            }
        }

        public List<string> ScaleModes { get; }


        private int _selectedScaleModeIndex = -1;

        /// <summary>
        /// The list position is cast directly to the enum. Only AllSame turns on common scaling.
        /// The mode is also written to the current page, whose change event sets the same value
        /// back here, where the equality check stops it.
        /// </summary>
        public int SelectedScaleModeIndex
        {
            get => this._selectedScaleModeIndex;
            set
            {
                if (this._selectedScaleModeIndex != value)
                {
                    this._selectedScaleModeIndex = value;
                    this.RaisePropertyChanged(nameof(this.SelectedScaleModeIndex));
                    var scaleMode = (SimpleStatusViewerScaleMode)value;
                    this.CommonScalingEnabled = this.GetCommonScalingEnabledToUpdate(scaleMode);
                    if (this.Page != null)
                    {
                        this.Page.ScaleMode = scaleMode;
                    }
                }
            }
        }

        private bool _commonScalingEnabled;
        public bool CommonScalingEnabled
        {
            get => this._commonScalingEnabled;
            private set
            {
                if (this._commonScalingEnabled != value)
                {
                    this._commonScalingEnabled = value;
                    this.RaisePropertyChanged(nameof(this.CommonScalingEnabled));
                }
            }
        }

        #region Common Setting Control

        /// <summary>
        /// Holds the common scale as an int. Invalid is stored as -1 (see CommonScale).
        /// </summary>
        int scaleSliderValue;
        /// <summary>
        /// Scale of common setting control
        /// </summary>
        public int ScaleSliderValue
        {
            get => this.scaleSliderValue;
            set
            {
                if (this.scaleSliderValue != value)
                {
                    this.scaleSliderValue = value;
                    this.RaisePropertyChanged(nameof(this.ScaleSliderValue));
                    if (this.Page != null)
                    {
                        // The int is narrowed to a byte before the enum cast. In the default
                        // unchecked context, -1 becomes 255 here.
                        this.Page.Scale = (SimpleStatusControlScale)(byte)(this.scaleSliderValue);
                    }
                }
            }
        }

        bool isVisibleGroupSettingControl;

        public bool IsVisibleGroupSettingControl
        {
            get => this.isVisibleGroupSettingControl;
            set
            {
                if (this.isVisibleGroupSettingControl != value)
                {
                    this.isVisibleGroupSettingControl = value;
                    this.RaisePropertyChanged(nameof(this.IsVisibleGroupSettingControl));
                }
            }
        }

        IStatusViewerPage _page;
        /// <summary>
        /// Holds the model page currently shown. Only it raises Page_PropertyChanged, because the
        /// subscription moves with it.
        /// </summary>
        IStatusViewerPage Page
        {
            get => this._page;
            set
            {
                // Re-assigning the same instance does nothing, so the subscription is not doubled
                // and the values are not rewritten.
                if (!object.ReferenceEquals(this._page, value))
                {
                    if (this._page != null)
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(this._page, this.Page_PropertyChanged);
                    }
                    this._page = value;
                    if (this._page != null)
                    {
                        PropertyChangedEventHelper.ObserveWeakly(this._page, this.Page_PropertyChanged);
                    }
                    // A null page resets the mode to None and the scale to Invalid, and these writes
                    // go through the public setters, so they also write back to the new page.
                    this.ScaleMode = this._page?.ScaleMode ?? SimpleStatusViewerScaleMode.None;
                    this.CommonScale = this._page?.Scale ?? SimpleStatusControlScale.Invalid;
                    // The container always shows the same page as this view model, including null.
                    this.ContainerViewModel.Page = this._page;
                }
            }
        }
        /// <summary>
        /// Reads and writes the mode through SelectedScaleModeIndex, so a write here has the same
        /// side effects as a selection in the view.
        /// </summary>
        SimpleStatusViewerScaleMode ScaleMode
        {
            get => (SimpleStatusViewerScaleMode)this.SelectedScaleModeIndex;
            set => this.SelectedScaleModeIndex = (int)value;
        }
        /// <summary>
        /// Maps the slider's -1 to Invalid in both directions. Any other value is a plain cast, so
        /// a slider value of 2 reads as (SimpleStatusControlScale)2.
        /// </summary>
        SimpleStatusControlScale CommonScale
        {
            get
            {
                int calcvalue = this.ScaleSliderValue;
                return ((calcvalue == -1) ? SimpleStatusControlScale.Invalid : (SimpleStatusControlScale)calcvalue);
            }
            set => this.ScaleSliderValue = (value == SimpleStatusControlScale.Invalid) ? -1 : (int)value;
        }
        #endregion

        public SimpleStatusControlsContainerViewModel ContainerViewModel { get; set; }


        /// <summary>
        /// Subscribes to the new page's name changes at once, on the raising thread. The view model
        /// itself is built and added on the UI thread, because pages is bound to the view.
        /// </summary>
        void StatusViewerManager_PageAdded(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            var newPage = e.Content;
            if (newPage == null)
            {
                return;
            }
            PropertyChangedEventHelper.ObserveWeakly(newPage, this.StatusViewerPage_PropertyChanged);

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var pageViewModel = new StatusViewerPageViewModel(this.ChannelSelection, this.ChannelPlanSourceProvider, this.Configuration);
                pageViewModel.Page = newPage;
                // Pages that arrive later get the current display settings applied before they are
                // added.
                pageViewModel.ApplyDisplaySettings(this.DisplaySettings);
                this.pages.Add(pageViewModel);
            }
            );
        }

        /// <summary>
        /// Unsubscribes at once, then on the UI thread finds the matching view model. If none is
        /// found, nothing else happens.
        /// </summary>
        private void StatusViewerManager_PageRemoved(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            var removedPage = e.Content;
            if (removedPage == null)
            {
                return;
            }
            PropertyChangedEventHelper.UnobserveWeakly(removedPage, this.StatusViewerPage_PropertyChanged);

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var pageViewModel = this.FindPageFor(removedPage);
                if (pageViewModel == null)
                {
                    return;
                }
                // The page is detached and the view model cleaned up before it leaves the list.
                pageViewModel.Page = null;
                pageViewModel.Cleanup();
                this.pages.Remove(pageViewModel);
            }
            );
        }

        /// <summary>
        /// Runs on property changes raised by the Pages collection. It rebuilds the names and keeps
        /// the selection on the same page where possible.
        /// </summary>
        private void Pages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // clear pageStrings depends on Pages event
            for (int i = this.pageStrings.Count - 1, j = 0; j < i; j++)
            {
                if (this.pageStrings.Count > 0)
                {
                    this.pageStrings.RemoveAt(1);
                }
            }

            // Appends every page name except AllTunersPageString after the kept first entry.
            foreach (var page in this.Pages)
            {
                if (page.Name != FixedValue.AllTunersPageString)
                {
                    this.pageStrings.Add(page.Name);
                }
            }

            // If the current page is no longer among the provider pages, selection falls back to
            // the first page. Page is assigned first, because PageSelectIndex returns early when
            // the index is already 0.
            if (!this.PageProvider.Pages.Contains(this.Page))
            {
                this.Page = this.PageProvider?.Pages?.ElementAt(0);
                this.PageSelectIndex = 0;
            }
            else
            {
                // Looks the current page up by name. The loop does not stop at a match, so with
                // duplicate names the last match wins.
                for (int i = 0; i < this.pageStrings.Count; i++)
                {
                    if (this.pageStrings[i] == this.Page.Name)
                    {
                        this.PageSelectIndex = i;
                    }
                }
            }
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Page events may come from any thread, so handling is moved to the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var sddPage = sender as IStatusViewerPage;
                if (sddPage == null)
                {
                    return;
                }

                switch (e.PropertyName)
                {
                    // Channel changes are passed to the container only while a page is selected.
                    case nameof(IStatusViewerPage.Channels):
                        if (this.pageSelectIndex >= 0)
                        {
                            this.ContainerViewModel.OnPageChannelsChanged();
                        }
                        break;
                    case nameof(IStatusViewerPage.Name):
                        var selectedPageIndex = this.pageSelectIndex;
                        // Indexes with the current pageSelectIndex; nothing is replaced while no
                        // page is selected.
                        if (selectedPageIndex < 0)
                        {
                            break;
                        }
                        // Replaces the name at the selected position with the name of the view
                        // model at that position. The saved index is written back afterwards, so
                        // if the replace changed the selection through a binding, the previous
                        // selection returns.
                        this.PageStrings[this.pageSelectIndex] = this.Pages?.ElementAt(this.pageSelectIndex)?.Name;
                        this.PageSelectIndex = selectedPageIndex;
                        break;
                    // Mirrors the page's mode and scale into the bindable properties. Their
                    // setters write the same value back to the page, and the equality guards end
                    // the loop.
                    case nameof(IStatusViewerPage.ScaleMode):
                        this.ScaleMode = sddPage.ScaleMode;
                        break;
                    case nameof(IStatusViewerPage.Scale):
                        this.CommonScale = sddPage.Scale;
                        break;
                }
            });
        }

        /// <summary>
        /// Subscribed only for pages added after construction. On a name change it rebuilds the
        /// whole list on the UI thread from every page, AllTunersPageString included, and then
        /// restores the saved index.
        /// </summary>
        private void StatusViewerPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IStatusViewerPage.Name):
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        var selectedPageIndex = this.pageSelectIndex;
                        this.pageStrings.Clear();
                        foreach (var page in this.Pages)
                        {
                            this.pageStrings.Add(page.Name);
                        }
                        this.PageSelectIndex = selectedPageIndex;
                    });
                    break;
            }
        }

        /// <summary>
        /// Entering the simple display shows the group setting control and takes the manager's
        /// selected index. In the detail display, a SelectedPage change is adopted only while
        /// nothing is selected here.
        /// </summary>
        private void StatusViewerManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Manager.CurrentMainDisplay):
                    this.IsVisibleGroupSettingControl = Manager.CurrentMainDisplay == MainDisplay.Simple ? true : false;
                    if(Manager.CurrentMainDisplay == MainDisplay.Simple)
                    {
                        this.PageSelectIndex = Manager.GetSelectedPageIndex();
                    }

                    break;
                case nameof(Manager.SelectedPage):
                    if(Manager.CurrentMainDisplay == MainDisplay.Detail && this.PageSelectIndex < 0)
                    {
                        this.PageSelectIndex = Manager.GetSelectedPageIndex();
                    }
                    break;
            }
        }

        /// <summary>
        /// True only for AllSame; every other mode disables common scaling.
        /// </summary>
        private bool GetCommonScalingEnabledToUpdate(SimpleStatusViewerScaleMode scaleMode)
        {
            return scaleMode == SimpleStatusViewerScaleMode.AllSame;
        }
    }
}
