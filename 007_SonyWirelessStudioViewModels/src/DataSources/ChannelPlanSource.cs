/*
 * Turns one receiver channel's group and channel setting into display strings for binding: the
 * group name, the channel name, a combined "group/channel" label, and the frequency. The
 * constructor gets the channel's group-and-channel property, then takes the display setting and
 * the recommended list from the global model locator. It subscribes to change events on all of
 * these, then sets up the initial values. Each event handler moves its work to the UI thread and
 * rebuilds the labels. When the display type is OnlyRecommendedGpCh and the current channel is not
 * recommended, the label and the frequency are wrapped in parentheses. An optional error bag
 * drives ExistsError, and Cleanup removes every subscription the constructor made.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// The owner must call Cleanup when done, because the constructor attaches handlers to model
    /// objects that outlive this instance.
    /// </summary>
    public class ChannelPlanSource : ObservableObject, GalaSoft.MvvmLight.ICleanup
    {
        #region private
        private IErrorBag errorBag;

        private bool isEnabled;
        private bool existsError;

        private string groupName = string.Empty;
        private string channelName = string.Empty;
        private string frequency = string.Empty;
        private string groupAndChannel = string.Empty;
        #endregion

        private IReceiverChannel ReceiverChannel { get; }
        public ChannelPlanSource(IReceiverChannel receiverChannel)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException(nameof(receiverChannel));
            }

            // The property is fetched with an as-cast, so a property of the wrong type becomes
            // null and is rejected the same way as a missing one.
            var gap = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (gap == null)
            {
                throw new ArgumentException("Failed to get GP/CH Property from the receiver channel", nameof(receiverChannel));
            }

            this.ReceiverChannel = receiverChannel;
            this.GroupAndChannelProperty = gap;
            // Both come from Context.Instance.ModelLocator, so the locator must be set up before
            // any instance is built.
            this.GpChDisplaySetting = Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>();
            this.RecommendedGpCh = Context.Instance.ModelLocator.GetInstance<IRecommendedGpCh>();

            // This only seeds the initial value; later changes arrive through
            // GroupAndChannelProperty_PropertyChanged.
            this.IsEnabled = this.GroupAndChannelProperty.IsEnabled;

            PropertyChangedEventHelper.ObserveWeakly(this.GroupAndChannelProperty, this.GroupAndChannelProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.GroupAndChannelProperty.Group, this.GroupProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.GroupAndChannelProperty.Channel, this.ChannelProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.GpChDisplaySetting, this.GpChDisplaySetting_PropertyChanged);
            // WeakEventManager holds the handler weakly, so RecommendedGpCh does not keep this
            // instance alive just because of this subscription.
            WeakEventManager<IRecommendedGpCh, EventArgs>.AddHandler(this.RecommendedGpCh, "Updated", this.RecommendedGpCh_Updated);

            // The error bag is optional: without it ExistsError stays false and ClearErrors does
            // nothing.
            if (gap is IGetErrorBag)
            {
                this.ErrorBag = (gap as IGetErrorBag).GetErrorBag();
            }

            // InitializeValues writes the name fields directly, so no GroupName or ChannelName
            // notifications fire during construction. Frequency and GroupAndChannel still go
            // through their setters.
            this.InitializeValues();
            this.UpdateExistsError();
        }

        private IGroupAndChannelProperty GroupAndChannelProperty { get; }
        private IGpChDisplaySetting GpChDisplaySetting { get; }

        private IRecommendedGpCh RecommendedGpCh { get; }

        /// <summary>
        /// The setter moves the ErrorsChanged handler from the old bag to the new one, so at most
        /// one bag is observed at a time. Assigning null, as Cleanup does, only detaches.
        /// </summary>
        private IErrorBag ErrorBag
        {
            get => this.errorBag;
            set
            {
                if (this.errorBag != value)
                {
                    if (this.errorBag != null)
                    {
                        this.errorBag.ErrorsChanged -= this.ErrorBag_ErrorsChanged;
                    }

                    this.errorBag = value;

                    if (this.errorBag != null)
                    {
                        this.errorBag.ErrorsChanged += this.ErrorBag_ErrorsChanged;
                    }
                }
            }
        }

        /// <summary>
        /// This is null when the bag does not support editing, which makes ClearErrors do nothing.
        /// </summary>
        private IErrorBagEditor ErrorBagEditor => this.ErrorBag as IErrorBagEditor;

        public string GroupName
        {
            get { return this.groupName; }
            set
            {
                // After a real change the setter rebuilds the combined label, so GroupAndChannel
                // always follows the current names.
                if (this.groupName != value)
                {
                    this.groupName = value;
                    this.RaisePropertyChanged("GroupName");
                    this.UpdateGroupAndChannel();
                }
            }
        }

        public string ChannelName
        {
            get { return this.channelName; }
            set
            {
                if (this.channelName != value)
                {
                    this.channelName = value;
                    this.RaisePropertyChanged("ChannelName");
                    this.UpdateGroupAndChannel();
                }
            }
        }

        public string Frequency
        {
            get { return this.frequency; }
            set
            {
                if (this.frequency != value)
                {
                    this.frequency = value;
                    this.RaisePropertyChanged("Frequency");
                }
            }
        }

        public string GroupAndChannel
        {
            get { return this.groupAndChannel; }
            set
            {
                if (this.groupAndChannel != value)
                {
                    this.groupAndChannel = value;
                    this.RaisePropertyChanged("GroupAndChannel");
                }
            }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        public bool ExistsError
        {
            get { return this.existsError; }
            set
            {
                if (this.existsError != value)
                {
                    this.existsError = value;
                    this.RaisePropertyChanged("ExistsError");
                }
            }
        }

        public void Cleanup()
        {
            this.ErrorBag = null;

            PropertyChangedEventHelper.UnobserveWeakly(this.GroupAndChannelProperty, this.GroupAndChannelProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.GroupAndChannelProperty.Group, this.GroupProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.GroupAndChannelProperty.Channel, this.ChannelProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.GpChDisplaySetting, this.GpChDisplaySetting_PropertyChanged);
            WeakEventManager<IRecommendedGpCh, EventArgs>.RemoveHandler(this.RecommendedGpCh, "Updated", this.RecommendedGpCh_Updated);
        }

        private void InitializeValues()
        {
            // These read Value.Name directly, so both Group.Value and Channel.Value must be
            // non-null when an instance is built.
            this.groupName = this.GroupAndChannelProperty.Group.Value.Name;
            this.channelName = this.GroupAndChannelProperty.Channel.Value.Name;

            this.UpdateFrequency();
            this.UpdateGroupAndChannel();
        }

        private void UpdateGroupAndChannel()
        {
            // The recommended flag comes from the live Channel.Value, not from the cached name.
            // For example, group "A" and channel "3" give "(A/3)" when the display type is
            // OnlyRecommendedGpCh and the channel is not recommended, and "A/3" in every other
            // case.
            var basicLabel = this.GroupName + "/" + this.ChannelName;
            var currentChannel = this.GroupAndChannelProperty.Channel.Value;
            if ((this.GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh) && !currentChannel.IsRecommended)
            {
                this.GroupAndChannel = "(" + basicLabel + ")";
                return;
            }
            this.GroupAndChannel = basicLabel;
        }

        private void UpdateFrequency()
        {
            this.Frequency = GetFrequencyString(this.GroupAndChannelProperty.Channel.Value);
        }

        /// <summary>
        /// Uses the same rule as the label: with OnlyRecommendedGpCh and a channel that is not
        /// recommended, the formatted frequency is wrapped in parentheses.
        /// </summary>
        private string GetFrequencyString(IChannelPlanChannel channel)
        {
            var basicFrequency = FrequencyUtility.ToDisplayString(channel.Frequency);
            if ((this.GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh) && !channel.IsRecommended)
            {
                return "(" + basicFrequency + ")";
            }
            return basicFrequency;
        }

        protected void UpdateExistsError()
        {
            // Count() walks the whole error sequence. A missing bag or an empty sequence gives
            // false.
            this.ExistsError = ((this.ErrorBag != null) && (this.ErrorBag.Errors.Count() > 0));
        }

        public void ClearErrors()
        {
            this.ErrorBagEditor?.Clear();
        }

        /// <summary>
        /// The handler only reacts to IsEnabled. The value is read again from the property inside
        /// the dispatched action, so the newest state is used even if several events queue up.
        /// </summary>
        private void GroupAndChannelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                // avoid threading error

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.IsEnabled = this.GroupAndChannelProperty.IsEnabled;
                });
            }
        }

        private void GroupProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // avoid threading error
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The GroupName setter already rebuilds the label when the name changes. This
                    // explicit call also covers the case where the name is unchanged.
                    this.GroupName = this.GroupAndChannelProperty.Group.Value.Name;
                    this.UpdateGroupAndChannel();
                });
            }
        }

        private void ChannelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // avoid threading error
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Channel changes affect the name, the frequency and the label. ChannelName is
                    // set first, so the label rebuild uses the new name.
                    var channel = this.GroupAndChannelProperty.Channel.Value;
                    this.ChannelName = channel.Name;
                    this.UpdateFrequency();
                    this.UpdateGroupAndChannel();
                });
            }
        }

        private void GpChDisplaySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DisplayType")
            {
                // avoid threading error
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.GpChDisplaySetting_DisplayTypeChanged();
                });
            }
        }

        /// <summary>
        /// This is called from an action that already runs on the UI thread, so
        /// CheckBeginInvokeOnUI runs the nested work immediately rather than queueing it again.
        /// </summary>
        private void GpChDisplaySetting_DisplayTypeChanged()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateGroupAndChannel();
                this.UpdateFrequency();
            });
        }

        /// <summary>
        /// An update to the recommended list can flip IsRecommended on the current channel, so both
        /// parenthesised strings are recomputed.
        /// </summary>
        private void RecommendedGpCh_Updated(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.UpdateGroupAndChannel();
                this.UpdateFrequency();
            });
        }

        private void ErrorBag_ErrorsChanged(object sender, EventArgs e)
        {
            // Events whose sender is not an IErrorBag are ignored.
            if (sender is IErrorBag)
            {
                // avoid threading error
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.UpdateExistsError();
                });
            }
        }
    }
}
