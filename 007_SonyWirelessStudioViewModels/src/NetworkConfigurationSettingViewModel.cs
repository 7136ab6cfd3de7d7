using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.ViewCommon;
using System;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// ViewModel for network configuration settings.
    /// </summary>
    public class NetworkConfigurationSettingViewModel : ViewModelBase, IDialogInteractionGuest
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkConfigurationSettingViewModel"/> class.
        /// </summary>
        public NetworkConfigurationSettingViewModel()
        {
            DWX = new DWXNetworkConfigurationSettingViewModel();
            Dante = new DanteNetworkConfigurationSettingViewModel();
        }

        /// <summary>
        /// Gets DWX ViewModel.
        /// </summary>
        public DWXNetworkConfigurationSettingViewModel DWX { get; }
        /// <summary>
        /// Gets Dante ViewModel.
        /// </summary>
        public DanteNetworkConfigurationSettingViewModel Dante { get; }

        /// <summary>
        /// Gets a command that is invoked when OK button is clicked.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    IDialogInteractionHost host;
                    // The host is resolved before committing, so a host already collected leaves
                    // only the close skipped.
                    host = _dialogInteractionHost.TryGetTarget(out host) ? host : null;
                    if (!PrepareCommit()) return;
                    Commit();
                    host?.CloseDialog(true);
                });
            }
        }

        /// <summary>
        /// Prepare commit.
        /// </summary>
        /// <returns></returns>
        public bool PrepareCommit()
        {
            // Both pages are always prepared, without short-circuit, so each can report its own
            // problems before either commits.
            var dwx = DWX.PrepareCommit();
            var dante = Dante.PrepareCommit();
            return dwx && dante;
        }

        /// <summary>
        /// Commit configuration settings.
        /// </summary>
        public void Commit()
        {
            DWX.Commit();
            Dante.Commit();
        }

        /// <summary>
        /// A shared empty reference stands for no host, so the field is never null.
        /// </summary>
        private static readonly WeakReference<IDialogInteractionHost> DialogInteractionHostNull =
            new WeakReference<IDialogInteractionHost>(null);

        private WeakReference<IDialogInteractionHost> _dialogInteractionHost = DialogInteractionHostNull;

        /// <summary>
        /// Invited as a guest of a dialog.
        /// </summary>
        /// <param name="host">New host.</param>
        public void Invite(IDialogInteractionHost host)
        {
            _dialogInteractionHost = new WeakReference<IDialogInteractionHost>(host);
        }

        /// <summary>
        /// Exited as a guest of a dialog.
        /// </summary>
        /// <param name="host">Leaving host.</param>
        public void Exit(IDialogInteractionHost host)
        {
            // Dante editing ends on every exit, even when the host is not the current one.
            Dante.EndEdit();

            IDialogInteractionHost weak;
            if (!_dialogInteractionHost.TryGetTarget(out weak)) return;
            // Only the host that invited this guest can clear it; a different leaving host leaves
            // the reference in place.
            if (ReferenceEquals(host, weak)) _dialogInteractionHost = DialogInteractionHostNull;
        }
    }
}
