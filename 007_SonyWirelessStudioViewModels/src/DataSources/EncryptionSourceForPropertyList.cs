using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Encryption source for Property List
    /// </summary>
    public class EncryptionSourceForPropertyList : DevicePropertyItemsSourceBase<EncryptionMode, EncryptionSourceItem>
    {
        /// <summary>
        /// Constructs a new instance of <see cref="EncryptionSourceForPropertyList"/> with specified <paramref name="receiverChannel"/>.
        /// </summary>
        /// <param name="receiverChannel">The receiver channel.</param>
        public EncryptionSourceForPropertyList( IReceiverChannel receiverChannel )
          : this( receiverChannel.GetProperty(RXPropertyIDs.Encryption) as ISelectableDeviceProperty<EncryptionMode> )
        {
            ReceiverChannel = receiverChannel;
            // DeviceProperty must also implement IEncryptionProperty, because SetMode sends the
            // change through that interface.
            EncryptionProperty = DeviceProperty as IEncryptionProperty;
            if (EncryptionProperty == null)
            {
                throw new ArgumentNullException( "EncryptionProperty" );
            }
            // Starts empty, and is set only when a Password selection is confirmed.
            PasswordString = string.Empty;
        }

        public EncryptionMode ChangingValue { get; set; } = EncryptionMode.NoFunction;

        /// <summary>
        /// Constructs a new instance of <see cref="EncryptionSourceForPropertyList"/> with specified <paramref name="deviceProperty"/>.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public EncryptionSourceForPropertyList( ISelectableDeviceProperty<EncryptionMode> deviceProperty )
            : base( deviceProperty, true )
        {
        }

        /// <summary>
        /// Gets/sets the index of selected item.
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }

            set
            {
                IsCanceled = false;
                // Items are off by one from the enum values: index 0 stands for mode 1. SetMode
                // uses the same mapping, mode minus one.
                ChangingValue = (EncryptionMode)((byte)(value + 1));

                string message = null;

                switch (ChangingValue)
                {
                    case EncryptionMode.Off:
                        message = "Are you sure you want to stop encryption about selected channels?";
                        break;

                    case EncryptionMode.Password:
                        message = "Are you sure you want to unify the password of selected channels?";
                        break;

                    case EncryptionMode.SecureKey:
                    case EncryptionMode.Aes256:
                        message = "Are you sure you want to update secure key about selected channels?";
                        break;

                    default:
                        // Values without confirmation text change nothing and do not set
                        // IsCanceled.
                        return;
                }

                var sendMessage = new OpenMessageBoxMessage( message, "Encryption", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.OK );
                sendMessage.Send( OpenMessageBoxMessage.Token );

                if (sendMessage.Result == MessageBoxResult.Yes)
                {
                    switch (ChangingValue)
                    {
                        case EncryptionMode.Off:
                        case EncryptionMode.SecureKey:
                        case EncryptionMode.Aes256:
                            if (base.selectedIndex != value)
                            {
                                base.selectedIndex = value;
                                RaisePropertyChanged( "SelectedIndex" );
                            }
                            break;

                        case EncryptionMode.Password:
                            // Password also needs a password, so a second dialog asks for it. Closing
                            // that dialog counts as a cancel.
                            var startOpenMessage = new OpenEncryptionPasswordWindowMessage( "Encryption - Password", string.Empty, false );
                            startOpenMessage.Send( OpenEncryptionPasswordWindowMessage.Token );
                            if (startOpenMessage.IsOK)
                            {
                                PasswordString = startOpenMessage.PasswordString;
                                // Unlike the other modes, Password raises the change even when the
                                // index is the same, so the same choice can be made again.
                                base.selectedIndex = value;
                                RaisePropertyChanged( "SelectedIndex" );
                            }
                            else
                            {
                                IsCanceled = true;
                            }
                            break;
                    }
                }
                else
                {
                    IsCanceled = true;
                }
            }
        }

        public string PasswordString { get; set; }

        private IReceiverChannel ReceiverChannel { get; }

        public IEncryptionProperty EncryptionProperty { get; }

        public bool IsCanceled { get; set; }

        /// <summary>
        /// Creates the item for the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override EncryptionSourceItem CreateItemFor( EncryptionMode value )
        {
            return new EncryptionSourceItem( value );
        }

        /// <summary>
        /// Gets the value for the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override EncryptionMode ValueFor( EncryptionSourceItem item )
        {
            return item.Value;
        }

        /// <summary>
        /// Determines whether the item is used for the specified value.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the specified item is for value; otherwise, <c>false</c>.
        /// </returns>
        protected override bool ItemIsForValue( EncryptionSourceItem item, EncryptionMode value )
        {
            return item.Value == value;
        }

        /// <summary>
        /// Changes the mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public bool SetMode( EncryptionMode mode, string password = null )
        {
            bool ret = false;
            var param = password;
            // Auto key exchange never passes a password to the device.
            if (mode == EncryptionMode.Aes256)
            {
                param = null;
            }

            var task = EncryptionProperty.ChangeValue( mode, param );
            // A null task, or a task with a null result, returns false without any rollback.
            if (task != null)
            {
                task.WaitUntilDone();
                if (task.Result != null)
                {
                    if (task.Result.ResultCode == TaskResultCode.Complete)
                    {
                        ret = true;
                        if (base.selectedIndex != ((int)mode) - 1)
                        {
                            base.selectedIndex = ((int)mode) - 1;
                            RaisePropertyChanged( "SelectedIndex" );
                        }
                    }
                    else if (task.Result.ResultCode == TaskResultCode.Error)
                    {
                        // On failure an error is added to the error bag, and the selection goes
                        // back to the property's current value.
                        var errorBag = (EncryptionProperty as IGetErrorBag).GetErrorBag() as IErrorBagEditor;
                        if (errorBag != null)
                        {
                            var adHocError = new Error( CommonError.Domain, 1 );
                            errorBag.Add( adHocError );
                        }
                        UpdateSelectedIndex();
                    }
                }
            }

            return ret;
        }
    }
}
