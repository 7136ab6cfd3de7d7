using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Shows the settings of one device and saves them to a file (SaveSingleSettingsViewModel) or
    /// loads them into the device (LoadSingleSettingsViewModel).
    /// </summary>
    public partial class SaveOrLoadSingleSettingsWindow : WindowBase
    {
        public SaveOrLoadSingleSettingsWindow()
        {
            this.InitializeComponent();

            // The view-model sends the title ("Save..." or "Load...") while it is built.
            Messenger.Default.Register<SetSaveOrLoadSingleSettingsWindowTitleMessage>(this, SetSaveOrLoadSingleSettingsWindowTitleMessage.Token, message => this.SetWindowTitle(message.TitleString));
            this.DataContextChanged += (s, e) => this.buttonExecute.Content = (this.DataContext as SaveOrLoadSingleSettingsViewModel)?.ForLoad == true ? "Load" : "Save";
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            CleanupUtility.Cleanup(this.DataContext);
            base.OnClosed(e);
        }

        private void ButtonExecute_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SaveSingleSettingsViewModel saveViewModel)
            {
                var message = new OpenSaveFileDialogMessage
                {
                    Title = this.Title,
                    Filter = saveViewModel.FilterForSave,
                    FileName = saveViewModel.DefaultFileNameForSave,
                    InitialDirectory = saveViewModel.InitialDirectoryForSave,
                    CreateInitialDirectoryIfNotExist = true,
                };
                Messenger.Default.Send(message, OpenSaveFileDialogMessage.Token);
                if (!message.Result)
                {
                    return;
                }

                saveViewModel.Execute(message.FileName);
            }
            else if (this.DataContext is LoadSingleSettingsViewModel loadViewModel)
            {
                // The view-model asks for confirmation and loads; the window closes in any case.
                loadViewModel.Execute();
            }

            this.DialogResult = true;
        }
    }
}
