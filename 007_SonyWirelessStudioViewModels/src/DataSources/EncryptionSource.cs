using System;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using GalaSoft.MvvmLight.Messaging;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A data source for an encryption.
    /// </summary>
    public class EncryptionSource : DevicePropertyItemsSourceBase<EncryptionMode, EncryptionSourceItem>
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the EncryptionSource class.
        /// </summary>
        /// <param name="receiverChannel"></param>
        public EncryptionSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(RXPropertyIDs.Encryption) as ISelectableDeviceProperty<EncryptionMode>)
        {
            // The chained constructor has already run the base with the looked-up property, so a
            // property that is not an IEncryptionProperty is rejected only here, after the base
            // has started observing it.
            this.ReceiverChannel = receiverChannel;
            this.EncryptionProperty = this.DeviceProperty as IEncryptionProperty;
            if (this.EncryptionProperty == null)
            {
                throw new ArgumentNullException("EncryptionProperty");
            }

            // Starts with no revert pending and no saved index; -1 marks that nothing has been
            // selected through this source yet.
            this.IsNeedToRevert = false;
            this.RevertIndex = -1;
        }

        /// <summary>
        /// Creates a new instance of the EncryptionSource class.
        /// </summary>
        /// <param name="deviceProperty"></param>
        public EncryptionSource(ISelectableDeviceProperty<EncryptionMode> deviceProperty)
            : base(deviceProperty, true)
        {
            this.EncryptionProperty = deviceProperty as IEncryptionProperty;
        }
        #endregion

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        public override int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                // Setting the same index again does nothing, so re-raising SelectedIndex during a
                // revert never starts a second device change.
                if (this.selectedIndex != value)
                {
                    // While a revert is pending the incoming value comes back from the view, so it
                    // must not overwrite the index saved for the revert.
                    if (this.IsNeedToRevert != true)
                    {
                        //Save the value before change for inverse.
                        this.RevertIndex = this.selectedIndex;
                    }
                    //Update device.
                    if (this.IsNeedToRevert != true)
                    {
                        //Menu index to device setting.
                        EncryptionMode modeValue = (EncryptionMode)(value + 1);
                        // Menu index 0 maps to EncryptionMode value 1, so the menu order must
                        // follow the enum order starting after its first member. For example,
                        // index 2 gives (EncryptionMode)3. An index that maps to no case here
                        // changes nothing, not even the stored index.
                        switch (modeValue)
                        {
                            case EncryptionMode.Off:
                                // Each branch sets selectedIndex itself and later either confirms
                                // it from the device or restores RevertIndex on the dispatcher.
                                TryChangeToOffMode();
                                break;
                            case EncryptionMode.Password:
                                TryChangeToPasswordMode();
                                break;
                            case EncryptionMode.SecureKey:
                            case EncryptionMode.Aes256:
                                TryChangeToSecureModes(modeValue);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the IReceiverChannel.
        /// </summary>
        private IReceiverChannel ReceiverChannel
        {
            get;
        }

        /// <summary>
        /// Gets the IEncryptionProperty.
        /// </summary>
        private IEncryptionProperty EncryptionProperty
        {
            get;
        }

        /// <summary>
        /// Gets or sets whether need to revert the value or not.
        /// </summary>
        private bool IsNeedToRevert
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value to revert.
        /// </summary>
        private int RevertIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Create a new instance of EncryptionSourceItem.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override EncryptionSourceItem CreateItemFor(EncryptionMode value)
        {
            return new EncryptionSourceItem(value);
        }

        /// <summary>
        /// Return a value of EncryptionSourceItem.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override EncryptionMode ValueFor(EncryptionSourceItem item)
        {
            return item.Value;
        }

        /// <summary>
        /// Check the value corresponds with the item.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool ItemIsForValue(EncryptionSourceItem item, EncryptionMode value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// Try change the phrase.
        /// </summary>
        public void ChangePasswordPhrase()
        {
            // Same dialog as entering password mode, but nothing is reverted on cancel or failure
            // because the selection does not change here.
            var openEncryptionPWWindowMessage = new OpenEncryptionPasswordWindowMessage(
                this.GenerateCaption(),
                this.EncryptionProperty.Password,
                true);
            Messenger.Default.Send(openEncryptionPWWindowMessage, OpenEncryptionPasswordWindowMessage.Token);

            // IsOK is read right after Send, so this relies on the dialog handler filling the
            // message before Send returns.
            if (openEncryptionPWWindowMessage.IsOK)
            {
                //Update device.
                if (this.EncryptionProperty.SetValue(EncryptionMode.Password, openEncryptionPWWindowMessage.PasswordString))
                {
                    //Update items of source.
                    DispatcherHelper.RunAsync(
                        () =>
                        {
                            this.UpdateSelectedIndex();
                        });
                }
            }
        }

        /// <summary>
        /// Try to change encryption mode to Off.
        /// </summary>
        private void TryChangeToOffMode()
        {
            OpenMessageBoxMessage mode = new OpenMessageBoxMessage(
                "Stop encryption?",
                this.GenerateCaption(),
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Question,
                System.Windows.MessageBoxResult.OK);

            Messenger.Default.Send(mode, OpenMessageBoxMessage.Token);
            // The index is set only after the dialog closes, and without raising a change. The
            // view is then corrected by either the device refresh or the revert below.
            this.selectedIndex = 0;
            //Update device.
            if (mode.Result == System.Windows.MessageBoxResult.Yes)
            {
                if (this.EncryptionProperty.SetValue(EncryptionMode.Off, null))
                {
                    //Update items of source.
                    DispatcherHelper.RunAsync(
                        () =>
                        {
                            this.UpdateSelectedIndex();
                        });
                }
                else
                {
                    // Raising SelectedIndex with IsNeedToRevert set lets the view push back its
                    // value without triggering another mode change. The flag is cleared only
                    // inside the queued action, after the old index is restored.
                    this.IsNeedToRevert = true;
                    this.RaisePropertyChanged("SelectedIndex");
                    //revert to prev selection.
                    DispatcherHelper.RunAsync(
                        () =>
                        {
                            // This runs later on the dispatcher so the restore comes after the
                            // binding has finished pushing the rejected choice.
                            this.selectedIndex = this.RevertIndex;
                            this.RaisePropertyChanged("SelectedIndex");
                            this.IsNeedToRevert = false;
                        });
                }

            }
            else
            {
                //cancel the command.
                this.IsNeedToRevert = true;
                this.RaisePropertyChanged("SelectedIndex");
                //revert to prev selection.
                DispatcherHelper.RunAsync(
                    () =>
                    {
                        this.selectedIndex = this.RevertIndex;
                        this.RaisePropertyChanged("SelectedIndex");
                        this.IsNeedToRevert = false;
                    });
            }
        }

        /// <summary>
        /// Try to change encryption mode to Password.
        /// </summary>
        private void TryChangeToPasswordMode()
        {
            //Open a window to input a phrase.
            OpenEncryptionPasswordWindowMessage openEncryptionPWWindowMessage =
                new OpenEncryptionPasswordWindowMessage(
                    this.GenerateCaption(),
                    this.EncryptionProperty.Password,
                    true);
            Messenger.Default.Send(openEncryptionPWWindowMessage, OpenEncryptionPasswordWindowMessage.Token);
            // Index 1 is the menu position of Password, since EncryptionMode.Password is 2 and the
            // menu index is the enum value minus 1.
            this.selectedIndex = 1;
            //Update device.
            if (openEncryptionPWWindowMessage.IsOK)
            {
                //Update device.
                if (this.EncryptionProperty.SetValue(EncryptionMode.Password, openEncryptionPWWindowMessage.PasswordString))
                {
                    //Update items of source.
                    DispatcherHelper.RunAsync(
                        () =>
                        {
                            this.UpdateSelectedIndex();
                        });
                }
                else
                {
                    // The device refused the password, so the earlier selection is restored in the
                    // same way as a cancel.
                    this.IsNeedToRevert = true;
                    this.RaisePropertyChanged("SelectedIndex");
                    //revert to prev selection.
                    DispatcherHelper.RunAsync(
                        () =>
                        {
                            this.selectedIndex = this.RevertIndex;
                            this.RaisePropertyChanged("SelectedIndex");
                            this.IsNeedToRevert = false;
                        });
                }
            }
            else
            {
                //cancel the command.
                this.IsNeedToRevert = true;
                this.RaisePropertyChanged("SelectedIndex");
                //revert to prev selection.
                DispatcherHelper.RunAsync(
                    () =>
                    {
                        this.selectedIndex = this.RevertIndex;
                        this.RaisePropertyChanged("SelectedIndex");
                        this.IsNeedToRevert = false;
                    });
            }
        }

        /// <summary>
        /// Try to change display mode to Secure Key or Aes256.
        /// </summary>
        /// <param name="modeValue">selected encryption type.</param>
        private void TryChangeToSecureModes(EncryptionMode modeValue)
        {
            //Temperary update items of source.
            //it updates only index.
            this.selectedIndex = ((int)modeValue - 1);
            //Show a window which contains a progress bar and an a label.

            var openProgressMessageBoxMessage = new OpenProgressWindowMessage();
            // A null owner leaves the choice of parent window for the progress window to whoever
            // handles the message.
            openProgressMessageBoxMessage.OwnerWindow = null;
            openProgressMessageBoxMessage.Title = this.GenerateCaption();
            openProgressMessageBoxMessage.MessageText = "Waiting...";
            openProgressMessageBoxMessage.AbortCaption = "Cancel";

            object option = null;
            if (modeValue == EncryptionMode.Aes256)
            {
                // Only Aes256 carries an option; SecureKey passes null.
                option = new ChangeEncryptionToAes256Option(false);
            }
            // If ChangeValue returns no abortable task, no message is shown and control falls
            // straight through to the revert at the end.
            var t = this.EncryptionProperty.ChangeValue(modeValue, option) as IAbortableTask<ITaskResult>;

            if (t != null)
            {
                //Wait to acquire secure Key.
                openProgressMessageBoxMessage.Task = t;
                openProgressMessageBoxMessage.Aborter = t;
                // This is expected to block until the progress window closes, because t.Result is
                // read right after it.
                MessageUtility.Send(openProgressMessageBoxMessage);

                //When an acquiring process is faulted, open an error window.
                if (t.Result != null)
                {
                    OpenMessageBoxMessage cMessageMode;
                    if (t.Result.ResultCode == TaskResultCode.Complete)
                    {
                        //The secure key was acquired.
                        cMessageMode = new OpenMessageBoxMessage(
                      "It succeeded in acquiring the secure key.",
                      this.GenerateCaption(),
                      System.Windows.MessageBoxButton.OK,
                      System.Windows.MessageBoxImage.Information,
                      System.Windows.MessageBoxResult.OK);

                        if (cMessageMode != null)
                        {
                            Messenger.Default.Send(cMessageMode, OpenMessageBoxMessage.Token);
                        }

                        //Update display.
                        DispatcherHelper.RunAsync(
                            () =>
                            {
                                this.UpdateSelectedIndex();
                            });
                        // Success is the only path that keeps the new index. Every other outcome,
                        // including a null result, falls through to the revert below.
                        return;
                    }
                    else
                    {
                        // An error that matches none of the checked domains, or any result code
                        // other than Cancel and Error, leaves messageText null and still opens the
                        // error box.
                        string messageText = null;
                        if (t.Result.ResultCode == TaskResultCode.Aborted)
                        {
                            //The acquisition process had to terminate by canceling.
                            messageText = "The acquisition processing of the secure key was canceled.";
                        }
                        else if (t.Result.ResultCode == TaskResultCode.Error)
                        {
                            // Each check looks for error code 1 in the named domain, and the first
                            // match decides the text.
                            if (ErrorUtility.ErrorsContain(t.Result.Errors, TXCommonError.Domain, 1))
                            {
                                //The acquisition process had to terminate by a communication error.
                                messageText = "A remote communication between the receiver and the transmitter is disconnected.";
                            }
                            else if (ErrorUtility.ErrorsContain(t.Result.Errors, EncryptionSecureKeyError.Domain, 1))
                            {
                                //The acquisition process had to terminate by the setting of encryption on a remote communication unit.
                                messageText = string.Format("It failed in the acquisition of the secure key. Please execute it again\nafter setting the ENCRYPTION setting of the transmitter to {0}.",
                                                            (modeValue == EncryptionMode.SecureKey ? "SECURE KEY" : "AES256"));
                            }
                            else if (ErrorUtility.ErrorsContain(t.Result.Errors, CommonError.Domain, 1))
                            {
                                //It failed in the acquisition of the secure key.
                                messageText = "It failed in the acquisition of the secure key.";

                            }
                        }

                        //Open an error window.
                        OpenMessageBoxMessage cMessageModeError = new OpenMessageBoxMessage(
                            messageText,
                            this.GenerateCaption(),
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Error,
                            System.Windows.MessageBoxResult.None);
                        if (cMessageModeError != null)
                        {
                            Messenger.Default.Send(cMessageModeError, OpenMessageBoxMessage.Token);
                        }
                    }
                }

            }
            //Return to previous display index.
            this.IsNeedToRevert = true;
            this.RaisePropertyChanged("SelectedIndex");

            DispatcherHelper.RunAsync(
                () =>
                {
                    this.selectedIndex = this.RevertIndex;
                    this.RaisePropertyChanged("SelectedIndex");
                    this.IsNeedToRevert = false;
                });
        }

        /// <summary>
        /// Generate a title of message box.
        /// </summary>
        /// <returns></returns>
        private string GenerateCaption()
        {
            // The channel number is shown 1-based, so for example ChannelIndex 0 gives " / CH1". A
            // null receiver leaves only the prefix and the channel.
            string caption = "Encryption - ";
            if (this.ReceiverChannel != null)
            {
                caption += this.ReceiverChannel.Receiver?.Name;
                caption += string.Format(" / CH{0}", this.ReceiverChannel.ChannelIndex + 1);
            }
            return caption;
        }
    }
}
