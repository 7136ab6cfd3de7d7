/*
 * Loads saved settings onto devices: a CreateLoad method builds an ILoadSettingsScheme, either for
 * all devices or for one settings object paired with its device, and ExecuteLoadSettings runs it
 * as an abortable task, with CanExecuteLoadSettings checked first.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ILoadSettingManager
    {
        LoadSettingsMode Mode { get; set; }
        ILoadSettingsScheme CreateLoadSettingsScheme(Boolean withTransmitters);
        ILoadSettingsScheme CreateLoadSingleSettingsScheme(IReceiver receiver, IReceiverSettings receiverSettings);
        ILoadSettingsScheme CreateLoadSingleSettingsScheme(IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings);
        ILoadSettingsScheme CreateLoadSingleSettingsScheme(IPortableBaseUnit portableBaseUnit, IPortableBaseUnitSettings pbSettings);
        Boolean CanExecuteLoadSettings();
        IAbortableTask<ITaskResult> ExecuteLoadSettings(ILoadSettingsScheme scheme, bool singleLoadSettings);
        /// <summary>
        /// Retain, Apply and Clear let a scheme's state be kept and later applied to a scheme.
        /// </summary>
        void RetainSchemeState(ILoadSettingsScheme scheme);
        void ApplyRetainedSchemeState(ILoadSettingsScheme scheme);
        void ClearRetainedSchemeState();
    }
}
