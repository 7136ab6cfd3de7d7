using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Asks for the administrator password before the locked settings can be changed. The caller sets
    /// DwlNcPassword and reads PasswordConfirmationEndMode after the window has closed.
    /// </summary>
    public class PasswordConfirmationViewModel : ViewModelBase
    {
        /// <summary>
        /// The administrator password that the entry must match.
        /// </summary>
        public string DwlNcPassword { get; set; }

        /// <summary>
        /// The password that the user entered.
        /// </summary>
        public string InputPassword { get; set; }

        /// <summary>
        /// True once the entered password has matched.
        /// </summary>
        public bool PasswordConfirmationEndMode { get; private set; }

        /// <summary>
        /// Checks the entry: a match closes the window with DialogResult true, a mismatch shows an error and keeps
        /// it open. No password set and nothing entered count as a match.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    if ((this.InputPassword ?? string.Empty) != (this.DwlNcPassword ?? string.Empty))
                    {
                        new OpenMessageBoxMessage().MakeSimpleError()
                            .MessageText("The password is incorrect.")
                            .Caption(window?.Title)
                            .OwnerWindow(window)
                            .Send();
                        return;
                    }

                    this.PasswordConfirmationEndMode = true;
                    new CloseWindowMessage(window) { DialogResult = true }.Send();
                });
            }
        }
    }
}
