/*
 * Loads one settings file into a single device or receiver channel. The constructor checks its
 * arguments and sends a message that sets the title of the shared save/load window. Execute asks
 * for confirmation first. It then chooses one of three loads by the runtime type of SettingsModel.
 * Each load passes the scheme created by the load-setting manager, the flag true and the file name
 * to LoadSettingsActivity.Execute.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
    public class LoadSingleSettingsViewModel : SaveOrLoadSingleSettingsViewModel
    {
        /// <summary>
        /// Resolves the load-setting manager through the model locator.
        /// </summary>
        public LoadSingleSettingsViewModel(object settingsModel, object model, string settingFileName)
            : this(settingsModel, model, settingFileName, Context.Instance.ModelLocator.GetInstance<ILoadSettingManager>())
        {
        }

        public LoadSingleSettingsViewModel(object settingsModel, object model, string settingFileName, ILoadSettingManager loadSettingManager)
            : base(settingsModel)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The model must be an IDevice or an IReceiverChannel; anything else throws
            // ArgumentException.
            if (!(model is IDevice) && !(model is IReceiverChannel))
            {
                throw new ArgumentException(string.Empty, nameof(model));
            }

            // An empty file name also throws ArgumentNullException, not only a null one.
            if (string.IsNullOrEmpty(settingFileName))
            {
                throw new ArgumentNullException(nameof(settingFileName));
            }

            if (loadSettingManager == null)
            {
                throw new ArgumentNullException(nameof(loadSettingManager));
            }

            Model = model;
            LoadSettingManager = loadSettingManager;
            SettingFileName = settingFileName;

            // The title message is sent with its own token, so only recipients registered for that
            // token receive it.
            Messenger.Default.Send(
                new SetSaveOrLoadSingleSettingsWindowTitleMessage("Load Single Settings"),
                SetSaveOrLoadSingleSettingsWindowTitleMessage.Token);
        }

        private object Model { get; }
        private ILoadSettingManager LoadSettingManager { get; }
        private string SettingFileName { get; }

        public override bool ForLoad => true;

        public void Execute()
        {
            // Nothing is loaded if the confirmation is declined.
            if (!LoadSettingsActivity.Confirm(true))
            {
                return;
            }

            // Types are tested in the order receiver, transmitter, portable base unit, and the
            // first match wins; settings of none of these types do nothing.
            if (SettingsModel is IReceiverSettings)
            {
                LoadReceiverSettings();
                return;
            }

            if (SettingsModel is ITransmitterSettings)
            {
                LoadTransmitterSettings();
                return;
            }

            if (SettingsModel is IPortableBaseUnitSettings)
            {
                LoadPortableBaseUnitSettings();
            }
        }

        /// <summary>
        /// Model is cast with as, so it reaches the manager as null unless it is an IReceiver; the
        /// same holds for IReceiverChannel and IPortableBaseUnit in the two methods below.
        /// </summary>
        private void LoadReceiverSettings()
        {
            LoadSettingsActivity.Execute(
                LoadSettingManager.CreateLoadSingleSettingsScheme(Model as IReceiver, SettingsModel as IReceiverSettings),
                true,
                SettingFileName);
        }

        private void LoadTransmitterSettings()
        {
            LoadSettingsActivity.Execute(
                LoadSettingManager.CreateLoadSingleSettingsScheme(Model as IReceiverChannel, SettingsModel as ITransmitterSettings),
                true,
                SettingFileName);
        }

        private void LoadPortableBaseUnitSettings()
        {
            LoadSettingsActivity.Execute(
                LoadSettingManager.CreateLoadSingleSettingsScheme(Model as IPortableBaseUnit, SettingsModel as IPortableBaseUnitSettings),
                true,
                SettingFileName);
        }
    }
}
