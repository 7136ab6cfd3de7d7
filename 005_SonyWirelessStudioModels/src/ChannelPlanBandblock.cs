/*
 * Immutable band block entry pairing a code with a display name, with a shared Empty instance for
 * no selection.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class ChannelPlanBandBlock : IChannelPlanBandBlock
    {
        #region Constructor

        public ChannelPlanBandBlock(BandBlockCode code, string name)
        {
            this.Code = code;
            this.Name = name;
        }

        #endregion

        #region IChannelPlanBandblock Members

        /// <summary>
        /// Placeholder for no selection, using Undefined and an empty name.
        /// </summary>
        public static readonly ChannelPlanBandBlock Empty = new ChannelPlanBandBlock(
                       BandBlockCode.Undefined, string.Empty);

        #endregion

        #region IChannelPlanData Members

        public BandBlockCode Code { get; }

        public string Name { get; }

        /// <summary>
        /// Never assigned, so always false.
        /// </summary>
        public bool IsRecommended { get; }

        /// <summary>
        /// Additional info is not available for band blocks; every call throws
        /// NotSupportedException.
        /// </summary>
        public object AdditionalInfo(object key)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
