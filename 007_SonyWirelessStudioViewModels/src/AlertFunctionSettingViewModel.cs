/*
 * Edits eight alert-function on/off settings for one or more receivers at once and writes the
 * result back to each receiver. The constructor wraps each receiver in an
 * AlertFunctionSettingSource and seeds every check box from the first source. Where the receivers
 * disagree on a setting, its check becomes null and its Is3State flag is set. The OK command runs
 * OnOK, which walks the receivers in a task shown in a progress window: a null check keeps each
 * receiver's own value, while true or false overwrites it. The check properties raise no change
 * notifications, so their current values are read when OK is pressed.
 */
using GalaSoft.MvvmLight.Messaging;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
	/// <summary>
	///    AlertFunctionSettingViewModel
	/// </summary>
	public class AlertFunctionSettingViewModel : ViewModelBase
	{
		/// <summary>
		///    RF low check state
		/// </summary>
		private System.Nullable<bool> rFLowCheck
            = false;

		/// <summary>
		///    RF over check state
		/// </summary>
		private System.Nullable<bool> rFOverCheck
            = false;

		/// <summary>
		///    QL low check state
		/// </summary>
		private System.Nullable<bool> qLLowCheck
            = false;

		/// <summary>
		///    AF peak check state
		/// </summary>
		private System.Nullable<bool> aFPeakCheck
            = false;

		/// <summary>
		///    transmitter battery low check state
		/// </summary>
		private System.Nullable<bool> transmitterBatteryLowCheck
            = false;

		/// <summary>
		///    encryption unmatch check state
		/// </summary>
		private System.Nullable<bool> encryptionUnmatchCheck
            = false;

		/// <summary>
		///    external word sync check state
		/// </summary>
		private System.Nullable<bool> externalWordSyncCheck
            = false;

		/// <summary>
		///    codec mode unmatch check state
		/// </summary>
		private System.Nullable<bool> codecModeUnmatchCheck
            = false;

		/// <summary>
		///    Initializes a new instance of the <see cref="AlertFunctionSettingViewModel" /> class.
		/// </summary>
		/// <param name="receivers"> receivers </param>
		/// <param name="selectedChannelsCount"> selectedChannels count</param>
		/// <exception cref="ArgumentNullException"> receivers </exception>
		public AlertFunctionSettingViewModel(List<IReceiver> receivers, int selectedChannelsCount)
		{
			// The list must also be non-empty: index 0 is read below, so an empty list passes this
			// check and then throws ArgumentOutOfRangeException.
			if (receivers == null)
			{
				throw new ArgumentNullException(nameof(receivers));
			}
            // ReceiverNames and AlertFunctionSettingSources are filled in receiver order, so
            // position i in each list refers to the same receiver.
            this.ReceiverNames = new List<string>();
            this.AlertFunctionSettingSources = new List<AlertFunctionSettingSource>();
            this.Receivers = receivers;

            foreach (IReceiver r in this.Receivers)
            {
                this.ReceiverNames.Add(r.Name);
                this.AlertFunctionSettingSources.Add(new AlertFunctionSettingSource(r));
            }

            // The first receiver's values become the initial state of every check box. The loops
            // below replace a value with null only where another receiver differs.
            AlertFunctionSettingSource firstSource = this.AlertFunctionSettingSources[0];

            this.SelectedChannelsCount = selectedChannelsCount;
            this.RFLowCheck = firstSource.RFLow;
            this.RFOverCheck = firstSource.RFOver;
            this.QLLowCheck = firstSource.QLLow;
            this.AFPeakCheck = firstSource.AFPeak;
            this.TransmitterBatteryLowCheck = firstSource.TransmitterBatteryLow;
            this.EncryptionUnmatchCheck = firstSource.EncryptionUnmatch;
            this.ExternalWordSyncCheck = firstSource.ExternalWordSync;
            this.CodecModeUnmatchCheck = firstSource.CodecModeUnmatch;
            this.CodecModeUnmatchVisible = firstSource.CodecModeUnmatchVisible;

            // Mixed-state detection stops scanning as soon as both a true and a false have been
            // seen. With RFLow values true, true, false, the third source sets hasFalse, so
            // RFLowIs3State becomes true and RFLowCheck becomes null. With true, true, true, the
            // check keeps the first source's true and the flag stays false.
            bool hasTrue = false, hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.RFLow)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.RFLowIs3State = true;
                    this.RFLowCheck = null;
                    break;
                }
            }

            // Both flags must be reset before each setting's scan; otherwise a value seen for
            // RFLow would count toward RFOver. Each of the seven loops below repeats the RFLow
            // scan for one other setting.
            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.RFOver)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.RFOverIs3State = true;
                    this.RFOverCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.QLLow)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.QLLowIs3State = true;
                    this.QLLowCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.AFPeak)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.AFPeakIs3State = true;
                    this.AFPeakCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.TransmitterBatteryLow)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.TransmitterBatteryLowIs3State = true;
                    this.TransmitterBatteryLowCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.EncryptionUnmatch)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.EncryptionUnmatchIs3State = true;
                    this.EncryptionUnmatchCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.ExternalWordSync)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.ExternalWordSyncIs3State = true;
                    this.ExternalWordSyncCheck = null;
                    break;
                }
            }

            hasTrue = false;
            hasFalse = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.CodecModeUnmatch)
                {
                    hasTrue = true;
                }
                else
                {
                    hasFalse = true;
                }

                if (hasTrue && hasFalse)
                {
                    this.CodecModeUnmatchIs3State = true;
                    this.CodecModeUnmatchCheck = null;
                    break;
                }
            }

            // Visibility uses an any-of rule rather than the mixed-state rule: the codec mode
            // check is shown if at least one receiver's source reports it as visible. This result
            // replaces the first-source value assigned above.
            bool codecModeUnmatchVisible = false;
            foreach (AlertFunctionSettingSource source in this.AlertFunctionSettingSources)
            {
                if (source.CodecModeUnmatchVisible)
                {
                    codecModeUnmatchVisible = true;
                    break;
                }
            }
            this.CodecModeUnmatchVisible = codecModeUnmatchVisible;
        }

        #region properties

        /// <summary>
        /// Gets the models.
        /// </summary>
        private List<IReceiver> Receivers { get; }

        /// <summary>
        /// Gets the alert function setting sources.
        /// </summary>
        private List<AlertFunctionSettingSource> AlertFunctionSettingSources { get; }

        /// <summary>
        /// Gets the selected channels count.
        /// </summary>
        private int SelectedChannelsCount { get; }

        /// <summary>
        /// Gets the receiver names.
        /// </summary>
        public List<string> ReceiverNames { get; }

		/// <summary>
		///    Gets or sets RFLow
		/// </summary>
		public System.Nullable<bool> RFLowCheck
        {
            // This is a plain backing-field accessor without PropertyChanged. Null here means the
            // receivers disagreed, and OnOK then keeps each receiver's own value. The other seven
            // check properties follow the same pattern.
            get
            {
                return this.rFLowCheck;
            }

            set
            {
                this.rFLowCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets rfOver
		/// </summary>
		public System.Nullable<bool> RFOverCheck
        {
            get
            {
                return this.rFOverCheck;
            }

            set
            {
                this.rFOverCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets qlLow
		/// </summary>
		public System.Nullable<bool> QLLowCheck
        {
            get
            {
                return this.qLLowCheck;
            }

            set
            {
                this.qLLowCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets afPeak
		/// </summary>
		public System.Nullable<bool> AFPeakCheck
        {
            get
            {
                return this.aFPeakCheck;
            }

            set
            {
                this.aFPeakCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets transmitterBatteryLow
		/// </summary>
		public System.Nullable<bool> TransmitterBatteryLowCheck
        {
            get
            {
                return this.transmitterBatteryLowCheck;
            }

            set
            {
                this.transmitterBatteryLowCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets encryptionUnmatch
		/// </summary>
		public System.Nullable<bool> EncryptionUnmatchCheck
        {
            get
            {
                return this.encryptionUnmatchCheck;
            }

            set
            {
                this.encryptionUnmatchCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets externalWordSync
		/// </summary>
		public System.Nullable<bool> ExternalWordSyncCheck
        {
            get
            {
                return this.externalWordSyncCheck;
            }

            set
            {
                this.externalWordSyncCheck = value;
            }
        }

		/// <summary>
		///    Gets or sets codecModeUnmatch
		/// </summary>
		public System.Nullable<bool> CodecModeUnmatchCheck
        {
            get
            {
                return this.codecModeUnmatchCheck;
            }

            set
            {
                this.codecModeUnmatchCheck = value;
            }
        }

        /// <summary>
        /// CodecMode情報の表示可否のフラグ
        /// </summary>
        public bool CodecModeUnmatchVisible { get; set; }
        #endregion
        #region Is3VisibilityFunction

        /// <summary>
        /// Whether the RF low setting differs among the receivers (three-state)
        /// </summary>
        public bool RFLowIs3State { get; set; }

        /// <summary>
        /// Whether the RF over setting differs among the receivers (three-state)
        /// </summary>
        public bool RFOverIs3State { get; set; }

        /// <summary>
        /// Whether the QL low setting differs among the receivers (three-state)
        /// </summary>
        public bool QLLowIs3State { get; set; }

        /// <summary>
        /// Whether the AF peak setting differs among the receivers (three-state)
        /// </summary>
        public bool AFPeakIs3State { get; set; }

        /// <summary>
        /// Whether the transmitter battery low setting differs among the receivers (three-state)
        /// </summary>
        public bool TransmitterBatteryLowIs3State { get; set; }

        /// <summary>
        /// Whether the encryption unmatch setting differs among the receivers (three-state)
        /// </summary>
        public bool EncryptionUnmatchIs3State { get; set; }

        /// <summary>
        /// Whether the external word sync setting differs among the receivers (three-state)
        /// </summary>
        public bool ExternalWordSyncIs3State { get; set; }

        /// <summary>
        /// Whether the codec mode unmatch setting differs among the receivers (three-state)
        /// </summary>
        public bool CodecModeUnmatchIs3State { get; set; }
        #endregion

        /// <summary>
        ///   Gets the OK command.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                // A new command is created on each read of OKCommand. The false argument is
                // MvvmLight's keepTargetAlive, and no can-execute delegate is given, so the
                // command is always executable.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info(@"@OPERATION Alert function setting/OK");
                        this.OnOK();
                    },
                    false);
            }
        }

        /// <summary>
        /// OKボタン押下時処理を行う
        /// </summary>
        private void OnOK()
        {
            // The progress window is driven through a message. The task, its progress source and a
            // status text source are attached here and handed over with OpenProgressWindowMessage.
            OpenProgressWindowMessage message = new OpenProgressWindowMessage();

            // The task is bound to the main window's dispatcher. Its body is the delegate assigned
            // to Task below, and it starts when Run is called.
            ConvenientBackgroundTask<bool> abortableTask = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);

            StringSource progressMessageSource = new StringSource();

            message.OwnerWindow = Application.Current.MainWindow;
            message.TitleSource = new StringSource() { Value = "Alert setting Change" };
            message.MessageSource = progressMessageSource;
            message.Task = abortableTask;
            message.ProgressSource = abortableTask.ProgressSource;

            // The Abort button is offered only when more than one channel is selected. With a
            // single channel, the message carries no Aborter.
            if (this.SelectedChannelsCount > 1)
            {
                message.Aborter = abortableTask;
                message.AbortCaption = "Abort";
            }

            // The count is captured before the task is defined, so every progress step divides by
            // the same denominator.
            int receiverCount = this.Receivers.Count;

            abortableTask.Task = progressControl =>
                                 {
                                     // Progress starts at zero and rises in equal steps, one per
                                     // receiver written.
                                     progressControl.Progress = 0.0;
                                     int count = 0;
                                     foreach (IReceiver receiver in this.Receivers)
                                     {
                                         // Abort is honoured only from the second receiver on, so
                                         // the first receiver is always written. For example, with
                                         // three receivers and abort requested before the first
                                         // write, the first is written, count becomes 1, and the
                                         // loop stops before the second.
                                         if (count >= 1 && abortableTask.IsAborted)
                                         {
                                             break;
                                         }

                                         // The status line in the progress window names the
                                         // receiver about to be written.
                                         progressMessageSource.Value = string.Format(@"Now setting {0} ...", receiver.Name);

                                         // A fresh source is built per receiver, so its values are
                                         // read at this point and can fill any setting left
                                         // indeterminate.
                                         AlertFunctionSettingSource source = new AlertFunctionSettingSource(receiver);

                                         // A null check keeps this receiver's own value, while
                                         // true or false is applied to every receiver. With
                                         // RFLowCheck null and receivers at true and false, each
                                         // keeps its own RFLow. With RFLowCheck false, RFLow is
                                         // turned off on both.
                                         bool rfLow = this.RFLowCheck == null ? source.RFLow : this.RFLowCheck.Value;
                                         bool rfOver = this.RFOverCheck == null ? source.RFOver : this.RFOverCheck.Value;
                                         bool QLLow = this.QLLowCheck == null ? source.QLLow : this.QLLowCheck.Value;
                                         bool AFPeak = this.AFPeakCheck == null ? source.AFPeak : this.AFPeakCheck.Value;
                                         bool transmitterBatteryLow = this.TransmitterBatteryLowCheck == null ? source.TransmitterBatteryLow : this.TransmitterBatteryLowCheck.Value;
                                         bool encryptionUnmatch = this.EncryptionUnmatchCheck == null ? source.EncryptionUnmatch : this.EncryptionUnmatchCheck.Value;
                                         bool externalWordSync = this.ExternalWordSyncCheck == null ? source.ExternalWordSync : this.ExternalWordSyncCheck.Value;
                                         bool codecModeUnmatch = this.CodecModeUnmatchCheck == null ? source.CodecModeUnmatch : this.CodecModeUnmatchCheck.Value;

                                         // All eight settings are written in one call, including
                                         // those carried over unchanged from the receiver.
                                         source.SetAllAlertFunction(rfLow, rfOver, QLLow, AFPeak, transmitterBatteryLow, encryptionUnmatch, externalWordSync, codecModeUnmatch);

                                         count++;
                                         // For example, with four receivers progress goes 0.25,
                                         // 0.5, 0.75 and 1.0.
                                         progressControl.Progress = (double)count / (double)receiverCount;
                                     }
                                     // A 300 ms pause follows any write before the task returns.
                                     // When no receiver was written, the task returns at once.
                                     if (count > 0)
                                     {
                                         Thread.Sleep(300);
                                     }
                                     // The result is true even after an abort, so callers must
                                     // read the abort state from IsAborted instead.
                                     return true;
                                 };

            abortableTask.Run();
            // The task is started before the progress window message is sent, so the window
            // receives a task that is already running.
            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            // The aborted notice depends on the receiver count rather than on
            // SelectedChannelsCount, which governs the Abort button. It appears only when
            // IsAborted is set at this point.
            if (receiverCount > 1 && abortableTask.IsAborted)
            {
                // The notice uses a Hand icon and a single OK button and is sent through the
                // default messenger, like the progress window.
                OpenMessageBoxMessage message2 = new OpenMessageBoxMessage("Aborted.", "Alert function", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                Messenger.Default.Send(message2, OpenMessageBoxMessage.Token);
            }
        }


        /// <summary>
        ///    log
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);


    }
}
