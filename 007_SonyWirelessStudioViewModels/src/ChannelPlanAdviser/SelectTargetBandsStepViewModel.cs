/*
 * Shows the target bands as checkable rows and keeps the CPADataManager's target band list in step
 * with the checks. The constructor builds one row per distinct BandIndex, sorted by BandIndex,
 * subscribes TargetBandRowItem_PropertyChanged to every row, and only then sets the initial
 * checks, so those first checks already flow into the manager. Each IsChecked change adds or
 * removes the row's band in the manager and recomputes the three-state select-all value. Setting
 * select-all pushes its value to every row through that same handler. OnLoadedCPAFile and
 * RevertEdit re-derive the checks, and Cleanup detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Step 2. Select Target Bands
    /// </summary>
    public class SelectTargetBandsStepViewModel : StepViewModel
    {

        /// <summary>
        /// SelectTargetBandsStep showing Constructor
        /// </summary>
        /// <param name="data">CPACommonData instance</param>
        /// <param name="targetBandDB">TargetBandDB instance</param>
        /// <param name="deviceRepository">DeviceRepository instance</param>
        /// <param name="cpaDataManager">CPADataManager instance</param>
        public SelectTargetBandsStepViewModel(CPACommonData data, ITargetBandDatabase targetBandDB, IDeviceRepository deviceRepository, ICPADataManager cpaDataManager)
            : base(data, cpaDataManager)
        {
            // Both dependencies are rejected when null before anything is built; targetBandDB is
            // read later by CheckInitialTargetBands.
            if (targetBandDB == null)
            {
                throw new ArgumentNullException("targetBandDB");
            }
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            // The step can only be selected in advanced mode; OnDataPropertyChanged keeps this in
            // sync afterwards.
            this.IsSelectable = this.CPACommonData.AdvancedMode;
            // Rows are built and observed here, before TargetBandDB is assigned, which
            // CreateRowItems does not need.
            TargetBandRowItems = this.CreateRowItems(this.CPACommonData.AllTargetBandItems);
            DeviceRepository = deviceRepository;
            TargetBandDB = targetBandDB;
            // Must stay after TargetBandDB is assigned, since CheckInitialTargetBands may pass it
            // to UpdateCheckedBandCodeList; the checks it sets already run the row handler.
            CheckInitialTargetBands();
        }

        /// <summary>
        /// CPA ファイルがロードされた直後に呼び出される。
        /// UIコントロールが操作できる状態であることを前提とする
        /// </summary>
        public override void OnLoadedCPAFile()
        {
            // Going through the Complete property also writes the value back with
            // SetProgressStatusStep2 before the shared CPACommonData flag is updated.
            Complete = CPADataManager.GetProgressStatusStep2();
            this.CPACommonData.SelectTargetBandsStepComplete = Complete;

            // 他ポートで変更された可能性があるのでチェック状態を更新
            var serverBand = new List<TargetBand>(CPADataManager.GetTargetBands());
            foreach (var targetBandRowItem in this.TargetBandRowItems)
            {
                // Every row is first unchecked and then rechecked when both LocationCode and
                // BandCode match. A row that stays checked therefore fires the handler twice,
                // removing and re-adding its band and setting IsTargetBandChanged.
                targetBandRowItem.IsChecked = false;
                foreach (var band in serverBand)
                {
                    if (targetBandRowItem.TargetBand.LocationCode == band.LocationCode)
                    {
                        if (targetBandRowItem.TargetBand.BandCode == band.BandCode)
                        {
                            targetBandRowItem.IsChecked = true;
                            // The first matching band is enough; the remaining server bands are
                            // skipped for this row.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cleanup する
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            // Detaches the handlers that CreateRowItems attached, one per row.
            foreach (var item in this.TargetBandRowItems)
            {
                PropertyChangedEventHelper.Unobserve(item, this.TargetBandRowItem_PropertyChanged);
            }
        }

        #region Property

        /// <summary>
        /// Private property DeviceRepository
        /// </summary>
        private IDeviceRepository DeviceRepository { get; }

        /// <summary>
        /// Private property TargetBandDB
        /// </summary>
        private ITargetBandDatabase TargetBandDB { get; }

        /// <summary>
        /// isCheckedSelectAll field
        /// </summary>
        public bool? isCheckedSelectAll = false;

        /// <summary>
        /// For Binding IsCheckedSelectAll
        /// </summary>
        public bool? IsCheckedSelectAll
        {
            get
            {
                return this.isCheckedSelectAll;
            }

            set
            {
                // Only process changed value, prevent event loop
                if (this.isCheckedSelectAll != value)
                {
                    // Null, as sent by an indeterminate checkbox, changes no row and is only
                    // stored. True or false is pushed to every row, and each row that actually
                    // changes runs the row handler, which updates the manager and rewrites the
                    // backing field.
                    if (value == true)
                    {
                        foreach (var targetBandRowItem in this.TargetBandRowItems)
                        {
                            targetBandRowItem.IsChecked = true;
                        }
                    }
                    else if (value == false)
                    {
                        foreach (var targetBandRowItem in this.TargetBandRowItems)
                        {
                            targetBandRowItem.IsChecked = false;
                        }
                    }

                    // Written after the loop, so it overrides whatever the row handler left in the
                    // field while the rows were changing.
                    this.isCheckedSelectAll = value;
                    this.RaisePropertyChanged(nameof(this.IsCheckedSelectAll));
                }
            }
        }

        /// <summary>
        /// TargetBandRowItems property.
        /// </summary>
        public List<TargetBandRowItem> TargetBandRowItems { get; }

        /// <summary>
        /// For Binding IsSelected.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }

            set
            {
                base.IsSelected = value;

                // Selecting this step marks it complete, which through the Complete setter also
                // records step 2 progress in the manager; deselecting leaves Complete as it was.
                if (value == true)
                {
                    Complete = true;
                }
            }
        }

        /// <summary>
        /// Complete の変更。CPADataManager にプロパティを同期する
        /// </summary>
        public override bool Complete
        {
            get
            {
                return base.Complete;
            }

            set
            {
                // The manager is updated first on every assignment, with no check for an unchanged
                // value here.
                CPADataManager.SetProgressStatusStep2(value);
                base.Complete = value;
            }
        }
        #endregion

        /// <summary>
        /// Handle data property changed events
        /// </summary>
        /// <param name="propertyName">Changed property name</param>
        protected override void OnDataPropertyChanged(string propertyName)
        {
            // Only AdvancedMode matters to this step; other property names are ignored.
            if (propertyName == nameof(this.CPACommonData.AdvancedMode))
            {
                this.IsSelectable = this.CPACommonData.AdvancedMode;
            }
        }

        #region Private helpers

        /// <summary>
        /// Default behaviour when checked a target band row
        /// </summary>
        /// <param name="sender">Action sender</param>
        /// <param name="e">Property changed event arguments</param>
        private void TargetBandRowItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes touch the manager; Band changes raised by a row are ignored.
            if (e.PropertyName == nameof(TargetBandRowItem.IsChecked))
            {
                var targetBands = CPADataManager.GetTargetBands();
                TargetBandRowItem item = sender as TargetBandRowItem;
                if (item.IsChecked == true)
                {
                    // List.Find returns default(TargetBand) when nothing matches, so a BandCode of
                    // 0 is read as not present; bands are matched by BandCode alone. A new band is
                    // appended and the list re-sorted by BandIndex before storing, and
                    // IsTargetBandChanged is raised only when something was added.
                    var packup = targetBands.Find(t => t.BandCode == item.TargetBand.BandCode);
                    if (packup.BandCode == 0)
                    {
                        targetBands.Add(item.TargetBand);
                        CPADataManager.SetTargetBands(targetBands.OrderBy(t => t.BandIndex).ToList());
                        this.CPACommonData.IsTargetBandChanged = true;
                    }
                }
                else
                {
                    // On uncheck the band is removed only when Find returned a band with the same
                    // code; removal keeps the existing order, so the list is stored without
                    // re-sorting.
                    var packup = targetBands.Find(t => t.BandCode == item.TargetBand.BandCode);
                    if (packup.BandCode == item.TargetBand.BandCode)
                    {
                        targetBands.Remove(packup);
                        CPADataManager.SetTargetBands(targetBands);
                        this.CPACommonData.IsTargetBandChanged = true;
                    }
                }

                // Recomputes select-all from all rows: start from the changed row's value and fall
                // to null at the first row that differs. With rows true, true, false the result is
                // null; with every row true it is true.
                bool? isCheckedSelectAllNew = item.IsChecked;
                foreach (var targetBandRowItem in this.TargetBandRowItems)
                {
                    if (isCheckedSelectAllNew != targetBandRowItem.IsChecked)
                    {
                        isCheckedSelectAllNew = null;
                        break;
                    }
                }
                // The backing field is written instead of the property so the IsCheckedSelectAll
                // setter, which would push the value back to every row, is not run; the change is
                // raised by hand for the binding.
                this.isCheckedSelectAll = isCheckedSelectAllNew;
                this.RaisePropertyChanged(nameof(this.IsCheckedSelectAll));
            }
        }

        /// <summary>
        /// Private helper method to create target band row items.
        /// </summary>
        /// <param name="targetBandItems">Target band items</param>
        /// <returns>This function returns a list of target band row item</returns>
        private List<TargetBandRowItem> CreateRowItems(IEnumerable<ITargetBandItem> targetBandItems)
        {
            List<TargetBandRowItem> items = new List<TargetBandRowItem>();
            // Items whose BandIndex is already taken are skipped, so the first item for each index
            // wins; the scan is quadratic in the item count.
            foreach (ITargetBandItem targetBandItem in targetBandItems)
            {
                bool existsInList = false;
                foreach (TargetBandRowItem currentItem in items)
                {
                    if (targetBandItem.BandIndex == currentItem.TargetBand.BandIndex)
                    {
                        existsInList = true;
                        break;
                    }
                }

                if (!existsInList)
                {
                    // Each row gets a new TargetBand copied from the item's codes and index, with
                    // BandNameRange as its display text.
                    var item = new TargetBandRowItem(new TargetBand
                    {
                        LocationCode = targetBandItem.LocationCode,
                        BandCode = targetBandItem.BandCode,
                        SimukeCode = targetBandItem.SimukeCode,
                        BandIndex = targetBandItem.BandIndex,
                    }, targetBandItem.BandNameRange);
                    // Subscribed here and detached in Cleanup; from this point every IsChecked
                    // change of the row reaches the manager.
                    PropertyChangedEventHelper.Observe(item, this.TargetBandRowItem_PropertyChanged);
                    items.Add(item);
                }
            }

            // Sorts ascending by BandIndex; the comparer never returns 0 and relies on the dedupe
            // above leaving no equal indexes.
            items.Sort((TargetBandRowItem x, TargetBandRowItem y) =>
            {
                if (x.TargetBand.BandIndex < y.TargetBand.BandIndex)
                {
                    return -1;
                }

                return 1;
            });

            return items;
        }

        /// <summary>
        /// Private helper method to check target bands
        /// </summary>
        private void CheckInitialTargetBands()
        {
            // When the manager asks for it, the band codes to check are recomputed from the
            // configuration and the band database and the request flag is cleared. Later calls,
            // such as from RevertEdit, then use the bands already held by the manager instead.
            if (CPADataManager.IsNeedUpdateTargetBandItems)
            {
                CPADataManager.UpdateCheckedBandCodeList(this.CPACommonData.Configuration, this.TargetBandDB);
                CPADataManager.IsNeedUpdateTargetBandItems = false;
                var checkedBandCodeList = CPADataManager.ShouldCheckedBandCodeList;
                if (CPADataManager.ShouldCheckedBandCodeList.Count == 0)
                {
                    // 避けバンドリストが空ならすべてを避ける
                    foreach (var targetBandRowItem in this.TargetBandRowItems)
                    {
                        targetBandRowItem.IsChecked = true;
                    }
                }
                else
                {
                    // 避けバンドリストに入っていたバンドだけを避ける
                    foreach (var targetBandRowItem in this.TargetBandRowItems)
                    {
                        // Rows are matched by BandCode only, and each row is set explicitly so
                        // earlier checks do not survive.
                        if (checkedBandCodeList.Contains(targetBandRowItem.BandCode))
                        {
                            targetBandRowItem.IsChecked = true;
                        }
                        else
                        {
                            targetBandRowItem.IsChecked = false;
                        }
                    }
                }
            }
            else
            {
                // TargetBandの情報を保持しているときはそちらを使う
                var targetBands = CPADataManager.GetTargetBands();
                foreach (var targetBandRowItem in TargetBandRowItems)
                {
                    var isTargetBandExist = false;
                    foreach (var targetBand in targetBands)
                    {
                        if (targetBand.BandCode == targetBandRowItem.BandCode)
                        {
                            isTargetBandExist = true;
                            break;
                        }
                    }

                    // Rows already in this state raise nothing, since IsChecked only notifies on a
                    // real change. A newly checked row finds its band already stored, so the
                    // handler adds nothing.
                    targetBandRowItem.IsChecked = isTargetBandExist;
                }
            }
        }

        /// <summary>
        /// Reset all target band items.
        /// </summary>
        public override void RevertEdit()
        {
            base.RevertEdit();

            // Clear the stored is checked value
            foreach (var targetBandRowItem in this.TargetBandRowItems)
            {
                // Writing the backing field bypasses the IsChecked setter, so no notification
                // fires and the manager's list is left untouched. Because every row then starts
                // from false, the following call raises IsChecked only for rows it sets to true.
                targetBandRowItem.InnerIsChecked = false;
            }

            CheckInitialTargetBands();
        }
        #endregion

        #region Nested classes

        /// <summary>
        /// Represents an item in target bands list
        /// </summary>
        public class TargetBandRowItem : ObservableObject
        {
            /// <summary>
            /// Private field of band list
            /// </summary>
            private string band;

            /// <summary>
            /// Backing field of IsChecked property.
            /// </summary>
            public bool InnerIsChecked;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="targetBand">Target band</param>
            /// <param name="bandNameRange">TargetBand range info</param>
            public TargetBandRowItem(TargetBand targetBand, string bandNameRange)
            {
                // TargetBand is fixed for the row's life; only Band and IsChecked can change and
                // notify.
                this.TargetBand = targetBand;
                this.Band = bandNameRange;
            }

            /// <summary>
            /// For binding Band property.
            /// </summary>
            public string Band
            {
                get
                {
                    return this.band;
                }

                set
                {
                    if (this.band != value)
                    {
                        this.band = value;
                        this.RaisePropertyChanged(nameof(this.Band));
                    }
                }
            }

            /// <summary>
            /// Public property IsChecked. Represents whether a target band is selected or not.
            /// </summary>
            public bool IsChecked
            {
                get
                {
                    return this.InnerIsChecked;
                }

                set
                {
                    // Raising only on a real change lets repeated assignments of the same value
                    // skip the step's handler and the manager update.
                    if (this.InnerIsChecked != value)
                    {
                        this.InnerIsChecked = value;
                        this.RaisePropertyChanged(nameof(this.IsChecked));
                    }
                }
            }

            /// <summary>
            /// Readonly property BandCode
            /// </summary>
            public Byte BandCode
            {
                get
                {
                    // BandCode comes from the wrapped TargetBand and is the key the step matches
                    // rows by.
                    return this.TargetBand.BandCode;
                }
            }

            /// <summary>
            /// Public property TargetBand
            /// </summary>
            public TargetBand TargetBand { get; }
        }
        #endregion
    }
}
