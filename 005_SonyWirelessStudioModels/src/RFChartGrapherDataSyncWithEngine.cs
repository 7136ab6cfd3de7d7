/*
 * Keeps the engine's alert and mark lists for one receiver channel in step with an RF chart
 * content. The constructor subscribes to the content's AlertsChanged, MarksChanged and MarkEdited
 * events. Each handler turns the change into an Engine gr_ call addressed by the receiver's
 * CoreDeviceHandle and the channel index. While ReceiverChannel or its Receiver is null, every
 * engine call is skipped and reports false. Cleanup is the only place that unsubscribes from the
 * three events, and it also clears ReceiverChannel.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Synchronizes the alerts and marks of an RF chart content with the engine.
    /// </summary>
    internal class RFChartGrapherDataSyncWithEngine :  GalaSoft.MvvmLight.ICleanup
    {
        #region Internal Methods

        public RFChartGrapherDataSyncWithEngine(Internal.IRFChartContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            this.Content = content;
            // The engine is looked up once; Content was checked for null above, so the later
            // handlers can use it directly.
            this.Engine = ServiceLocator.GetInstance<IEngine>();

            this.ObserveEventsForAlert();
            this.ObserveEventsForMark();
        }

        #endregion

        #region Private Properties
        private Internal.IRFChartContent Content { get; }
        private IEngine Engine { get; }

        #endregion

        #region ICleanup Members
        public void Cleanup()
        {
            this.UnobserveEventsForAlert();
            this.UnobserveEventsForMark();

            // With the channel cleared after unsubscribing, any engine helper called later returns
            // false without reaching the engine.
            this.ReceiverChannel = null;
        }

        #endregion

        #region Private Fields
        private ModelInterfaces.IReceiverChannel receiverChannel;
        #endregion

        #region Internal Properties

        /// <summary />
        internal ModelInterfaces.IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return this.receiverChannel;
                }
            }

            set
            {
                // The lock guards the field, and OnReceiverChannelChanged runs only when a
                // different channel is set, still inside the lock.
                lock (this)
                {
                    if (this.receiverChannel != value)
                    {
                        this.receiverChannel = value;
                        this.OnReceiverChannelChanged();
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary />
        private void OnReceiverChannelChanged()
        {
        }

        #endregion

        #region Alert Syng

        /// <summary>
        /// Sends one converted alert to the engine for the current channel; a false result from the
        /// engine is logged as a warning and returned.
        /// </summary>
        private bool AddAlertToEngine(object coreAlert)
        {
            if (this.ReceiverChannel == null)
            {
                return false;
            }
            var receiver = receiverChannel?.Receiver;
            if (receiver == null)
            {
                return false;
            }

            bool result = this.Engine.gr_AddAlert(
                receiver.CoreDeviceHandle,
                receiverChannel.ChannelIndex,
                coreAlert
            );
            if (!result)
            {
                Log.Warn("Engine.gr_AddAlert failed.");
            }
            return result;
        }

        private void AddAlertToEngine(Internal.IRFChartAlert alert)
        {
            if (alert == null)
            {
                return;
            }

            // The alert is converted to the engine's form: its time plus the integer code from
            // RFChartAlertTypeCoder.
            this.AddAlertToEngine( new GalsaVo.SRDAlert(alert.DateTime, RFChartAlertTypeCoder.Encode(alert.AlertType)) );
        }

        /// <summary>
        /// Removes a block of engine alerts by position, so the engine list must keep the same
        /// order as the content list. For example, removing 2 alerts starting at index 3 calls
        /// gr_RemoveAlert with 3 and 2.
        /// </summary>
        private bool RemoveAlertFromEngine( int startIndex, int removeCount )
        {
            if (this.ReceiverChannel == null)
            {
                return false;
            }
            var receiver = receiverChannel?.Receiver;
            if (receiver == null)
            {
                return false;
            }

            bool result = this.Engine.gr_RemoveAlert(
                receiver.CoreDeviceHandle,
                receiverChannel.ChannelIndex,
                startIndex,
                removeCount
            );
            if (!result)
            {
                Log.WarnFormat("Engine.gr_RemoveAlert failed. Index={0} Count={1}", startIndex, removeCount);
            }

            return result;
        }

        private bool ClearAlertsInEngine()
        {
            if (this.ReceiverChannel == null)
            {
                return false;
            }
            var receiver = receiverChannel?.Receiver;
            if (receiver == null)
            {
                return false;
            }

            // Clearing is done by setting an empty alert array rather than by a separate clear
            // call.
            bool result = this.Engine.gr_SetAlert(
                 receiver.CoreDeviceHandle,
                 receiverChannel.ChannelIndex,
                 new GalsaVo.SRDAlert[0]
             );
            if (!result)
            {
                Log.WarnFormat("Engine.gr_SetAlert failed.");
            }
            return result;
        }

        #endregion

        #region Alert Event

        /// <summary />
        private void ObserveEventsForAlert()
        {
            // The subscription is made in the constructor, so alert changes made before this
            // object exists are not sent to the engine.
            this.Content.AlertsChanged += new NotifyCollectionChangedEventHandler(Content_AlertsChanged);
        }

        /// <summary />
        private void UnobserveEventsForAlert()
        {
            // Removing a newly created delegate still detaches the handler, because delegates with
            // the same target and method compare equal.
            this.Content.AlertsChanged -= new NotifyCollectionChangedEventHandler(Content_AlertsChanged);
        }

        /// <summary />
        private void Content_AlertsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add forwards the first item of NewItems, Remove passes the old start index and
            // count, Reset empties the engine list, and Replace and Move send nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    var alert = e.NewItems[0] as Internal.IRFChartAlert;
                    this.AddAlertToEngine(alert);
                }
                break;
                case NotifyCollectionChangedAction.Remove:
                {
                    int oldStartIndex = e.OldStartingIndex;
                    int oldCount = e.OldItems.Count;
                    this.RemoveAlertFromEngine(oldStartIndex, oldCount);
                }
                break;
                case NotifyCollectionChangedAction.Reset:
                    this.ClearAlertsInEngine();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        #endregion

        #region Mark Sync

        /// <summary>
        /// Replaces the engine's marks of one kind with the given array; a false result is logged
        /// and returned.
        /// </summary>
        private bool SetMarksToEngine( RFChartMarkType markType, object[] coreMarks )
        {
            if (this.ReceiverChannel == null)
            {
                return false;
            }
            var receiver = receiverChannel?.Receiver;
            if (receiver == null)
            {
                return false;
            }

            // The first argument is true only for MarkAll; any other type sets a single mark.
            bool result = this.Engine.gr_SetMark(
                ( markType == RFChartMarkType.MarkAll ? true : false ),    // is Mark All
                receiver.CoreDeviceHandle,
                receiverChannel.ChannelIndex,
                coreMarks
            );
            if (!result)
            {
                Log.Warn("Engine.gr_SetMark failed.");
            }
            return result;
        }

        private void SetMarksToEngine(RFChartMarkType markType)
        {
            // Marks of the requested type are converted with their enabled flag, number, time and
            // description, in the order Content.Marks yields them.
            var targetMarks = Content.Marks.Where(m => (m.Type == markType));
            var coreMarks = new GalsaVo.SRDMark[targetMarks.Count()];
            int index = 0;
            foreach (var mark in targetMarks)
            {
                var internalMark = mark as Internal.IRFChartMark;
                if (internalMark != null)
                {
                    coreMarks[index] = new GalsaVo.SRDMark(internalMark.IsEnabled, internalMark.Number, internalMark.DateTime, internalMark.Description);
                    ++index;
                }
            }
            this.SetMarksToEngine( markType, coreMarks );
        }

        /// <summary>
        /// Both mark kinds are always sent in full, Normal first, so any mark change resends every
        /// mark rather than only the difference.
        /// </summary>
        private void SetMarksToEngine()
        {
            this.SetMarksToEngine(RFChartMarkType.Normal);
            this.SetMarksToEngine(RFChartMarkType.MarkAll);
        }

        #endregion

        #region Mark Event

        /// <summary />
        private void ObserveEventsForMark()
        {
            // The collection event and MarkEdited both lead to the same full resend of marks.
            this.Content.MarksChanged += new NotifyCollectionChangedEventHandler(Content_MarksChanged);

            if (Content != null)
            {
                Content.MarkEdited += Content_MarkEdited;
            }
        }

        /// <summary />
        private void UnobserveEventsForMark()
        {
            this.Content.MarksChanged -= new NotifyCollectionChangedEventHandler(Content_MarksChanged);

            if (Content != null)
            {
                Content.MarkEdited -= Content_MarkEdited;
            }
        }


        /// <summary />
        private void Content_MarksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SetMarksToEngine();
        }

        /// <summary>
        /// The edited mark itself is not used; the full lists are rebuilt from Content.Marks.
        /// </summary>
        private void Content_MarkEdited(object sender, GenericEventArgs<Internal.IRFChartMark> e)
        {
            this.SetMarksToEngine();
        }

        #endregion

        #region Static Readonly Fields

        /// <summary />
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
