/*
 * Checks whether transmitter settings can be loaded through one receiver channel and records the
 * outcome in the shared LoadSettingsTXPrepareResult that the load process reads afterwards. It
 * requires DwtInformationCheck to be set by earlier code, and it sets DwtCheck and LinkCheck from
 * the channel's remote-control status. In a batch load it also puts a linked transmitter to sleep.
 * It returns Complete only when remote control is on and the link is up.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingsPrepareTXProcess
    {
        private bool isAborted;

        internal LoadSettingsPrepareTXProcess(IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings, LoadSettingsTXPrepareResult txPrepareResult, bool singleLoadSettings)
        {
            if (receiverChannel == null) throw new ArgumentNullException("receiverChannel");
            if (transmitterSettings == null) throw new ArgumentNullException("transmitterSettings");
            if (txPrepareResult == null) throw new ArgumentNullException("txPrepareResult");

            this.ReceiverChannel = receiverChannel;
            this.TransmitterSettings = transmitterSettings;

            this.TXPrepareResult = txPrepareResult;
            this.SingleLoadSettings = singleLoadSettings;
        }

        private bool IsAborted
        {
            get { lock (this) return this.isAborted; }
            set { lock (this) this.isAborted = value; }
        }

        private IReceiverChannel ReceiverChannel { get; set; }

        private ITransmitterSettings TransmitterSettings { get; set; }

        private LoadSettingsTXPrepareResult TXPrepareResult { get; set; }

        private bool SingleLoadSettings { get; set; }

        private static int CommandInterval
        {
            get { return 10; }
        }

        public TaskResultCode Execute()
        {
            Log.InfoFormat("Enter {0}", this.ReceiverChannel);
            TaskResultCode ret = InternalExecute();
            Log.InfoFormat("Leave {0}", ret);
            return ret;
        }

        private TaskResultCode InternalExecute()
        {

            #region チェック

            // A null value means the information check never ran; in that case DwtCheck and
            // LinkCheck are left untouched.
            if (!this.TXPrepareResult.DwtInformationCheck.HasValue)
            {
                Log.Debug("DwtInformation not checked");
                return TaskResultCode.Error;
            }

            // DwtCheck is true only when the receiver is in remote-control mode and the earlier information
            // check passed; the load step returns Failure unless this is set to true.
            this.TXPrepareResult.DwtCheck = ((this.ReceiverChannel.Status.RmStatus.Setting == RMSetting.On) && this.TXPrepareResult.DwtInformationCheck.Value);
            if (!this.TXPrepareResult.DwtCheck.Value)
            {
                Log.Debug("DwtCheck=false");
                // The failure is recorded on the TransmitterType property so that it shows against
                // this channel.
                this.ReceiverChannel.AddErrorToProperty(TXPropertyIDs.TransmitterType, ErrorConstants.UndefinedError);
                return TaskResultCode.Error;
            }

            // Remote control being on is not enough: with no link, LinkCheck is set to false and
            // the result is Error.
            if (this.ReceiverChannel.Status.RmStatus.Setting == RMSetting.On && this.ReceiverChannel.Status.RmStatus.IsLink)
            {
                // In a batch load the transmitter is put to sleep here, and the load step wakes it
                // again; Busy is not logged as an error.
                if (!this.SingleLoadSettings)
                {
                    var result = LoadSettingsUtility.LoadDevicePropertySetting(this.ReceiverChannel, TXPropertyIDs.PowerSave, PowerSave.Sleep);
                    if (result.IsFailure() && !result.Errors.Is(CommonError.Code.Busy))
                    {
                        Log.Error("Changing PowerSave to Sleep failed");
                    }
                }

                this.TXPrepareResult.LinkCheck = true;
                Log.Debug("LinkCheck=true");

                // A short pause so that the next command to the channel does not follow the sleep
                // command immediately.
                Thread.Sleep(CommandInterval);
                return TaskResultCode.Complete;
            }
            else
            {
                this.TXPrepareResult.LinkCheck = false;
                Log.Debug("LinkCheck=false");
                return TaskResultCode.Error;
            }

            #endregion チェック
        }

        public void Abort()
        {
            this.IsAborted = true;
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
