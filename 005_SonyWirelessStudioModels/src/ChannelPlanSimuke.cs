/*
 * Immutable destination entry pairing a DestinationCode with a display name. Empty uses the enum's
 * default value and an empty name.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class ChannelPlanSimuke : IChannelPlanSimuke
    {
        #region Constructor

        public ChannelPlanSimuke(DestinationCode code, string name)
        {
            this.Code = code;
            this.Name = name;
        }

        #endregion

        #region IChannelPlanSimuke Members

        public static readonly ChannelPlanSimuke Empty = new ChannelPlanSimuke(
                                  default(DestinationCode), string.Empty);

        #endregion

        #region IChannelPlanData Members

        public DestinationCode Code { get; }

        public string Name { get; }

        /// <summary>
        /// Never assigned, so always false.
        /// </summary>
        public bool IsRecommended { get; }

        /// <summary>
        /// Every call throws NotSupportedException.
        /// </summary>
        public object AdditionalInfo(object key)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
