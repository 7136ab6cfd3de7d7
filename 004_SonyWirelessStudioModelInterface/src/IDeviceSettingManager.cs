using System;
using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Represents a manager that provides device settings management functions.
    /// </summary>
    public interface IDeviceSettingManager
    {
        /// <summary>
        /// Creates new receiver settings.
        /// </summary>
        /// <param name="receiver">Receiver device to input from.</param>
        /// <returns>Receiver settings. Or null if failed.</returns>
        IReceiverSettings MakeReceiverSettings(IReceiver receiver);

        /// <summary>
        /// Creates new transmitter settings.
        /// </summary>
        /// <param name="receiverChannel">Receiver channel to input with.</param>
        /// <returns>Transmitter settings. Or null if failed.</returns>
        ITransmitterSettings MakeTransmitterSettings(IReceiverChannel receiverChannel);

        /// <summary>
        /// Creates new transmitter settings for specified tx model which supports 4096 Data Group and Channel.
        /// </summary>
        /// <param name="receiverChannel">Receiver channel to input with.</param>
        /// <param name="baseTransmitterSettings">transmitter settings to input with.</param>
        /// <returns>Transmitter settings. Or null if failed.</returns>
        ITransmitterSettings MakeNoDataTransmitterSettingsDefault(IReceiverChannel receiverChannel, ITransmitterSettings baseTransmitterSettings);

        /// <summary>
        /// Creates new PB settings.
        /// </summary>
        /// <param name="portableBaseUnit">Portable Base Unit device to input from.</param>
        /// <returns>PB settings. Or null if failed.</returns>
        IPortableBaseUnitSettings MakePortableBaseUnitSettings(IPortableBaseUnit portableBaseUnit);

        /// <summary>
        /// Read receiver settings from a file.
        /// </summary>
        /// <param name="filePath">A file name from which to input receiver settings.</param>
        /// <returns>Receiver settings. Or null if failed.</returns>
        IReceiverSettings ReadReceiverSettingsFromFile(String filePath);

        /// <summary>
        /// Read transmitter settings from a file.
        /// </summary>
        /// <param name="filePath">A file name from which to input transmitter settings.</param>
        /// <returns>Transmitter settings. Or null if failed.</returns>
        ITransmitterSettings ReadTransmitterSettingsFromFile(String filePath);

        /// <summary>
        /// Read PB settings from a file.
        /// </summary>
        /// <param name="filePath">A file name from which to input PB settings.</param>
        /// <returns>PB settings. Or null if failed.</returns>
        IPortableBaseUnitSettings ReadPortableBaseUnitSettingsFromFile(String filePath);

        /// <summary>
        /// Write receiver settings to a file.
        /// </summary>
        /// <param name="receiverSettings">Receiver settings to output.</param>
        /// <param name="filePath">A file name to which to output receiver settings.</param>
        /// <returns>True if success. False otherwise.</returns>
        Boolean WriteReceiverSettingsToFile(IReceiverSettings receiverSettings, String filePath);

        /// <summary>
        /// Write transmitter settings to a file.
        /// </summary>
        /// <param name="transmitterSettings">Transmitter settings to output.</param>
        /// <param name="filePath">A file name to which to output transmitter settings.</param>
        /// <returns>True if success. False otherwise.</returns>
        Boolean WriteTransmitterSettingsToFile(ITransmitterSettings transmitterSettings, String filePath);

        /// <summary>
        /// Write PB settings to a file.
        /// </summary>
        /// <param name="pbSettings">PB settings to output.</param>
        /// <param name="filePath">A file name to which to output PB settings.</param>
        /// <returns>True if success. False otherwise.</returns>
        Boolean WritePortableBaseUnitSettingsToFile(IPortableBaseUnitSettings pbSettings, String filePath);

        /// <summary>
        /// Loads receiver settings to a receiver.
        /// </summary>
        /// <param name="receiverSettings">Setttings to load.</param>
        /// <param name="receiver">Target device.</param>
        /// <returns>The abortable task that loads the settings.</returns>
        IAbortableTask<ITaskResult> LoadReceiverSettingsToDevice(IReceiverSettings receiverSettings, IReceiver receiver);

        /// <summary>
        /// Loads transmitter settings to a receiver channel.
        /// </summary>
        /// <param name="transmitterSettings">Setttings to load.</param>
        /// <param name="receiverChannel">Target device.</param>
        /// <returns>The abortable task that loads the settings.</returns>
        IAbortableTask<ITaskResult> LoadTransmitterSettingsToDevice(ITransmitterSettings transmitterSettings, IReceiverChannel receiverChannel);

        /// <summary>
        /// Loads PB settings to a PB.
        /// </summary>
        /// <param name="pbSettings">Setttings to load.</param>
        /// <param name="portableBaseUnit">Target device.</param>
        /// <returns>The abortable task that loads the settings.</returns>
        IAbortableTask<ITaskResult> LoadPortableBaseUnitSettingsToDevice(IPortableBaseUnitSettings pbSettings, IPortableBaseUnit portableBaseUnit);
    }
}
