namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonCPAOtherWirelessDevice class.
    /// </summary>
    public class DWL2CommonCPAOtherWirelessDevice
    {
        /// <summary>
        /// The _Frequency
        /// </summary>
        uint _Frequency;    // CPA  0-899999  kHz

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPAOtherWirelessDevice"/> class.
        /// </summary>
        /// <param name="unFrequency">The un frequency.</param>
        public DWL2CommonCPAOtherWirelessDevice(uint unFrequency)
        {
            _Frequency = unFrequency;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPAOtherWirelessDevice"/> class.
        /// </summary>
        public DWL2CommonCPAOtherWirelessDevice()
        {
            // 0 lies inside the documented 0 to 899999 kHz range, so it does not mark an unset
            // frequency.
            _Frequency = 0;
        }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        public uint Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                // A uint allows values above 899999 kHz, and no check limits them.
                _Frequency = value;
            }
        }
    }
}
