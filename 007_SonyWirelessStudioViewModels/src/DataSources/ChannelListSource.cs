/*
 * Holds the text for one row of a channel list tied to a receiver channel: list number, receiver
 * name, receiver channel and transmitter name, plus two label sources set from outside. Each text
 * property is read and written under a lock on the instance. It raises PropertyChanged only when
 * the stored text changes. The receiver channel is required and fixed at construction.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// List controls for drawing the data contained: ViewModel class.
    /// </summary>
    public class ChannelListSource : ViewModelBase
    {
        private IReceiverChannel _receiverChannel;   // Receiver channel instance
        /// <summary>
        /// Starts as null, unlike the other row texts, which start empty; the setter's null branch
        /// handles that first assignment.
        /// </summary>
        string listNumber;  // Channel number
        public ChannelListSource(IReceiverChannel receiverChannel) 
        {
            // A null channel throws at once, so ReceiverChannel is never null.
            _receiverChannel = receiverChannel ?? throw new ArgumentNullException("receiverChannel");
        }

        /// <summary>
        /// ReceiverChannel-getter
        /// </summary>
        public IReceiverChannel ReceiverChannel
        {
            get { return this._receiverChannel; }
        }

        /// <summary>
        /// channel number getter
        /// </summary>
        public string ListNumber 
        {
            get
            {
                // Getter and setter lock on the instance itself, so they contend with any other
                // code that locks this object.
                lock (this)
                {
                    return this.listNumber;
                }
            }

            set
            {
                lock (this)
                {
                    // CompareTo cannot be called on a null field, so while the field is null any
                    // assignment, even of null, stores the value and raises a change.
                    if (this.listNumber == null)
                    {
                        this.listNumber = value;
                        // PropertyChanged is raised while the lock is still held.
                        this.RaisePropertyChanged(nameof(ListNumber));
                    }
                    else
                    {
                        // A result of 0 means equal text, so nothing is raised; a null new value
                        // compares as unequal and replaces the text.
                        if (this.listNumber.CompareTo(value) != 0)
                        {
                            this.listNumber = value;
                            this.RaisePropertyChanged(nameof(ListNumber));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts empty, so even the first assignment goes through the CompareTo check; the setter
        /// below follows the same change-only rule as ListNumber.
        /// </summary>
        string listReceiverName = "";  // Receiver names
        /// <summary>
        /// Receiver name getter.
        /// </summary>
        public string ListReceiverName
        {
            get
            {
                lock (this)
                {
                    return this.listReceiverName;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.listReceiverName == null)
                    {
                        this.listReceiverName = value;
                        this.RaisePropertyChanged(nameof(ListReceiverName));
                    }
                    else
                    {
                        if(this.listReceiverName.CompareTo(value) != 0)
                        {
                            this.listReceiverName = value;
                            this.RaisePropertyChanged(nameof(ListReceiverName));
                        }
                    }
                }
            }
        }

        string listReceiverCH = "";    // Receiver channels
        /// <summary>
        /// Receiver channel getter.
        /// </summary>
        public string ListReceiverCH
        {
            get
            {
                lock (this)
                {
                    return this.listReceiverCH;
                }
            }
            
            set
            {
                lock (this)
                {
                    if (this.listReceiverCH == null)
                    {
                        this.listReceiverCH = value;
                        this.RaisePropertyChanged(nameof(ListReceiverCH));
                    }
                    else
                    {
                        if(this.listReceiverCH.CompareTo(value) != 0)
                        {
                            this.listReceiverCH = value;
                            this.RaisePropertyChanged(nameof(ListReceiverCH));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A plain auto-property: assigning it raises no PropertyChanged.
        /// </summary>
        public RXCHLabelSettingRXChannelLabelSource RXChannelLabel { get; set; }

        string listTransmitterName = "";   // Transmitter name
        /// <summary>
        /// transmitter name getter.
        /// </summary>
        public string ListTransmitterName
        {
            get
            {
                lock (this)
                {
                    return this.listTransmitterName;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.listTransmitterName == null)
                    {
                        this.listTransmitterName = value;
                        this.RaisePropertyChanged(nameof(ListTransmitterName));
                    }
                    else
                    {
                        if(this.listTransmitterName.CompareTo(value) != 0)
                        {
                            this.listTransmitterName = value;
                            this.RaisePropertyChanged(nameof(ListTransmitterName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Local label getter / setter
        /// </summary>
        public AppChannelLabelSource LocalLabel { get; set; }

    }
}
