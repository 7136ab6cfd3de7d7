/*
 * Turns a pairing task's Status into the progress window's message text, and announces a new Value
 * whenever the task reports a Status change. The constructor starts observing the task and Cleanup
 * stops it, so Cleanup should be called once the window is done with this source, or the
 * observation set up here stays in place.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The progress window's message while a pairing runs: it follows the pairing task's Status.
    /// </summary>
    internal class PairingStatusSource : ObservableObject, IStringSource, ICleanup
    {
        public PairingStatusSource(IPairingTask pairingTask)
        {
            this.PairingTask = pairingTask;
            PropertyChangedEventHelper.Observe(this.PairingTask, this.PairingTask_PropertyChanged);
        }

        public string Value
        {
            get
            {
                // Any status other than the three listed yields an empty message rather than an
                // error.
                switch (this.PairingTask.Status)
                {
                    case PairingStatus.Pairing:
                        return "Pairing...";
                    case PairingStatus.GettingInformation:
                        return "Getting information...";
                    case PairingStatus.Finished:
                        return "Finished.";
                    default:
                        return string.Empty;
                }
            }
        }

        private IPairingTask PairingTask { get; }

        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.PairingTask, this.PairingTask_PropertyChanged);
        }

        private void PairingTask_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Status change can alter Value, so the task's other property changes are
            // ignored.
            if (e.PropertyName == "Status")
            {
                this.RaisePropertyChanged(nameof(this.Value));
            }
        }
    }
}
