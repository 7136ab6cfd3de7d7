/*
 * Stores per-receiver enabled flags for load settings, identified by an IP address, with one flag
 * for the receiver plus one per channel, all starting true. Indexes are shifted by one: with two
 * channels there are three flags, GetEnabled(-1) reads the first flag and GetEnabled(1) reads the
 * third.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingRXSchemeItemState
    {
        #region Fields

        private List<bool> _flags;

        #endregion

        #region Constructors

        public LoadSettingRXSchemeItemState(IPAddress addr)
        {
            if (addr == null)
            {
                throw new ArgumentNullException("addr");
            }

            IPAddress = addr;
            _flags = new List<bool>();

            // The count comes from the Receiver type rather than a particular device, so every
            // entry has the same size. An index outside that range throws from the List indexer.
            int size = Receiver.NumberOfChannels + 1;
            for(int i = 0; i < size; ++i)
            {
                _flags.Add(true);
            }
        }

        #endregion

        #region Public Properties

        public IPAddress IPAddress
        {
            get;
        }

        #endregion

        #region Methods

        public bool GetEnabled(int channelIndex)
        {
            // マスターチャンネルは-1
            return _flags[(int)channelIndex + 1];
        }

        public void SetEnabled(int channelIndex, bool enabled)
        {
            // マスターチャンネルは-1
            _flags[(int)channelIndex + 1] = enabled;
        }

        #endregion
    }
}
