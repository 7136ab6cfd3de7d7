namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonCPATargetBand class.
    /// </summary>
    public class DWL2CommonCPATargetBand
    {
        /// <summary>
        /// The _LOCATION_CODE
        /// </summary>
        TypeOfLocation _LOCATION_CODE;    //CPA  1-5
        /// <summary>
        /// The _SIMUKE_CODE
        /// </summary>
        TypeOfDestination _SIMUKE_CODE;   //CPA  0-255
        /// <summary>
        /// The _BAND_CODE
        /// </summary>
        TypeOfBandCode _BAND_CODE;        //CPA  0-255

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPATargetBand"/> class.
        /// </summary>
        /// <param name="eLocation">The e location.</param>
        /// <param name="eDestination">The e destination.</param>
        /// <param name="eBandCode">The e band code.</param>
        public DWL2CommonCPATargetBand(TypeOfLocation eLocation, TypeOfDestination eDestination, TypeOfBandCode eBandCode)
        {
            _LOCATION_CODE = eLocation;
            _SIMUKE_CODE = eDestination;
            _BAND_CODE = eBandCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPATargetBand"/> class.
        /// </summary>
        public DWL2CommonCPATargetBand()
        {
            // The Unknown values mark a band that has not been set. The field comments give 1 to 5
            // for location and 0 to 255 for the two codes.
            _LOCATION_CODE = TypeOfLocation.Unknown;
            _SIMUKE_CODE = TypeOfDestination.Unknown;
            _BAND_CODE = TypeOfBandCode.Unknown;
        }

        /// <summary>
        /// Gets or sets the location_ code.
        /// </summary>
        /// <value>The location_ code.</value>
        public TypeOfLocation LOCATION_CODE
        {
            get
            {
                return _LOCATION_CODE;
            }

            set
            {
                // Enum values outside the documented ranges are stored without a check.
                _LOCATION_CODE = value;
            }
        }

        /// <summary>
        /// Gets or sets the simuke_ code.
        /// </summary>
        /// <value>The simuke_ code.</value>
        public TypeOfDestination SIMUKE_CODE
        {
            get
            {
                return _SIMUKE_CODE;
            }

            set
            {
                _SIMUKE_CODE = value;
            }
        }

        /// <summary>
        /// Gets or sets the band_ code.
        /// </summary>
        /// <value>The band_ code.</value>
        public TypeOfBandCode BAND_CODE
        {
            get
            {
                return _BAND_CODE;
            }

            set
            {
                _BAND_CODE = value;
            }
        }
    }
}
