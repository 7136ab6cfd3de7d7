using System.Windows;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Asks for the administrator password before the locked settings are changed
    /// (PasswordConfirmationViewModel, which closes the window).
    /// </summary>
    public partial class PasswordConfirmationWindow : WindowBase
    {
        public PasswordConfirmationWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so its text is handed to the view-model here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is PasswordConfirmationViewModel viewModel)
            {
                viewModel.InputPassword = this.passwordBox.Password;
            }
        }
    }
}
