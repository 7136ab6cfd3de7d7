/*
 * Builds the tree of load targets shown before settings are loaded. The constructor mirrors the
 * scheme's items and their child items, recursively, into LoadSettingsSelectTargetItem nodes, and
 * picks the prompt text from the configured location. The OK command is enabled only while at
 * least one node at any depth is checked. When run, both commands only log the operation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Reflection;
using log4net;

namespace Sony.WirelessStudio.ViewModels
{
    public class LoadSettingsSelectTargetViewModel
    {
        /// <summary>
        /// Takes the location from the configuration model resolved through the model locator.
        /// </summary>
        public LoadSettingsSelectTargetViewModel(ILoadSettingsScheme scheme)
            : this(scheme, Context.Instance.ModelLocator.GetInstance<IConfiguration>().Location)
        {
        }

        public LoadSettingsSelectTargetViewModel(ILoadSettingsScheme scheme, Location location)
        {
            if (scheme == null)
            {
                throw new ArgumentNullException(nameof(scheme));
            }

            // Japan gets a prompt that also lists base units; every other location gets the
            // shorter prompt.
            if (location == Location.Japan)
            {
                MessageText = @"Please check Base units, Receivers and Transmitters you want to load settings.";
            }
            else
            {
                MessageText = @"Please check Receivers and Transmitters you want to load settings.";
            }

            RootItems = new ObservableCollection<LoadSettingsSelectTargetItem>();
            foreach (var childSchemeItem in this.MakeUIItems(scheme.Items))
            {
                RootItems.Add(childSchemeItem);
            }
        }

        public string MessageText { get; }
        public ObservableCollection<LoadSettingsSelectTargetItem> RootItems { get; }

        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                // Each read of the property builds a new command, and its can-execute check walks
                // the whole tree with CheckedItemExists.
                return new RelayCommand(
                () =>
                {
                    LogOP.Info("@OPERATION Load settings/OK");
                },
                () => { return CheckedItemExists(RootItems); },
                false);
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    LogOP.Info("@OPERATION Load settings/Cancel");
                },
                false);
            }
        }

        /// <summary>
        /// Recurses depth-first: each node has its children built before it is added, so the
        /// returned list keeps the scheme's order at every level. Empty input gives an empty list.
        /// </summary>
        private IEnumerable<LoadSettingsSelectTargetItem> MakeUIItems(IEnumerable<ILoadSettingsSchemeItem> schemeItems)
        {
            List<LoadSettingsSelectTargetItem> childItems = new List<LoadSettingsSelectTargetItem>();

            foreach (var schemeItem in schemeItems)
            {
                var uiItem = new LoadSettingsSelectTargetItem(schemeItem);

                foreach (var childSchemeItem in MakeUIItems(schemeItem.ChildItems))
                {
                    uiItem.Children.Add(childSchemeItem);
                }

                childItems.Add(uiItem);
            }

            return childItems;
        }

        /// <summary>
        /// Returns true at the first checked node, looking at a node before its children; an empty
        /// tree gives false. Example: an unchecked receiver whose one transmitter child is checked
        /// gives true.
        /// </summary>
        private bool CheckedItemExists(IEnumerable<LoadSettingsSelectTargetItem> items)
        {
            foreach (var item in items)
            {
                if (item.IsChecked)
                {
                    return true;
                }
                if (CheckedItemExists(item.Children))
                {
                    return true;
                }
            }

            return false;
        }

        #region Log

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
