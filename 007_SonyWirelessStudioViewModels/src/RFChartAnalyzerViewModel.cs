/*
 * Backs the analyzer chart screen on top of the shared chart base, supplying the analyzer manager,
 * its display setting and its sync-controls data, all resolved from the locators under the
 * analyzer key by the parameterless constructor. Opening files follows one path: the command sends
 * a file dialog message, passes the chosen names to the manager's open task, shows a progress
 * window bound to that task, and then turns known error codes into message boxes. Closing one or
 * all files asks the activity to save dirty content first and stops if that returns false. The
 * display-settings command disables itself once used and is re-enabled only by a closed message
 * that is not for the grapher.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ModelInterfaces.Constants;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// A view model of RF Chart Analyzer.
    /// </summary>
    public class RFChartAnalyzerViewModel : RFChartMainViewModel<IRFChartAnalyzerManager>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the RFChartAnalyzerViewModel class.
        /// </summary>
        public RFChartAnalyzerViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<IRFChartAnalyzerManager>(), Context.Instance.ViewModelLocator.GetInstance<IRFChartSyncControlsDataManager>(RFChartIdentificationKeys.Analyzer))
        {
        }

        /// <summary>
        /// Initializes a new instance of the RFChartAnalyzerViewModel class with the specified data.
        /// </summary>
        public RFChartAnalyzerViewModel(IRFChartAnalyzerManager manager, IRFChartSyncControlsDataManager syncControlsDataManager)
            : base(manager, Context.Instance.ModelLocator.GetInstance<IRFChartDisplaySetting>(RFChartIdentificationKeys.Analyzer), CreateMonitorViewModel, syncControlsDataManager)
        {
            // The registration holds this instance as recipient under the message token. Only a
            // closed message whose IsForGrapher is false re-enables DisplaySettingsCommand, so
            // closing the grapher's settings window leaves this command disabled.
            Messenger.Default.Register<OnClosedRFChartDisplaySettingViewMessage>(this, OnClosedRFChartDisplaySettingViewMessage.Token, message =>
            {
                if (!message.IsForGrapher)
                {
                    IsDisplaySettingsShown = false;
                }
            });
        }

        /// <summary>
        /// This is the factory handed to the base constructor, which calls it for every monitor the
        /// manager already has and for every monitor added later. The monitor is assigned after
        /// construction, and the result is returned as the base monitor view model type.
        /// </summary>
        private static RFChartMonitorViewModel CreateMonitorViewModel(IRFChartManager manager, IRFChartMonitor monitor)
        {
            var viewModel = new RFChartAnalyzerMonitorViewModel(manager);
            viewModel.Monitor = monitor;
            return viewModel;
        }

        #region Properties for RelayCommands

        /// <summary>
        /// This flag is the whole CanExecute state of DisplaySettingsCommand: it is set to true
        /// when the settings window is requested and reset to false by the closed-window message.
        /// It has no change notification of its own.
        /// </summary>
        private bool IsDisplaySettingsShown { get; set; }

        #endregion
        #region Commands

        /// <summary>
        /// Gets a command that will open some srd files.
        /// </summary>
        public System.Windows.Input.ICommand OpenCommand
        {
            get
            {
                // Each read of OpenCommand builds a new RelayCommand, so two reads return two
                // separate command instances. Its CanExecute simply forwards Manager.CanOpenFiles.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartAnalyzer/Open");

                        // Send returns the same message object; its Result and FileNames are read
                        // below once the dialog has been handled.
                        var openFileDialog = new OpenOpenFileDialogMessage().Do(x =>
                        {
                            // The filter takes the form description|patterns, and the patterns are
                            // separated by semicolons. Files with any of the four listed
                            // extensions are shown, and several can be picked because Multiselect
                            // is set.
                            x.Filter = "srd File (*.srd, *.srd2, *.srd3, *.srd4)|*.srd;*.srd2;*.srd3;*.srd4";
                        }).Do(x =>
                        {
                            x.Multiselect = true;
                        }).Do(x =>
                        {
                            x.InitialDirectory = Manager.GetDefaultOpenDirectory();
                        }).Send();

                        // A false Result, such as a dismissed dialog, returns before the manager
                        // is called, so no task is started and no progress window appears.
                        if (!openFileDialog.Result)
                        {
                            return;
                        }

                        // The manager receives every selected name in a single call and returns
                        // one task whose Result carries a code and an error list.
                        var task = Manager.OpenFiles(openFileDialog.FileNames);

                        // The progress window receives the task itself and the task's Status as
                        // its progress source. The task result is inspected only after this
                        // message has been sent.
                        new OpenProgressWindowMessage()
                            .Do(x =>
                            {
                                x.Task = task;
                            })
                            .Do(x =>
                            {
                                x.Title = ActivityTitle;
                            })
                            .Do(x =>
                            {
                                x.MessageText = "Now loading...";
                            })
                            .Do(x =>
                            {
                                x.ProgressSource = task.Status;
                            })
                            .Do(x =>
                            {
                                x.WaitInfo.WaitTime = 10;
                            })
                            .Send();

                        // Only the Error result code is handled here. The branches are checked in
                        // this fixed order, and only the first that matches shows a box, so a list
                        // holding both the upper-limit error and an open error shows only the
                        // limit message. An error list containing none of the three codes shows
                        // nothing.
                        if (task.Result.ResultCode == TaskResultCode.Error)
                        {
                            if (ErrorUtility.ErrorsContain(task.Result.Errors, RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.OpenFilesUpperLimitOver))
                            {
                                new OpenMessageBoxMessage()
                                    .Do(x =>
                                    {
                                        // This limit is stated in the text only; the real check is
                                        // made by the manager, which reports OpenFilesUpperLimitOver.
                                        x.MessageText = "The maximum number of files is 82.\nPlease delete the file that you registered when\nyou want to add a file.";
                                    })
                                    .Do(x =>
                                    {
                                        x.Caption = ActivityTitle;
                                    })
                                    .Do(x =>
                                    {
                                        x.Button = MessageBoxButton.OK;
                                    })
                                    .Do(x =>
                                    {
                                        x.Image = MessageBoxImage.Error;
                                    })
                                    .Send();
                            }
                            else if (ErrorUtility.ErrorsContain(task.Result.Errors, RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.OpenError))
                            {
                                // The text comes from the first error in the list, whichever error
                                // actually matched. If its AdditionalInfo is not a string, the
                                // "as" cast yields null and string.Format prints nothing after the
                                // newline.
                                IError error = task.Result.Errors.ElementAt(0);
                                new OpenMessageBoxMessage()
                                    .Do(x =>
                                    {
                                        x.MessageText = string.Format(
                                            "RF Chart Analyzer was not able to open this file.\n{0}",
                                            error.AdditionalInfo as string);
                                    })
                                    .Do(x =>
                                    {
                                        x.Caption = ActivityTitle;
                                    })
                                    .Do(x =>
                                    {
                                        x.Button = MessageBoxButton.OK;
                                    })
                                    .Do(x =>
                                    {
                                        x.Image = MessageBoxImage.Error;
                                    })
                                    .Send();
                            }
                            else if (ErrorUtility.ErrorsContain(task.Result.Errors, RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.FileAlreadyLoaded))
                            {
                                // As above, this uses the first error's AdditionalInfo, not the
                                // FileAlreadyLoaded error itself.
                                IError error = task.Result.Errors.ElementAt(0);
                                new OpenMessageBoxMessage()
                                    .Do(x =>
                                    {
                                        x.MessageText = string.Format(
                                            "This file is already loaded.\n{0}",
                                            error.AdditionalInfo as string);
                                    })
                                    .Do(x =>
                                    {
                                        x.Caption = ActivityTitle;
                                    })
                                    .Do(x =>
                                    {
                                        x.Button = MessageBoxButton.OK;
                                    })
                                    .Do(x =>
                                    {
                                        x.Image = MessageBoxImage.Error;
                                    })
                                    .Send();
                            }
                        }
                    },
                    () =>
                    {
                        // The button's enabled state is taken directly from the manager.
                        return Manager.CanOpenFiles;
                    });
            }
        }

        /// <summary>
        /// Gets a command that will close a file.
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartAnalyzer/Close");

                        // If there is no main monitor or it has no selected material, the
                        // null-conditional gives null and the command returns without closing
                        // anything.
                        var selectedMaterial = Manager.MainMonitor?.SelectedMaterial;

                        if (selectedMaterial == null)
                        {
                            return;
                        }

                        // The dirty check and any save run before closing; a false result leaves
                        // the selected file open.
                        if (RFChartAnalyzerActivity.SaveContentIfDirty(Manager, selectedMaterial) == false)
                        {
                            return;
                        }

                        // The manager closes whatever it currently holds as the selected file; the
                        // material fetched above is used only for the save step.
                        Manager.CloseSelectedFile();
                    },
                    () =>
                    {
                        return Manager.CanCloseSelectedFile;
                    });
            }
        }

        /// <summary>
        /// Gets a command that will close all files.
        /// </summary>
        public System.Windows.Input.ICommand CloseAllCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartAnalyzer/CloseAll");

                        // All dirty contents are offered for saving first, and a false result
                        // keeps every file open.
                        if (RFChartAnalyzerActivity.SaveAllContentsIfDirty(Manager) == false)
                        {
                            return;
                        }

                        Manager.CloseAllFiles();
                    },
                    () =>
                    {
                        return Manager.CanCloseAllFiles;
                    });
            }
        }

        /// <summary>
        /// Gets a command that will open the display settings window.
        /// </summary>
        public System.Windows.Input.ICommand DisplaySettingsCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartAnalyzer/DisplaySettings");

                        // The false argument marks the request as not for the grapher, which
                        // matches the IsForGrapher test in the constructor's closed-message
                        // handler.
                        Messenger.Default.Send(new OpenRFChartDisplaySettingWindowMessage(false), OpenRFChartDisplaySettingWindowMessage.Token);

                        // Setting the flag after sending makes CanExecute return false, so a
                        // second settings window cannot be requested while one is open.
                        IsDisplaySettingsShown = true;
                    },
                    () =>
                    {
                        return IsDisplaySettingsShown == false;
                    });
            }
        }

        #endregion

        /// <summary>
        /// This title is used here as the caption of the progress window and message boxes, and the
        /// base class uses it when it builds the save-all command.
        /// </summary>
        protected override string ActivityTitle
        {
            get { return RFChartAnalyzerActivity.Title; }
        }
    }
}
