/*
 * Keeps the link-quality value of one receiver channel in step with the receiver's state. It
 * recomputes the value and writes it to ReceiverChannelStatus.RmStatus.LinkQuality. Initialize
 * sets a first value and then subscribes through ObserveWeakly to three sources: the receiver
 * status, its common status and the channel's RM status. Cleanup removes those same three
 * subscriptions. Each relevant change runs Update, which picks the online or offline rule from the
 * running mode. When online with RM on, it maps the LQI byte to a level.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class LinkQualityUpdater : IInitialize, ICleanup
    {
        #region Constructors

        /// <summary>
        /// Both arguments are required. Nothing is subscribed here, so the value stays unset and
        /// unwatched until Initialize is called.
        /// </summary>
        internal LinkQualityUpdater(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
        {
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            ReceiverStatus = receiverStatus;
            ReceiverChannelStatus = receiverChannelStatus;
        }

        #endregion

        #region Private Properties

        private IReceiverStatus ReceiverStatus
        {
            get;
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get;
        }

        #endregion
        #region IInitialize/ICleanup Implement

        /// <summary>
        /// Update runs before the subscriptions so the channel holds a correct value even if no
        /// change event ever arrives.
        /// </summary>
        public void Initialize()
        {
            Update();
            ReceiverStatus.ObserveWeakly(ReceiverStatus_PropertyChanged);
            ReceiverStatus.CommonStatus.ObserveWeakly(ReceiverCommonStatus_PropertyChanged);
            ReceiverChannelStatus.RmStatus.ObserveWeakly(ReceiverChannelRmStatus_PropertyChanged);
        }

        /// <summary>
        /// Must mirror Initialize handler for handler, or a source keeps calling back into this
        /// updater.
        /// </summary>
        public void Cleanup()
        {
            ReceiverStatus.UnobserveWeakly(ReceiverStatus_PropertyChanged);
            ReceiverStatus.CommonStatus.UnobserveWeakly(ReceiverCommonStatus_PropertyChanged);
            ReceiverChannelStatus.RmStatus.UnobserveWeakly(ReceiverChannelRmStatus_PropertyChanged);
        }

        #endregion

        #region Event Handling

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RunningMode")
            {
                Update();
            }
        }

        /// <summary>
        /// Each power switch belongs to one channel, so CH1 only matters for channel index 0 and
        /// CH2 only for index 1. A switch change on the other channel leaves this value alone.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsPowerSwCH1":
                    if (ReceiverChannelStatus.ChannelIndex == 0)
                    {
                        Update();
                    }
                    break;
                case "IsPowerSwCH2":
                    if (ReceiverChannelStatus.ChannelIndex == 1)
                    {
                        Update();
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the RmStatus properties that the online and offline rules read cause a recompute.
        /// LinkQuality is not among them, so the write in Update does not call Update again through
        /// this handler.
        /// </summary>
        private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Setting":
                case "IsLink":
                case "LQI":
                    Update();
                    break;
            }
        }

        #endregion

        #region Private Methods

        private void Update()
        {
            ReceiverChannelStatus.RmStatus.LinkQuality = GetValue();
        }

        private LinkQuality GetValue()
        {
            if (ReceiverStatus.RunningMode == RunningMode.Online)
            {
                return GetValueForOnline();
            }
            else
            {
                return GetValueForOffline();
            }
        }

        /// <summary>
        /// Off and any setting not listed give None, and Pairing gives Lost. On gives Lost while
        /// the channel's power switch is off, and otherwise the LQI mapping.
        /// </summary>
        private LinkQuality GetValueForOnline()
        {
            var rmSettings = ReceiverChannelStatus.RmStatus;
            switch (rmSettings.Setting)
            {
                case RMSetting.On:
                    if (!IsPowerSwOn())
                    {
                        return LinkQuality.Lost;
                    }
                    return GetLinkQuality(rmSettings.LQI, rmSettings.IsLink);
                case RMSetting.Pairing:
                    return LinkQuality.Lost;
                case RMSetting.Off:
                default:
                    return LinkQuality.None;
            }
        }

        /// <summary>
        /// Offline there is no live LQI to read, so On can only report Lost and every other setting
        /// reports None.
        /// </summary>
        private LinkQuality GetValueForOffline()
        {
            if (ReceiverChannelStatus.RmStatus.Setting == RMSetting.On)
            {
                return LinkQuality.Lost;
            }
            else
            {
                return LinkQuality.None;
            }
        }

        /// <summary>
        /// Only the DWR_P01DN model has its per-channel power switch checked. Every other model
        /// counts as powered on.
        /// </summary>
        private bool IsPowerSwOn()
        {
            return (ReceiverStatus.DeviceModel != DeviceModel.DWR_P01DN) ||
                    (ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex));
        }

        /// <summary>
        /// The bands are 90 and up for Level3, 51 to 89 for Level2, 25 to 50 for Level1, and below
        /// 25 for Level0. For example, LQI 60 with a link gives Level2, while LQI 95 without a link
        /// gives Lost.
        /// </summary>
        private static LinkQuality GetLinkQuality(byte lqi, bool isLink)
        {
            var linkQuality = LinkQuality.None;
            if (lqi >= 90)
            {
                linkQuality = LinkQuality.Level3;
            }
            else if (lqi >= 51)
            {
                linkQuality = LinkQuality.Level2;
            }
            else if (lqi >= 25)
            {
                linkQuality = LinkQuality.Level1;
            }
            else
            {
                linkQuality = LinkQuality.Level0;
            }
            // With no link the result is Lost whatever the LQI says.
            if (!(isLink))
            {
                linkQuality = LinkQuality.Lost;
            }
            return linkQuality;
        }

        #endregion
    }
}
