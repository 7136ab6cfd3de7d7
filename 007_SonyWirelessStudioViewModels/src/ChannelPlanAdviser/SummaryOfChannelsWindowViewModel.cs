/*
 * Turns a list of band, group and channel entries into numbered rows for a summary window. One
 * constructor reads CPA format items, the other reads BandGpChInfo records. Each row gets a
 * 1-based number, a band name and a "group/channel [frequency MHz]" string. The title and
 * description default to "Summary of channels" and "Available channels"; the BandGpChInfo
 * constructor replaces both with "Recommended GP/CH".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    public class SummaryOfChannelsWindowViewModel : ViewModelBase
    {
        private static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Setters raise PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public class ChannelRowItem : ObservableObject
        {
            private int number;
            private string band;
            private string gpChFrequency;

            public int Number { get { return number; } set { number = value; RaisePropertyChanged("Number"); } }
            public string Band { get { return band; } set { band = value; RaisePropertyChanged("Band"); } }
            public string GpChFrequency { get { return gpChFrequency; } set { gpChFrequency = value; RaisePropertyChanged("GpChFrequency"); } }
        }


        public SummaryOfChannelsWindowViewModel(List<ICPAFormatItem> cpaFormatItems, bool isUserDefine)
        {
            ChannelRowItems = new ObservableCollection<ChannelRowItem>();

            // Numbers follow list order starting at 1; an empty list gives no rows and leaves the
            // default title and description.
            for (int i = 0; i < cpaFormatItems.Count; i++)
            {
                var cpaFormatItem = cpaFormatItems[i];
                var channelRowItem = new ChannelRowItem
                {
                    Number = i + 1,
                    Band = cpaFormatItem.BandName,
                    GpChFrequency = CreateGpChFrequencyString(cpaFormatItem.GroupName, cpaFormatItem.ChannelName, cpaFormatItem.Frequency)
                };

                ChannelRowItems.Add(channelRowItem);
            }
        }

        public SummaryOfChannelsWindowViewModel(IEnumerable<BandGpChInfo> bandGpChInfos)
        {
            // Unlike the other constructor, a null argument here fails at once with
            // ArgumentNullException.
            if (bandGpChInfos == null) {
                throw new ArgumentNullException(nameof(bandGpChInfos));
            }
            ChannelRowItems = new ObservableCollection<ChannelRowItem>();

            var i = 0;
            foreach (var bandGpChInfo in bandGpChInfos)
            {
                var channelRowItem = new ChannelRowItem
                {
                    Number = i + 1,
                    Band = bandGpChInfo.Band.Name,
                    GpChFrequency = CreateGpChFrequencyString(bandGpChInfo.Group.Name, bandGpChInfo.Channel.Name, bandGpChInfo.Channel.Frequency)
                };

                ChannelRowItems.Add(channelRowItem);
                // The counter is needed because foreach gives no index; rows are numbered 1 to n
                // in enumeration order.
                ++i;
            }

            WindowTitle = "Recommended GP/CH";
            WindowDesctiption = "Recommended GP/CH";
        }

        public ObservableCollection<ChannelRowItem> ChannelRowItems { get; private set; }

        private string windowDesctiption = "Available channels";
        public string WindowDesctiption
        {
            get { return windowDesctiption; }
            set { windowDesctiption = value; RaisePropertyChanged("WindowDesctiption"); }
        }
        private string  windowTitle = "Summary of channels";
        public string WindowTitle
        {
            get { return windowTitle; }
            set { windowTitle = value; RaisePropertyChanged("WindowTitle"); }
        }

        private static string CreateGpChFrequencyString(string groupName, string channelName, double frequency)
        {
            // F3 always shows three decimals, with the current culture's separator: group "A",
            // channel "01", frequency 470.1 gives "A/01 [470.100MHz]".
            return string.Format("{0}/{1} [{2:F3}MHz]", groupName, channelName, frequency);
        }

    }
}
