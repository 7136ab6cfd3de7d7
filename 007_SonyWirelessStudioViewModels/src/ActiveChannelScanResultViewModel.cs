/*
 * Holds one row of an active-channel scan result (channel, frequency and transmitter name strings)
 * and records which of three buttons the user pressed: OK, Continue or Cancel. The constructor
 * fills the three display strings through their setters. Each command, when executed, writes an
 * operation log entry and then stores its choice in UserAction. Every property accessor locks on
 * the instance, so a thread reading UserAction while another thread sets it sees a whole value.
 */
using System.Reflection;
using Sony.WirelessStudio.ViewModels.Utilities;
using log4net;

namespace Sony.WirelessStudio.ViewModels
{
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.CommandWpf;
	using System.Windows.Input;

	/// <summary>
	/// ActiveChannelScanResultViewModel
	/// </summary>
	public class ActiveChannelScanResultViewModel : ViewModelBase
	{
		/// <summary>
		/// CH
		/// </summary>
		private string cH = "";

		/// <summary>
		/// Frequency
		/// </summary>
		private string frequency = "";

		/// <summary>
		/// TX name
		/// </summary>
		private string tXName = "";

		/// <summary>
        /// sets the autoscanning user action
        /// </summary>
        private ActiveChannelScanUserAction userAction;

        /// <summary>
		/// Initializes a new instance of the ActiveChannelScanResultViewModel class.
		/// </summary>
		public ActiveChannelScanResultViewModel(string ch, string frequency, string txName)
		{
            // Assigning through the properties rather than the fields means each non-empty value
            // raises PropertyChanged, even during construction. An empty string equals the field
            // default and raises nothing.
            this.CH = ch;
            this.Frequency = frequency;
            this.TXName = txName;
        }

        /// <summary>
        /// user action
        /// </summary>
        public ActiveChannelScanUserAction UserAction
        {
            get
            {
                // The getter and setter take the same instance lock, so a read never interleaves
                // with a write from another thread.
                lock (this)
                {
                    return this.userAction;
                }
            }

            set
            {
                lock (this)
                {
                    // Unlike the three display properties, this setter raises no PropertyChanged,
                    // so a binding on UserAction will not update. The chosen action has to be read
                    // directly from the property.
                    if (this.userAction != value)
                    {
                        this.userAction = value;
                    }
                }
            }
        }

        /// <summary>
		/// Gets or sets CH
		/// </summary>
		public string CH
		{
            get
            {
                lock (this)
                {
                    return this.cH;
                }
            }

            set
            {
                lock (this)
                {
                    // The equality check suppresses PropertyChanged when the current string is
                    // assigned again. When the value does change, the event is raised while the
                    // lock is still held.
                    if (this.cH != value)
                    {
                        this.cH = value;
                        this.RaisePropertyChanged(nameof(this.CH));
                    }
                }
            }
        }

        /// <summary>
		/// Gets or sets Freq
		/// </summary>
		public string Frequency
        {
            get
            {
                lock (this)
                {
                    return this.frequency;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.frequency != value)
                    {
                        this.frequency = value;
                        this.RaisePropertyChanged(nameof(this.Frequency));
                    }
                }
            }
        }

        /// <summary>
		/// Gets or sets TX name
		/// </summary>
		public string TXName
        {
            get
            {
                lock (this)
                {
                    return this.tXName;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.tXName != value)
                    {
                        this.tXName = value;
                        this.RaisePropertyChanged(nameof(this.TXName));
                    }
                }
            }
        }

        /// <summary>
		/// Gets active channel scan result OK command.
		/// </summary>
		public ICommand ActiveChannelScanResultOK
        {
            get
            {
                // A new RelayCommand is built on each get, so every binding read yields a separate
                // command object. Its can-execute delegate returns true, so the button is never
                // disabled. The false argument is MvvmLight's keepTargetAlive, so the command
                // holds its action target weakly.
                return new RelayCommand(
                    () =>
                    {
                        // The log entry is written first and the choice stored second; the
                        // Continue and Cancel commands below follow the same order with their own
                        // labels.
                        LogOP.Info("@OPERATION Active Channel/OK");
                        this.UserAction = ActiveChannelScanUserAction.OK;
                    },
                    () => true,
                    false);
            }
        }

        /// <summary>
		/// Gets active channel scan result continue command.
		/// </summary>
		public ICommand ActiveChannelScanResultContinue
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Active Channel/Continue");
                        this.UserAction = ActiveChannelScanUserAction.Continue;
                    },
                    () => true,
                    false);
            }
        }

        /// <summary>
		/// Gets active channel scan result cancel command.
		/// </summary>
		public ICommand ActiveChannelScanResultCancel
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Active Channel/Cancel");
                        this.UserAction = ActiveChannelScanUserAction.Cancel;
                    },
                    () => true,
                    false);
            }
        }

        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
