/*
 * Presents the receiver channel's codec mode property as a selectable list. When the configuration
 * is online, each selection must first be confirmed in a Yes/No dialog. The SelectedIndex setter
 * only moves the index after a Yes. The device itself is written by SetValue, which blocks until
 * the change task ends and then either records the new index or logs an error. IsCanceled and
 * ChangingValue report the outcome of the last selection attempt. Offline, the selection goes
 * straight to the base class.
 */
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
    /// Codec mode source for Property List
    /// </summary>
    public class CodecModeSourceForPropertyList : DevicePropertyItemsSourceBase<CodecMode, CodecModeSourceItem>
    {
        /// <summary>
        /// Constructs a new instance of <see cref="CodecModeSourceForPropertyList"/> with specified <paramref name="receiverChannel"/>.
        /// </summary>
        /// <param name="receiverChannel">The receiver channel.</param>
        public CodecModeSourceForPropertyList( IReceiverChannel receiverChannel )
          : this( receiverChannel.GetProperty(RXPropertyIDs.CodecMode) as ISelectableDeviceProperty<CodecMode> )
        {
            // Runs after the chained constructor, which has already set CodecModeProperty and
            // Configuration. The check here rejects a channel whose codec mode property does not
            // implement ICodecModeProperty.
            ReceiverChannel = receiverChannel;
            CodecModeProperty = DeviceProperty as ICodecModeProperty;
            if (CodecModeProperty == null)
            {
                throw new ArgumentNullException( "CodecModeProperty" );
            }
            Configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
        }

        /// <summary>
        /// Holds the mode proposed by the last online SelectedIndex write. It is stored before the
        /// dialog, so it keeps that value even when the user declines or the mode gets no dialog.
        /// </summary>
        public CodecMode ChangingValue { get; set; } = CodecMode.NoFunction;

        /// <summary>
        /// Constructs a new instance of <see cref="CodecModeSourceForPropertyList"/> with specified <paramref name="deviceProperty"/>.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public CodecModeSourceForPropertyList( ISelectableDeviceProperty<CodecMode> deviceProperty )
            : base( deviceProperty, true )
        {
            CodecModeProperty = DeviceProperty as ICodecModeProperty;
            Configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
            // A property with no function gets a list holding only the NoFunction item.
            if (DeviceProperty.IsNoFunction)
            {
                UpdateItemsWithSingleItem( new CodecModeSourceItem( CodecMode.NoFunction ) );
            }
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
                // Both flags are cleared on every write, so they describe only the latest attempt.
                IsCanceled = false;
                IsFailed = false;

                // Offline, the base setter takes the index with no dialog, and ChangingValue is
                // not updated.
                if (!Configuration.OnlineMode)
                {
                    base.SelectedIndex = value;
                    return;
                }

                // The index is read as the numeric CodecMode value through a byte cast. Index 2
                // becomes (CodecMode)2, and an index of 256 wraps to 0.
                ChangingValue = (CodecMode)(byte)value;
                string message = null;

                switch (ChangingValue)
                {
                    case CodecMode.Mode1:
                        message = "Change the receiver's codec mode and send the setting to the transmitter.\nHowever, if Cross Remote does not link, will change only the receiver's codec mode setting.\nAre you sure?";
                        break;

                    case CodecMode.Mode2:
                        message = "Change the receiver's codec mode and send the setting to the transmitter.\nHowever, if Cross Remote does not link, will change only the receiver's codec mode setting.\nAre you sure?";
                        break;

                    case CodecMode.Mode3:
                        message = "Change the receiver's codec mode and send the setting to the transmitter.\nHowever, if Cross Remote does not link, will change only the receiver's codec mode setting.\nAre you sure?";
                        break;

                    case CodecMode.Mode4:
                        message = "Change the receiver's codec mode and send the setting to the transmitter.\nHowever, if Cross Remote does not link, will change only the receiver's codec mode setting.\nAre you sure?";
                        break;

                    // Any other mode shows no dialog, leaves the index unchanged and leaves
                    // IsCanceled false.
                    default:
                        return;
                }

                var caption = "Codec mode";
                // No is passed as the dialog's default result.
                var sendMessage = new OpenMessageBoxMessage( message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No );
                sendMessage.Send( OpenMessageBoxMessage.Token );

                switch (sendMessage.Result)
                {
                    case MessageBoxResult.Yes:
                        if (base.selectedIndex != value)
                        {
                            // The backing field is written directly instead of through the base
                            // setter, so only the change notification is raised here. The device
                            // itself is written by SetValue.
                            base.selectedIndex = value;
                            RaisePropertyChanged( "SelectedIndex" );
                        }
                        break;

                    default:
                        // Any answer other than Yes keeps the old index and sets IsCanceled.
                        IsCanceled = true;
                        break;
                }
            }
        }

        private IReceiverChannel ReceiverChannel { get; }

        private ICodecModeProperty CodecModeProperty { get; }

        private IConfiguration Configuration { get; }

        public bool IsCanceled { get; set; }

        public bool IsFailed { get; set; }

        /// <summary>
        /// Creates the item for the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override CodecModeSourceItem CreateItemFor( CodecMode value )
        {
            return new CodecModeSourceItem( value );
        }

        /// <summary>
        /// Creates the item builder for "No Function" item.
        /// </summary>
        /// <returns></returns>
        protected override CodecModeSourceItem CreateItemForNoFunction()
        {
            return new CodecModeSourceItem( CodecMode.NoFunction );
        }

        /// <summary>
        /// Gets the value for the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override CodecMode ValueFor( CodecModeSourceItem item )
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
        protected override bool ItemIsForValue( CodecModeSourceItem item, CodecMode value )
        {
            return item.Value == value;
        }

        /// <summary>
        /// Changes the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool SetValue( int value )
        {
            bool ret = false;
            // Uses the same numeric cast as the setter: the index is passed as the CodecMode to
            // write. WaitUntilDone blocks the calling thread until the task finishes.
            var task = (CodecModeProperty as IDevicePropertyAsyncEditor<CodecMode>).ChangeValue( (CodecMode)(byte)value, null );

            task.WaitUntilDone();
            // A result code other than Complete or Error returns false and changes nothing.
            if (task.Result.ResultCode == TaskResultCode.Complete)
            {
                ret = true;
                if (base.selectedIndex != value)
                {
                    base.selectedIndex = value;
                    RaisePropertyChanged( "SelectedIndex" );
                }
            }
            else if (task.Result.ResultCode == TaskResultCode.Error)
            {
                var errorBag = (CodecModeProperty as IGetErrorBag).GetErrorBag() as IErrorBagEditor;
                if (errorBag != null)
                {
                    // A generic error with code 1 in CommonError.Domain is added to the property's
                    // error bag, but only when that bag supports editing.
                    var adHocError = new Error( CommonError.Domain, 1 );
                    errorBag.Add( adHocError );
                }
                // On this path the index field is never set to value; the base class's
                // UpdateSelectedIndex is called instead.
                UpdateSelectedIndex();
            }

            return ret;
        }
    }
}
