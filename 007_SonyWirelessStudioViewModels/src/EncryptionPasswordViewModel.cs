using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
	/// <summary>
	/// Holds the dialog title, the entered password and whether the user confirmed.
	/// </summary>
	public class EncryptionPasswordViewModel : ViewModelBase
	{
		private string windowTitle;
		private string passwordString;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="titleString">Window title</param>
		/// <param name="preInputPassword">Preinput password</param>
		/// <return>None</return>
		public EncryptionPasswordViewModel(string titleString, string preInputPassword)
		{
			WindowTitle = titleString;
			IsOK = false;
			// A null pre-input becomes an empty string so the password is never null at
			// construction.
			passwordString = preInputPassword == null ? string.Empty : preInputPassword;
		}

		/// <summary>
		/// Window title
		/// </summary>
		public string WindowTitle
		{
			get { return windowTitle; }
			private set
			{
				this.windowTitle = value;

				// Setting the title also broadcasts it so the window can update its caption.
				Messenger.Default.Send<SetEncryptionPasswordWindowTitleMessage>(
					new SetEncryptionPasswordWindowTitleMessage(this.windowTitle),
					SetEncryptionPasswordWindowTitleMessage.Token);
			}
		}

		/// <summary>
		/// Password
		/// </summary>
		public string PasswordString
		{
			get
			{
				return this.passwordString;
			}
			set
			{
				this.passwordString = value;
			}
		}

		/// <summary>
		/// Whether or not the password has been entered
		/// </summary>
		public bool IsOK { get; set; }
	}
}
