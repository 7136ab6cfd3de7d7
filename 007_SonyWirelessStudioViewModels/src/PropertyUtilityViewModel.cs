/*
 * Groups three editing sources for one receiver for a view to bind to: its name, the antenna
 * attenuator for branch A, and delay adjust. The constructor rejects a null receiver and builds
 * each source over that same receiver. It then gives all three the same SettingLockSource, so one
 * object controls whether input is enabled on all of them. The sources are fixed at construction
 * through get-only properties.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Localization;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Receiver Name
    /// Ant attenuator &amp; Switching
    /// Delay adjust
    /// </summary>
    public class PropertyUtilityViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region NewLine

        #region Constructors
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiver">IReceiver</param>
        /// <param name="settingLockSource">入力や選択を有効にするかを制御するクラス</param>
        public PropertyUtilityViewModel(IReceiver receiver, SettingLockSource settingLockSource)
        {
            // This check runs before any source is built, so no source is ever created for a null
            // receiver.
            if (receiver == null)
            {
                throw new System.ArgumentNullException(nameof(receiver));
            }

            Receiver = receiver;

            ReceiverNameSource = new ReceiverNameSource(Receiver);
            // Only branch A gets an attenuator source; no source for any other branch is exposed.
            RxAntAttSource  = new AntAttSource(AntAttBranch.A, Receiver);
            DelayAdjustSource  = new DelayAdjustSource(Receiver);

            // The lock is assigned only after all three sources exist. settingLockSource is not
            // null-checked, so a null value reaches each source as it is.
            ReceiverNameSource.SettingLock     = settingLockSource;
            RxAntAttSource.SettingLock      = settingLockSource;
            DelayAdjustSource.SettingLock      = settingLockSource;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Set once in the constructor, this is the same receiver the three sources were built
        /// from.
        /// </summary>
        private IReceiver Receiver { get; }
        #endregion NewLine

        #region Form Properties
        /// <summary>
        /// Receiver name
        /// </summary>
        public ReceiverNameSource ReceiverNameSource { get; }

        /// <summary>
        /// Ant attenuator &amp; switching
        /// </summary>
        public AntAttSource RxAntAttSource { get; }

        /// <summary>
        /// Delay adjust
        /// </summary>
        public DelayAdjustSource DelayAdjustSource { get; }
        #endregion Form Properties

        #endregion NewLine
    }
}
