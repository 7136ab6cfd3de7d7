/*
 * Row model for a message log grid. Its four constructors build a blank row, a main row from
 * explicit values, a sub-message row, or a row that wraps an IMessageLogItem. Rows built from an
 * item keep DeviceString in step with it: they listen for the item's SourceName changes and raise
 * their own notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources {
    public class MessageLogRowDataSource : ViewModelBase {
        public MessageLogRowDataSource() {
            IsBlankItem = true;
        }

        public MessageLogRowDataSource(DateTime occuredDateTime, string deviceName, string eventString) {
            // Formats with a 24-hour clock and seconds, the same pattern the item-based
            // constructor uses, so both kinds of main row show the same layout.
            DateTimeString = occuredDateTime.ToString("yyyy/MM/dd HH:mm:ss");
            DeviceString = deviceName;
            EventString = eventString;
        }

        /// <summary>
        /// Sub-message rows carry only the event text; their date and device strings stay null.
        /// </summary>
        public MessageLogRowDataSource(string eventString) {
            IsSubMessageData = true;
            EventString = eventString;
        }

        public MessageLogRowDataSource(IMessageLogItem messageLogItem) {
            if (messageLogItem == null) {
                throw new ArgumentNullException("messageLogItem");
            }

            MessageLogItem = messageLogItem;
            DateTimeString = messageLogItem.DateTime.ToString("yyyy/MM/dd HH:mm:ss");
            DeviceString = messageLogItem.SourceName;
            EventString = messageLogItem.Message;

            PropertyChangedEventHelper.Observe(MessageLogItem, MessageLogItem_PropertyChanged);
        }

        private IMessageLogItem MessageLogItem { get; }

        public string DateTimeString { get; set; }

        public string DeviceString { get; set; }

        public string EventString { get; set; }

        public bool IsSubMessageData { get; }

        public bool IsBlankItem { get; }

        /// <summary>
        /// Reads the wrapped item, so it needs a row built from an IMessageLogItem.
        /// </summary>
        public DateTime DateTime { get { return MessageLogItem.DateTime; } }

        /// <summary>
        /// Returns false for rows with no wrapped item or no sub-message sequence; otherwise
        /// returns true when the sequence has any element.
        /// </summary>
        public bool HasSubMessages() {
            if (MessageLogItem == null || MessageLogItem.SubMessages == null) {
                return false;
            }
            return MessageLogItem.SubMessages.Count() > 0;
        }

        public IEnumerable<string> GetSubMessages() {
            return MessageLogItem.SubMessages;
        }

        /// <summary>
        /// Only SourceName is mirrored; the time and message were copied once in the constructor
        /// and are not refreshed.
        /// </summary>
        private void MessageLogItem_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "SourceName") {
                this.DeviceString = MessageLogItem.SourceName;
                this.RaisePropertyChanged("DeviceString");
            }
        }
    }
}
