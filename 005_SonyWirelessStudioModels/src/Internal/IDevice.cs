/*
 * Combines the public device interface with a two-way tree node and a property bag, and adds
 * monitoring control, a detection hook, settings application and an all-status-updated event.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;
    using Sony.WirelessStudio.Models.DeviceProperties;

    using IError = Sony.WirelessStudio.ModelInterfaces.IError;
    using Sony.WirelessStudio.Fundamental;

    /// <summary>
    /// Modelのデバイスクラスのインターフェースです。
    /// </summary>
    internal interface IDevice : ModelInterfaces.IDevice, ITwoWayTreeNode<ModelInterfaces.IDevice>, ModelInterfaces.IDevicePropertyBag
    {
        ////////////////////////////////////////////////////////////
        #region Management

        bool StartMonitor();
        bool EndMonitor();

        void OnDetected();
        /// <summary>
        /// Returns a Result wrapping an array of IError, so one settings apply can report several
        /// errors at once.
        /// </summary>
        Result<IError[]> ApplySettings(IDeviceSettings deviceSettings);
        #endregion

        ////////////////////////////////////////////////////////////
        #region Events

        event EventHandler AllStatusUpdated;

        #endregion
    }
}
