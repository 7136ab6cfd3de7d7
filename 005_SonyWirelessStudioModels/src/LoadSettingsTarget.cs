using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The load settings target.
    /// </summary>
    internal abstract class LoadSettingsTarget
    {
        /// <summary>
        /// Derived classes fix the target type; it cannot change after construction.
        /// </summary>
        internal LoadSettingsTarget(LoadSettingsTargetType type)
        {
            this.Type = type;
        }

        #region Internal Properties

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        internal LoadSettingsTargetType Type { get; }

        #endregion

        /// <summary>
        /// Derived classes return the device infos that must be handled before this target can be
        /// loaded.
        /// </summary>
        internal abstract IEnumerable<LoadSettingsDeviceInfo> GetDependentDeviceInfos();
        internal abstract ILoadSettingsLoadProcess CreateLoadProcess();
    }
}
