/*
 * Holds the eight alert checks for a list of portable base units and writes them back to each unit
 * when OK runs. The constructor reads every unit through an AlertFunctionSettingSource and, per
 * check, either takes the value all units share or marks the check three-state with a null value.
 * OKCommand calls OnOK, which starts a background task that builds a fresh source per unit and
 * writes all eight checks, putting a null back to that unit's current value, then sends a progress
 * window message for the task. After that send returns, an aborted run over more than one unit is
 * reported in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The alert function setting of the selected portable base units: the same checks as the receivers'
    /// AlertFunctionSettingViewModel. A check on which the units disagree starts three-state (null), and a null
    /// check leaves each unit's own setting as it is on OK.
    /// </summary>
    public class PBAlertFunctionSettingViewModel : ViewModelBase
    {
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        public PBAlertFunctionSettingViewModel(List<IPortableBaseUnit> portableBaseUnits, int selectedChannelsCount)
        {
            if (portableBaseUnits == null)
            {
                throw new ArgumentNullException(nameof(portableBaseUnits));
            }

            this.PortableBaseUnits = portableBaseUnits;
            this.SelectedChannelsCount = selectedChannelsCount;
            // Names are captured once; renaming a unit later does not change this list.
            this.PortableBaseUnitNames = portableBaseUnits.Select(x => x.Name).ToList();
            // These sources serve only to read starting values; OnOK builds new ones so it writes
            // against each unit's state at OK time.
            var sources = portableBaseUnits.Select(x => new AlertFunctionSettingSource(x)).ToList();

            // Units giving RFLow true, false, true produce Distinct {true, false}, count 2, so the
            // check is null and three-state; units that are all true give count 1 and the first
            // unit's true.
            bool? Check(Func<AlertFunctionSettingSource, bool> flag, out bool is3State)
            {
                is3State = sources.Select(flag).Distinct().Count() > 1;
                // With no units, Distinct is empty so is3State is false, and the Count test
                // returns null instead of reading sources[0], which would throw.
                return is3State || sources.Count == 0 ? (bool?)null : flag(sources[0]);
            }

            // One out variable serves all eight checks, so each Is3State property must be assigned
            // right after its own Check call, before the next call overwrites it.
            bool is3State;
            this.RFLowCheck = Check(x => x.RFLow, out is3State);
            this.RFLowIs3State = is3State;
            this.RFOverCheck = Check(x => x.RFOver, out is3State);
            this.RFOverIs3State = is3State;
            this.QLLowCheck = Check(x => x.QLLow, out is3State);
            this.QLLowIs3State = is3State;
            this.AFPeakCheck = Check(x => x.AFPeak, out is3State);
            this.AFPeakIs3State = is3State;
            this.TransmitterBatteryLowCheck = Check(x => x.TransmitterBatteryLow, out is3State);
            this.TransmitterBatteryLowIs3State = is3State;
            this.EncryptionUnmatchCheck = Check(x => x.EncryptionUnmatch, out is3State);
            this.EncryptionUnmatchIs3State = is3State;
            this.ExternalWordSyncCheck = Check(x => x.ExternalWordSync, out is3State);
            this.ExternalWordSyncIs3State = is3State;
            this.CodecModeUnmatchCheck = Check(x => x.CodecModeUnmatch, out is3State);
            this.CodecModeUnmatchIs3State = is3State;
            // True if any unit shows the codec-mode check, not only when all do.
            this.CodecModeUnmatchVisible = sources.Any(x => x.CodecModeUnmatchVisible);
        }

        private List<IPortableBaseUnit> PortableBaseUnits { get; }

        private int SelectedChannelsCount { get; }

        public List<string> PortableBaseUnitNames { get; }

        public bool? RFLowCheck { get; set; }

        public bool? RFOverCheck { get; set; }

        public bool? QLLowCheck { get; set; }

        public bool? AFPeakCheck { get; set; }

        public bool? TransmitterBatteryLowCheck { get; set; }

        public bool? EncryptionUnmatchCheck { get; set; }

        public bool? ExternalWordSyncCheck { get; set; }

        public bool? CodecModeUnmatchCheck { get; set; }

        public bool CodecModeUnmatchVisible { get; }

        public bool RFLowIs3State { get; }

        public bool RFOverIs3State { get; }

        public bool QLLowIs3State { get; }

        public bool AFPeakIs3State { get; }

        public bool TransmitterBatteryLowIs3State { get; }

        public bool EncryptionUnmatchIs3State { get; }

        public bool ExternalWordSyncIs3State { get; }

        public bool CodecModeUnmatchIs3State { get; }

        /// <summary>
        /// A new RelayCommand is built on every get; the false is MvvmLight's keepTargetAlive
        /// argument, and with no CanExecute the command is always enabled.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info(@"@OPERATION PB Alert function setting/OK");
                        this.OnOK();
                    },
                    false);
            }
        }

        /// <summary>
        /// Writes the checks to every unit in a background task shown in the progress window (abortable between
        /// units when more than one channel is selected).
        /// </summary>
        private void OnOK()
        {
            // The task uses the main window's dispatcher, so Application.Current.MainWindow must
            // be set when OK runs.
            var task = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);
            var progressMessageSource = new StringSource();
            var message = new OpenProgressWindowMessage
            {
                OwnerWindow = Application.Current.MainWindow,
                TitleSource = new StringSource() { Value = "Alert setting Change" },
                MessageSource = progressMessageSource,
                Task = task,
                ProgressSource = task.ProgressSource,
            };
            // Abort is offered only for more than one selected channel; otherwise Aborter stays
            // null.
            if (this.SelectedChannelsCount > 1)
            {
                message.Aborter = task;
                message.AbortCaption = "Abort";
            }

            // Captured once and used both for the progress fraction and for the abort report after
            // the window.
            int unitCount = this.PortableBaseUnits.Count;
            task.Task = progressControl =>
            {
                progressControl.Progress = 0.0;
                int count = 0;
                foreach (var unit in this.PortableBaseUnits)
                {
                    // Abort is honored only between units, never before the first, so once the
                    // loop starts at least one unit is written.
                    if (count >= 1 && task.IsAborted)
                    {
                        break;
                    }

                    progressMessageSource.Value = string.Format(@"Now setting {0} ...", unit.Name);
                    var source = new AlertFunctionSettingSource(unit);
                    // A null, three-state check falls back to this unit's current value, so units
                    // that disagreed keep their own setting.
                    source.SetAllAlertFunction(
                        this.RFLowCheck ?? source.RFLow,
                        this.RFOverCheck ?? source.RFOver,
                        this.QLLowCheck ?? source.QLLow,
                        this.AFPeakCheck ?? source.AFPeak,
                        this.TransmitterBatteryLowCheck ?? source.TransmitterBatteryLow,
                        this.EncryptionUnmatchCheck ?? source.EncryptionUnmatch,
                        this.ExternalWordSyncCheck ?? source.ExternalWordSync,
                        this.CodecModeUnmatchCheck ?? source.CodecModeUnmatch);
                    count++;
                    // Three units give 1/3, 2/3, then 1.0; the division runs only inside the loop,
                    // so unitCount is never zero here.
                    progressControl.Progress = (double)count / unitCount;
                }

                if (count > 0)
                {
                    // A 300 ms pause only after at least one unit was written; with an empty list
                    // the task returns at once.
                    Thread.Sleep(300);
                }

                return true;
            };

            // The task is started before the window message is sent.
            task.Run();
            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            // Reported only for more than one unit, since a single unit is always written before
            // IsAborted is checked.
            if (unitCount > 1 && task.IsAborted)
            {
                new OpenMessageBoxMessage("Aborted.", "Alert function", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK).Send();
            }
        }
    }
}
