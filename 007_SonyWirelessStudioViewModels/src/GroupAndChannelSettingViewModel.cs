/*
 * Edits a receiver channel's group and channel through a preview object, then pushes the chosen
 * values to the receiver. The constructor reads the device-model, band and GP/CH properties,
 * creates a preview, and wraps its group and channel in sources the view binds to.
 * SendSettingToReceiver runs a pre-send check whose dialogs are marshalled to the UI thread. It
 * then starts the change with the preview's selected indices and shows a progress window bound to
 * the returned task. Afterwards it inspects the task result to show either a success notice or
 * error boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// モデルクラス
    /// </summary>
    public class GroupAndChannelSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Checks run in a fixed order: channel, receiver, device model, band, then GP/CH. The
        /// first one missing throws, and because all assignments happen at the end, no state is set
        /// on failure.
        /// </summary>
        public GroupAndChannelSettingViewModel(IReceiverChannel receiverChannel)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            var receiver = receiverChannel.Receiver;
            if (receiver == null)
            {
                throw new ArgumentException("Failed to get a receiver from the receiver channel");
            }

            // The as cast turns a property of the wrong type into null, so a wrong type is
            // reported the same way as an absent property.
            var deviceModelProperty =
                receiver.GetProperty(DevicePropertyIDs.DeviceModel) as IDeviceProperty<IDeviceModelInfo>;
            if (deviceModelProperty == null)
            {
                throw new ArgumentException("Failed to get a device model property from the receiver");
            }

            var bandProperty = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;
            if (bandProperty == null)
            {
                throw new ArgumentException("Failed to get a band property from the receiver channel",
                    nameof(receiverChannel));
            }

            var groupAndChannelProperty = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel)
                        as IGroupAndChannelProperty;
            if (groupAndChannelProperty == null)
            {
                throw new ArgumentException("Failed to get a GP/CH property from the receiver channel",
                    nameof(receiverChannel));
            }

            var onlyRecommended = true;
            // The preview is created with onlyRecommended true. The channel source built from it
            // then has its own EnableDisplayOnlyRecommendedData switched off below.
            var groupAndChannelPreview = groupAndChannelProperty.CreatePreview(onlyRecommended);
            var groupsSource = GroupPropertySource.Create(groupAndChannelPreview.Group);
            var channelsSource = ChannelPropertySource.Create(groupAndChannelPreview.Channel)
                .Do(x =>
                {
                    x.EnableDisplayOnlyRecommendedData = false;
                });

            // Reached only after every check passed, so every private property here is non-null
            // for the lifetime of the instance.
            this.BandProperty = bandProperty;
            this.GroupAndChannelProperty = groupAndChannelProperty;
            this.GroupAndChannelPreview = groupAndChannelPreview;
            this.GroupsSource = groupsSource;
            this.ChannelsSource = channelsSource;
            this.DeviceModelProperty = deviceModelProperty;
        }


        private IDeviceProperty<BandInfo> BandProperty { get; }
        private IGroupAndChannelProperty GroupAndChannelProperty { get; }
        private IGroupAndChannelPreview GroupAndChannelPreview { get; }
        private IDeviceProperty<IDeviceModelInfo> DeviceModelProperty { get; }
        public GroupPropertySource GroupsSource { get; }
        public ChannelPropertySource ChannelsSource { get; }

        public override void Cleanup()
        {
            base.Cleanup();
        }


        /// <summary>
        /// Returns false when the pre-send check declines or ChangeData yields no task. Otherwise
        /// it returns true, even if the task ended in error, because errors are reported through
        /// message boxes instead.
        /// </summary>
        public bool SendSettingToReceiver(Window ownerWindow)
        {
            var groupAndChannelProperty = this.GroupAndChannelProperty;
            var groupAndChannelPreview = this.GroupAndChannelPreview;
            // Set inside the ChangeData callback on the UI thread and read after the task
            // finishes. It decides whether the transmitter-changed notice appears.
            bool sentDataToTx = false;
            // Shared by both warning callbacks. Whichever dialog runs overwrites it and returns
            // its answer to TransmitterNotSetTXWarning.
            bool notSendConfirm = false;

            //check before sending setting data
            if (!groupAndChannelProperty.TransmitterNotSetTXWarning
                        (
                            () =>
                            {
                                // Dialogs must run on the UI thread. Invoke blocks until the
                                // dialog closes, so notSendConfirm already holds the answer when
                                // the callback returns it.
                                DispatcherHelper.UIDispatcher.Invoke(() =>
                                {
                                    notSendConfirm = GroupAndChannelActivity.ShowTransmitterNotSetTXWarning(ownerWindow);
                                });

                                return notSendConfirm;
                            }

                            ,
                            () =>
                            {
                                DispatcherHelper.UIDispatcher.Invoke(() =>
                                {
                                    notSendConfirm = GroupAndChannelActivity.ShowFrequencyNotSetMessage();
                                });

                                return notSendConfirm;
                            }
                        ))
            {
                // A false result from the check means nothing is sent, no progress window opens,
                // and the caller gets false.
                return false;
            }



            // Sends the indices of the group and channel currently selected in the preview, so
            // both Value properties must be non-null here. The callback asks the user whether to
            // send data to the transmitter and records the answer.
            var task = groupAndChannelProperty.ChangeData(groupAndChannelPreview.Group.Value.Index,
                groupAndChannelPreview.Channel.Value.Index,
                () => 
                {
                    DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        sentDataToTx = GroupAndChannelActivity.CheckSendDataToTX(ownerWindow);
                    });

                    return sentDataToTx;
                }
                , null);

            // No task means no change was started, so there is nothing to track or report.
            if (task == null)
            {
                return false;
            }

            // Each Do fills in one field before Send. The progress window shows the task under the
            // owner window, reusing its title.
            new OpenProgressWindowMessage()
                .Do(x =>
                {
                    x.MessageText = "Now setting...";

                })
                .Do(x =>
                {
                    x.Title = ownerWindow.Title;
                })
                .Do(x =>
                {
                    x.Task = task;
                })
                .Do(x =>
                {
                    x.OwnerWindow = ownerWindow;
                })
                .Send();

            // The transmitter-changed notice appears only when the task succeeded and the user
            // chose to send the data to the transmitter. Results other than Complete and Error
            // show no message.
            if (task.Result.ResultCode == TaskResultCode.Complete)
            {
                if (sentDataToTx)
                {
                    GroupAndChannelActivity.ShowInformationThatTransmitterSettingChanged();
                }
            }
            else if (task.Result.ResultCode == TaskResultCode.Error)
            {
                // Only the Error result code reaches error reporting. The device-model property
                // supplies the receiver name used in the busy message.
                RespondErrors(task.Result.Errors, this.DeviceModelProperty, ownerWindow);
            }

            return true;
        }

        /// <summary>
        /// The two common-domain errors each show a box and fall through, so both can appear. From
        /// the transmitter-disconnect check on, the first match shows one box and returns. Example:
        /// errors holding CommonError 2 and GpChError 3 show the communication error, then the
        /// group-mismatch box, and stop.
        /// </summary>
        private static void RespondErrors(IEnumerable<IError> errors, IDeviceProperty<IDeviceModelInfo> deviceModelProperty, Window ownerWindow)
        {
            if (ErrorUtility.ErrorsContain(errors, CommonError.Domain, 2))
            {
                OpenErrorMessageBox("The communication error occurred.", ownerWindow);
            }

            if (ErrorUtility.ErrorsContain(errors, CommonError.Domain, 3))
            {
                OpenErrorMessageBox("The setting of Group/Channel to the transmitter was not completed in time.", ownerWindow);
            }

            if (ErrorUtility.ErrorsContain(errors, TXCommonError.Domain, 1))
            {
                OpenErrorMessageBox("A remote communication between the receiver and the transmitter is disconnected.", ownerWindow);
                return;
            }
            if (ErrorUtility.ErrorsContain(errors, GpChError.Domain, 1))
            {
                // The message inserts the receiver's model name, which requires
                // DeviceModelProperty.Value to be non-null.
                OpenErrorMessageBox(string.Format("Because {0} is busy, it is impossible to change the setting of Group/Channel. Please change setting of Group/Channel of it again.", deviceModelProperty.Value.Name), ownerWindow);
                return;
            }

            if (ErrorUtility.ErrorsContain(errors, GpChError.Domain, 2))
            {
                OpenInfoMessageBox("The band setting of the receiver and the transmitter is unmatch.", ownerWindow);
                return;
            }

            if (ErrorUtility.ErrorsContain(errors, GpChError.Domain, 3))
            {
                OpenInfoMessageBox("The group setting of the receiver and the transmitter is unmatch.", ownerWindow);
                return;
            }

            if (ErrorUtility.ErrorsContain(errors, GpChError.Domain, 4))
            {
                OpenInfoMessageBox("The channel setting of the receiver and the transmitter is unmatch.", ownerWindow);
                return;
            }
        }


        /// <summary>
        /// Informational box with the Asterisk icon and an OK button; its title is copied from the
        /// owner window.
        /// </summary>
        private static void OpenInfoMessageBox(string messageText, Window ownerWindow)
        {
            MessageUtility.Send(new OpenMessageBoxMessage(
                ownerWindow,
                messageText,
                ownerWindow.Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk,
                MessageBoxResult.OK));
        }

        /// <summary>
        /// Same layout as the informational box but with the Hand icon, used for failures.
        /// </summary>
        private static void OpenErrorMessageBox(string messageText, Window ownerWindow)
        {
            MessageUtility.Send(new OpenMessageBoxMessage(
                ownerWindow,
                messageText,
                ownerWindow.Title,
                MessageBoxButton.OK,
                MessageBoxImage.Hand,
                MessageBoxResult.OK));
        }

        /// <summary>
        /// Immutable display row for one channel. The frequency is stored preformatted as text, so
        /// consumers cannot read the numeric value back.
        /// </summary>
        public struct ChannelItem
        {
            public ChannelItem(
                ushort channelIndex, string channelName, double frequency)
            {
                this.ChannelIndex = channelIndex;
                this.ChannelName = channelName;
                // The ".000" format gives three decimals in the current culture, rounding as
                // needed. For example, 566.0254 becomes "566.025MHz", while 0.5 becomes ".500MHz"
                // because the format forces no leading zero.
                this.Frequency = string.Format("{0}MHz", frequency.ToString(".000"));
            }

            public ushort ChannelIndex { get; }
            public string ChannelName { get; }
            public string Frequency { get; }
        }
    }
}
