using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a message log which is supposed to be displayed on UI.
    /// </summary>
    public class MessageLogRowData : ObservableObject, Sony.WirelessStudio.ModelInterfaces.IMessageLogRowData
    {
        /// <summary>
        /// Initializes a new instance of the MessageLogRowData class.
        /// </summary>
        /// <param name="eventString">The event string.</param>
        public MessageLogRowData(string eventString)
        {
            // A row made only from an event string has no device and no date text, and DateTime
            // keeps its default value.
            this.DateTimeString = null;
            this.DeviceString = null;
            this.EventString = eventString;
        }

        /// <summary>
        /// Initializes a new instance of the MessageLogRowData class.
        /// </summary>
        /// <param name="dateTime">The date and time.</param>
        /// <param name="deviceString">The device string.</param>
        /// <param name="eventString">The event string.</param>
        public MessageLogRowData(DateTime dateTime, string deviceString, string eventString)
        {
            this.DateTime = dateTime;
            // The text is fixed at construction; changing DateTime later does not update it.
            // Example: 5 March 2024 14:07:09 becomes "2024/03/05 14:07:09", with the date
            // separator taken from the current culture.
            this.DateTimeString = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
            this.DeviceString = deviceString;
            this.EventString = eventString;
        }

        /// <summary>
        /// Gets the <see cref="System.DateTime"/> of the log.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Gets the <see cref="string"/> that represents the <see cref="System.DateTime"/> of 
        /// the log.
        /// </summary>
        public string DateTimeString { get; set; }

        /// <summary>
        /// Gets the <see cref="string"/> that represents the device of the log.
        /// </summary>
        public string DeviceString { get; set; }

        /// <summary>
        /// Gets the <see cref="string"/> that represents the event of the log.
        /// </summary>
        public string EventString { get; set; }
    }
}
