/*
 * Drives a blinking word sync indicator for one receiver, which blinks while the receiver uses
 * external word sync and reports it as unlocked. Changes to the receiver's common status call
 * UpdateBlinking, which adds this object to or removes it from a shared blinking trigger on the UI
 * thread. The trigger then calls back through IBlinkingTriggerClient to toggle IsWordSyncVisible.
 * Cleanup must be called to leave the trigger and stop observing the status.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources {
    public class WordSyncSource : ViewModelBase, ICleanup, IBlinkingTriggerClient {
        internal WordSyncSource(IReceiver receiver, int channelIndex, IBlinkingTrigger blinkingTrigger) {
            if (receiver == null) {
                throw new ArgumentNullException("receiver");
            }

            // Valid indexes run from zero to NumberOfChannels minus one; with four channels, index
            // 4 is rejected.
            if (channelIndex < 0 || channelIndex >= receiver.NumberOfChannels) {
                throw new ArgumentException("Invalid channel index.", "channelIndex");
            }

            if (blinkingTrigger == null) {
                throw new ArgumentNullException("blinkingTrigger");
            }

            Receiver = receiver;
            ChannelIndex = channelIndex;
            BlinkingTrigger = blinkingTrigger;

            // Observed weakly, so the status object does not keep this object alive.
            PropertyChangedEventHelper.ObserveWeakly(CommonStatus, CommonStatus_PropertyChanged);

            // Sets the starting blink state, since no change event has arrived yet.
            UpdateBlinking();
        }

        #region Property.

        IReceiver Receiver { get; set; }

        int ChannelIndex { get; }

        IBlinkingTrigger BlinkingTrigger { get; }

        /// <summary>
        /// Becomes null once Cleanup clears Receiver, which makes WordSync and WordSyncStatus read
        /// Unknown and ShouldBlink false.
        /// </summary>
        IReceiverCommonStatus CommonStatus { get { return Receiver?.Status?.CommonStatus; } }

        private bool ShouldBlink {
            get {
                return (WordSync == WordSync.External && WordSyncStatus == WordSyncStatus.Unlock);
            }
            }

        /// <summary>
        /// A missing status reads as Unknown, so the indicator does not blink.
        /// </summary>
        public WordSync WordSync { get { return CommonStatus?.WordSync ?? WordSync.Unknown; } }

        public WordSyncStatus WordSyncStatus { get { return CommonStatus?.WordSyncStatus ?? WordSyncStatus.Unknown; } }

        public bool IsWordSyncVisible {
            get {
                return isWordSyncVisible;
            }
            set {
                if (isWordSyncVisible != value) {
                    isWordSyncVisible = value;

                    RaisePropertyChanged("IsWordSyncVisible");
                }
            }
        }
        bool isWordSyncVisible = true;
        #endregion

        void UpdateBlinking() {
            // The trigger is only touched on the UI thread. The ContainsClient checks keep this
            // client registered at most once, however many status events arrive.
            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                if (ShouldBlink) {
                    if (!BlinkingTrigger.ContainsClient(this)) {
                        BlinkingTrigger.AddClient(this);
                    }
                } else {
                    if (BlinkingTrigger.ContainsClient(this)) {
                        BlinkingTrigger.RemoveClient(this);
                    }
                }
            });
        }

        void CommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            var propertyName = e.PropertyName;
            if (propertyName == "WordSync") {
                UpdateBlinking();

                RaisePropertyChanged("WordSync");
            } else if (propertyName == "WordSyncStatus") {
                UpdateBlinking();

                RaisePropertyChanged("WordSyncStatus");
            }
        }

        #region Cleanup.

        public override void Cleanup() {
            base.Cleanup();

            if (BlinkingTrigger.ContainsClient(this)) {
                BlinkingTrigger.RemoveClient(this);
            }
            // Must run before Receiver is cleared, because CommonStatus is derived from Receiver
            // and would be null afterwards.
            PropertyChangedEventHelper.UnobserveWeakly(CommonStatus, CommonStatus_PropertyChanged);
            Receiver = null;
        }
        #endregion

        #region Implements of IBlinkingTriggerClient.

        void IBlinkingTriggerClient.StateChanged(bool visible) {
            IsWordSyncVisible = visible;
        }

        /// <summary>
        /// Restores the indicator to visible, so it is not left hidden when blinking stops during
        /// its off phase.
        /// </summary>
        void IBlinkingTriggerClient.Finished() {
            IsWordSyncVisible = true;
        }

        void ICleanup.Cleanup() {
            Cleanup();
        }
        #endregion
    }
}
