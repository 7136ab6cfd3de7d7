/*
 * Builds one checkable row per selectable TV channel and keeps three things in step: each row's
 * IsChecked flag, the TV channel list held by the CPA data manager, and an observable list of
 * channel items shared with a graph view. The constructor creates the rows and pre-checks those
 * the data manager already lists. It fills the graph list once, and only then attaches row
 * handlers, so the initial checks do not write back to the manager. After that, every IsChecked
 * change goes through ActiveTVChannelRowItem_PropertyChanged, which updates both lists and sets
 * ShouldAffectAvailableChannels on the common data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Active TVChannels ViewModel
    /// </summary>
    public class ActiveTVChannelsStepViewModel: StepViewModel
    {
        /// <summary>
        /// Constructor of ActiveTVChannelsStepViewModel
        /// </summary>
        /// <param name="data">Dara model that this ViewModel refers to.</param>
        /// <param name="cpaDataManager">CPADataManager model for this ViewModel</param>
        /// <param name="tvChannelItemsForGraph">TV Channel Item list that is shared and shown in related Graph View.</param>
        public ActiveTVChannelsStepViewModel(CPACommonData data, ICPADataManager cpaDataManager,
                                             ObservableCollection<TVChannelItem> tvChannelItemsForGraph):
            base(data, cpaDataManager)
        {
            // Rows are selectable only in advanced mode; OnDataPropertyChanged refreshes this when
            // AdvancedMode changes.
            IsSelectable = this.CPACommonData.AdvancedMode;

            ActiveTVChannelRowItems = new List<ActiveTVChannelRowItem>();

            // Rows come from AllTVChannels, keeping only SelectEnable items, sorted by TVIndex
            // with repeated indexes dropped.
            ActiveTVChannelRowItems = CreateItems(CPACommonData.AllTVChannels);

            this.TVChannelItemsForGraph = tvChannelItemsForGraph;
            
            // Handlers are not attached yet, so these checks change neither the manager's list nor
            // the graph list.
            foreach (var tvChannel in this.CPADataManager.GetTVChannels())
            {
                foreach (var activeTVChannelRowItem in this.ActiveTVChannelRowItems)
                {
                    if(tvChannel.TvIndex == activeTVChannelRowItem.TVChannelItem.TVIndex)
                    {
                        activeTVChannelRowItem.IsChecked = true;
                    }
                }
            }

            // Needed because the pre-checks above bypassed the handler; this syncs the graph list
            // from the checked flags once.
            UpdateGraphData();

            foreach (var activeTVChannelRowItem in ActiveTVChannelRowItems)
            {
                // From here on, each IsChecked change is written to the manager and the graph
                // list; Cleanup detaches these handlers.
                PropertyChangedEventHelper.Observe(activeTVChannelRowItem, ActiveTVChannelRowItem_PropertyChanged);
            }
        }


        public override void OnLoadedCPAFile()
        {
            // Complete's setter also passes the value back to the manager through
            // SetProgressStatusStep3.
            Complete = CPADataManager.GetProgressStatusStep3();

            foreach (var item in ActiveTVChannelRowItems)
            {
                // Detaching around the reset keeps the unchecking from removing channels from the
                // newly loaded manager list; the graph list is cleared in one step below instead.
                PropertyChangedEventHelper.Unobserve(item, ActiveTVChannelRowItem_PropertyChanged);
                item.IsChecked = false;
                PropertyChangedEventHelper.Observe(item, ActiveTVChannelRowItem_PropertyChanged);
            }

            TVChannelItemsForGraph.Clear();

            // Iterates a copy because each check below fires the handler, which adds to the list
            // GetTVChannels returns and calls SetTVChannels.
            foreach (var tvChannel in new List<TVChannel>(this.CPADataManager.GetTVChannels()))
            {
                foreach (var activeTVChannelRowItem in this.ActiveTVChannelRowItems)
                {
                    if (tvChannel.TvIndex == activeTVChannelRowItem.TVChannelItem.TVIndex)
                    {
                        // With handlers attached, this re-adds the item to the graph list, and to
                        // the manager's list only if Contains does not already find it.
                        activeTVChannelRowItem.IsChecked = true;
                    }
                }
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // The base call has already detached from the common data; this detaches from every
            // row.
            foreach (var activeTVChannelRowItem in ActiveTVChannelRowItems)
            {
                PropertyChangedEventHelper.Unobserve(activeTVChannelRowItem, ActiveTVChannelRowItem_PropertyChanged);
            }
        }

        public override bool Complete
        {
            get
            {
                return base.Complete;
            }
            set
            {
                // Written to the manager on every set, even when the value is unchanged; base only
                // raises a notification on a change.
                this.CPADataManager.SetProgressStatusStep3(value);
                base.Complete = value;
            }
        }

        public class ActiveTVChannelRowItem : ObservableObject
        {
            public ActiveTVChannelRowItem(TVChannelItem tvChannelItem)
            {
                this.TVChannelItem = tvChannelItem;
                // Label example: name "21", start 470, end 476 gives "21 [470-476Mhz]".
                TVBandString = string.Format("{0} [{1}-{2}Mhz]", tvChannelItem.TVChannelName, tvChannelItem.StartFrequency, tvChannelItem.EndFrequency);
            }

            private string tvBandString;
            public string TVBandString
            {
                get { return this.tvBandString; }
                set 
                { 
                    if (this.tvBandString != value) 
                    {
                        this.tvBandString = value;
                        RaisePropertyChanged("TVBandString"); 
                    }
                }
            }

            private bool isChecked;
            public bool IsChecked
            {
                get { return this.isChecked; }
                set
                {
                    if (this.isChecked != value)
                    {
                        this.isChecked = value;
                        RaisePropertyChanged("IsChecked");
                    }
                }
            }

            /// <summary>
            /// Fixed at construction; its TVIndex is matched against the manager's channels, and
            /// the item itself is what is added to and removed from the graph list.
            /// </summary>
            public TVChannelItem TVChannelItem { get; private set; }
        }

        private List<ActiveTVChannelRowItem> activeTVChannelRowItems;
        public List<ActiveTVChannelRowItem> ActiveTVChannelRowItems
        {
            get { return activeTVChannelRowItems; }
            set
            {
                if (this.activeTVChannelRowItems != value)
                {
                    this.activeTVChannelRowItems = value;
                    RaisePropertyChanged("ActiveTVChannelRowItems");
                }
            }
        }

        /// <summary>
        /// Owned by the caller and shared with the graph view; this class only adds, removes and
        /// clears items.
        /// </summary>
        private ObservableCollection<TVChannelItem> TVChannelItemsForGraph { get; set; }


        protected override void OnDataPropertyChanged(string propertyName)
        {
            if (propertyName == "AdvancedMode")
            {
                IsSelectable = CPACommonData.AdvancedMode;
            }
        }

        private void ActiveTVChannelRowItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                // Senders that are not rows are ignored.
                var item = sender as ActiveTVChannelRowItem;
                if(item != null)
                {
                    var tvChannels = CPADataManager.GetTVChannels();
                    // A new instance built with the current configuration's location, so Contains
                    // and Remove below find an entry through TVChannel's equality.
                    var tvChannel = new TVChannel { Location = (byte)CPACommonData.Configuration.Location, TvIndex = item.TVChannelItem.TVIndex };

                    if (item.IsChecked)
                    {
                        if(!tvChannels.Contains(tvChannel))
                        { 
                            tvChannels.Add(tvChannel);
                            // Keeps the stored list ordered by TvIndex, e.g. 14 and 30 plus 21 are
                            // stored as 14, 21, 30.
                            CPADataManager.SetTVChannels(tvChannels.OrderBy(tv => tv.TvIndex).ToList());
                        }

                        // Avoids a duplicate graph entry when the item is already present, as can
                        // happen after UpdateGraphData or OnLoadedCPAFile.
                        if(!TVChannelItemsForGraph.Contains(item.TVChannelItem))
                        { 
                            TVChannelItemsForGraph.Add(item.TVChannelItem);
                        }
                    }
                    else
                    {
                        // Removal keeps the remaining order, so no re-sort is needed.
                        tvChannels.Remove(tvChannel);
                        CPADataManager.SetTVChannels(tvChannels);

                        TVChannelItemsForGraph.Remove(item.TVChannelItem);
                    }

                    // Set on every check or uncheck, including when nothing was actually added.
                    CPACommonData.ShouldAffectAvailableChannels = true;

                }
            }
        }

        private List<ActiveTVChannelRowItem> CreateItems(List<TVChannelItem> tvChannels)
        {
            var items = new List<ActiveTVChannelRowItem>();
            
            var sortedSelectableItems = new List<TVChannelItem>();
            var number = -1;

            foreach (var tvChannelItem in tvChannels)
            {
                if(tvChannelItem.SelectEnable)
                {
                    sortedSelectableItems.Add(tvChannelItem);
                }
            }

            sortedSelectableItems.Sort((x, y) =>
            {
                if (x.TVIndex < y.TVIndex)
                {
                    return -1;
                }
                else if (x.TVIndex == y.TVIndex)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            });

            // The list is ascending and number starts at -1, so only the first item of each
            // TVIndex is kept: indexes 5, 5, 7 give rows 5 and 7. List.Sort is not stable, so
            // which of two equal indexes survives is not fixed. Indexes below 0 never exceed -1
            // and are dropped.
            foreach(var item in sortedSelectableItems)
            {
                if(item.TVIndex > number)
                {
                    number = item.TVIndex;
                    items.Add(new ActiveTVChannelRowItem(item));
                }
            }

            return items;
        }

        public override void RevertEdit()
        {
            // The base call clears Complete, which also stores false via SetProgressStatusStep3.
            base.RevertEdit();

            foreach (var item in ActiveTVChannelRowItems)
            {
                // Handlers stay attached, so each uncheck removes the channel from the manager and
                // the graph list.
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Called only from the constructor, so the graph list matches the rows' checked flags
        /// before handlers take over.
        /// </summary>
        private void UpdateGraphData()
        {

            foreach (var item in ActiveTVChannelRowItems)
            {
                if (item.IsChecked)
                {
                    if (!TVChannelItemsForGraph.Contains(item.TVChannelItem))
                    {
                        TVChannelItemsForGraph.Add(item.TVChannelItem);
                    }
                }
                else
                {
                    TVChannelItemsForGraph.Remove(item.TVChannelItem);
                }
            }

        }

    }
}
