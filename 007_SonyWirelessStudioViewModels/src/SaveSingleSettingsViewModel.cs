/*
 * Saves one device's settings to a file. The constructor stores a required target and sends the
 * window title through the messenger. The save dialog then reads the initial directory, default
 * file name and filter, and Execute writes the file to the chosen path. Receiver, transmitter and
 * portable base unit settings each take their own branch, tested in that fixed order. Transmitter
 * settings with missing values are first filled from the target, which must be a receiver channel.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// SaveSingleSettingsViewModel
    /// </summary>
    public class SaveSingleSettingsViewModel : SaveOrLoadSingleSettingsViewModel
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settingsModel">設定値</param>
        /// <param name="targetModel">送信先</param>
        public SaveSingleSettingsViewModel(object settingsModel, object targetModel)
            : base(settingsModel)
        {
            // A null target is rejected for every settings type, even though only the transmitter
            // branch of Execute reads it.
            if (targetModel == null)
            {
                throw new ArgumentNullException("targetModel");
            }
            this.TargetModel = targetModel;

            // The title goes only to recipients registered with this message's token, and only to
            // those already registered when the constructor runs.
            Messenger.Default.Send(new SetSaveOrLoadSingleSettingsWindowTitleMessage("Save Single Settings"), SetSaveOrLoadSingleSettingsWindowTitleMessage.Token);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 送信先
        /// </summary>
        private object TargetModel { get; }

        /// <summary>
        /// ファイル読み込み用かどうか
        /// </summary>
        public override bool ForLoad
        {
            get
            {
                // Always false: this view model only saves.
                return false;
            }
        }

        /// <summary>
        /// ファイル保存用ダイアログの初期ディレクトリパス
        /// </summary>
        public string InitialDirectoryForSave
        {
            get
            {
                // Yields the user's Personal folder plus Wireless Studio\Setting_File; the getter
                // builds the path but does not create the directory.
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "Wireless Studio",
                    "Setting_File"
                );
            }
        }

        /// <summary>
        /// ファイル保存用ダイアログのデフォルトファイル名
        /// </summary>
        public string DefaultFileNameForSave
        {
            get
            {
                // The interface tests run in the same order as in FilterForSave and Execute, so an
                // object matching more than one type is handled the same way in all three.
                if (this.SettingsModel is IReceiverSettings)
                {
                    IDeviceNameProperty receiverName = (this.SettingsModel as IReceiverSettings).ReceiverName;
                    // A name marked as no data, or an empty or null name, falls back to "NewFile";
                    // otherwise the name is returned unchanged, e.g. "RX-A" gives "RX-A", with no
                    // stripping of characters a file name cannot hold.
                    if (receiverName.IsNoData || string.IsNullOrEmpty(receiverName.Value))
                    {
                        return "NewFile";
                    }
                    return receiverName.Value;
                }
                if (this.SettingsModel is ITransmitterSettings)
                {
                    var transmitterName = (this.SettingsModel as ITransmitterSettings).TransmitterName;
                    if (transmitterName.IsNoData || string.IsNullOrEmpty(transmitterName.Value))
                    {
                        return "NewFile";
                    }
                    return transmitterName.Value;
                }
                if (this.SettingsModel is IPortableBaseUnitSettings)
                {
                    IDeviceNameProperty portableBaseUnitName = (this.SettingsModel as IPortableBaseUnitSettings).PortableBaseUnitName;
                    if (portableBaseUnitName.IsNoData || string.IsNullOrEmpty(portableBaseUnitName.Value))
                    {
                        return "NewFile";
                    }
                    return portableBaseUnitName.Value;
                }
                // Settings of any other type have no default name, so the dialog cannot be set up
                // for them.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// ファイル保存用ダイアログのフィルター
        /// </summary>
        public string FilterForSave
        {
            get
            {
                if (this.SettingsModel is IReceiverSettings)
                {
                    // Each settings type gets its own extension, so receiver, transmitter and base
                    // unit files are kept apart in the dialog.
                    return "Single Setting file (*.sdwr2)|*.sdwr2";
                }
                else if (this.SettingsModel is ITransmitterSettings)
                {
                    return "Single Setting file (*.sdwt)|*.sdwt";
                }
                else if (this.SettingsModel is IPortableBaseUnitSettings)
                {
                    return "Single Setting file (*.spb)|*.spb";
                }
                throw new NotSupportedException();
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="filePath">ファイルのパス</param>
        public void Execute(string filePath)
        {
            // If the settings match none of the three types, Execute returns without writing
            // anything or throwing.
            if (this.SettingsModel is IReceiverSettings)
            {
                DeviceSettingManager.WriteReceiverSettingsToFile(this.SettingsModel as IReceiverSettings, filePath);
            }
            else if (this.SettingsModel is ITransmitterSettings)
            {
                ITransmitterSettings temp = this.SettingsModel as ITransmitterSettings;
                // Settings holding missing values are replaced by the result of
                // MakeNoDataTransmitterSettingsDefault, which is what gets written.
                if (TransmitterSettingsExtension.ContainNoData(temp))
                {
                    IReceiverChannel receiverChannel = this.TargetModel as IReceiverChannel;
                    if (receiverChannel == null)
                    {
                        // The method logs and returns without writing the file, and the caller
                        // gets no exception to signal the failure.
                        Log.Fatal("TargetModel is not IReceiverChannel");
                        return;
                    }
                    temp = DeviceSettingManager.MakeNoDataTransmitterSettingsDefault(receiverChannel, temp);
                }
                DeviceSettingManager.WriteTransmitterSettingsToFile(temp, filePath);
            }
            else if (this.SettingsModel is IPortableBaseUnitSettings)
            {
                DeviceSettingManager.WritePortableBaseUnitSettingsToFile(this.SettingsModel as IPortableBaseUnitSettings, filePath);
            }
        }
        #endregion

        #region メンバー
        /// <summary>
        /// ログ
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
