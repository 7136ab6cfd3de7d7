using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides the load settings transmitter profile to select when loading transmitter settings.
    /// </summary>
    internal class LoadSettingsTXProfile
    {
        /// <summary>
        /// Initializes a new instance of the LoadSettingsTXProfiles class.
        /// </summary>
        /// <param name="transmitterInfo">The transmitter information.</param>
        /// <exception cref="ArgumentNullException">Any argument is null.</exception>
        internal LoadSettingsTXProfile(ITransmitterInformation transmitterInfo)
        {
            // Only the transmitter information is required, and it is kept as given for the
            // lifetime of the profile.
            if (transmitterInfo == null)
            {
                throw new ArgumentNullException("transmitterInfo");
            }

            this.TransmitterInformation = transmitterInfo;
        }

        #region Public Properties

        /// <summary>
        /// Gets the transmitter information.
        /// </summary>
        public ITransmitterInformation TransmitterInformation { get; }

        #endregion
    }
}
