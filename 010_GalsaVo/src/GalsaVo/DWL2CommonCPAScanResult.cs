namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonCPAScanResult class.
    /// </summary>
    public class DWL2CommonCPAScanResult
    {
        /// <summary>
        /// The _Frequency
        /// </summary>
        uint _Frequency;            // CPA  0-899999  kHz
        /// <summary>
        /// The _Level
        /// </summary>
        byte _Level;                // CPA  0-30
        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPAScanResult"/> class.
        /// </summary>
        /// <param name="unFrequency">The un frequency.</param>
        /// <param name="btLevel">The bt level.</param>
        public DWL2CommonCPAScanResult(uint unFrequency, byte btLevel)
        {
            _Frequency = unFrequency;
            _Level = btLevel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPAScanResult"/> class.
        /// </summary>
        public DWL2CommonCPAScanResult()
        {
            _Frequency = 0;
            // Both zeros lie inside their documented ranges, so a default result reads as a real
            // point at 0 kHz with level 0.
            _Level = 0;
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
                _Frequency = value;
            }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public byte Level
        {
            get
            {
                return _Level;
            }

            set
            {
                // A byte allows up to 255. Nothing enforces the documented 0 to 30.
                _Level = value;
            }
        }
    }
}
