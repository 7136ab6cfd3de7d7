using System;

namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonCPATVChannel class.
    /// </summary>
    public class DWL2CommonCPATVChannel
    {
        /// <summary>
        /// The _LOCATION_CODE
        /// </summary>
        TypeOfLocation _LOCATION_CODE;    //CPA  1-5
        /// <summary>
        /// The _TV_INDEX
        /// </summary>
        byte _TV_INDEX;     //CPA  0-66  channel

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPATVChannel"/> class.
        /// </summary>
        /// <param name="eLocation">The e location.</param>
        /// <param name="btTV_INDEX">Index of the bt tv.</param>
        public DWL2CommonCPATVChannel(TypeOfLocation eLocation, byte btTV_INDEX)
        {
            _LOCATION_CODE = eLocation;
            _TV_INDEX = btTV_INDEX;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPATVChannel"/> class.
        /// </summary>
        public DWL2CommonCPATVChannel()
        {
            _LOCATION_CODE = TypeOfLocation.Unknown;
            // 0 is inside the documented 0 to 66 range. A default-built object therefore cannot be
            // told apart from one set to index 0.
            _TV_INDEX = 0;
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
                _LOCATION_CODE = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the TV_.
        /// </summary>
        /// <value>The index of the TV_.</value>
        public byte TV_INDEX
        {
            get
            {
                return _TV_INDEX;
            }

            set
            {
                // Any byte up to 255 is accepted. Nothing enforces the documented 0 to 66.
                _TV_INDEX = value;
            }
        }
    }
}
