/*
 * Turns view-model messages into windows and dialogs. The constructor registers one handler per
 * message type on the shared MVVM Light messenger, each keyed by that message's Token. Each
 * handler builds a window, wires a view model from the injected service locator or from message
 * fields, shows the window, and writes any results back onto the message object. Messenger.Send
 * runs handlers synchronously, so a sender reads those results as soon as Send returns. Most
 * handlers take the owner from the message, from DecideOwnerWindowInCurrentWindows or from the
 * main window. Before the channel plan adviser opens, TryToUpdateTargetBandItems may ask the user
 * and clear CPA data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Microsoft.Win32;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ModelInterfaces.Constants;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Views;
using Sony.WirelessStudio.Views.ChannelPlanAdviser;
using Sony.WirelessStudio.Views.Utilities;
using Xceed.Wpf.AvalonDock.Controls;
using Application = System.Windows.Application;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// Every registration below uses this instance as the recipient, so a single
    /// Messenger.Default.Unregister(this) call would remove all of them together.
    /// </summary>
    class MessageRecipient
    {
        /// <summary>
        /// One logger is shared by all instances and named after the declaring type found through
        /// reflection. It records the chosen owner windows and any failure to create a directory.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public MessageRecipient(IServiceLocator modelLocator)
        {
            // Null is rejected up front because many handlers resolve services from ModelLocator
            // only when their message arrives, where a null would fail far from its cause.
            if (modelLocator == null) throw new ArgumentNullException("modelLocator");
            ModelLocator = modelLocator;

            // I don't know why, but it doesn't work if we remove parenthesises of lambda expresion to argument of method XXXMessageHelper.Register~.
            // Therefore we cannot avoid StyleCop warning, anyway we suppress it.
#pragma warning disable SA1501 // Statement should not be on a single line
            #region ウィンドウクローズ(CloseWindowMessage)を処理
            Messenger.Default.Register<CloseWindowMessage>(
                this,
                CloseWindowMessage.Token,
                message =>
                {
                    // WPF throws InvalidOperationException when DialogResult is set on a window
                    // that was not opened as a dialog, so this message suits modal windows only.
                    // Setting DialogResult on a modal window already closes it, so the Close call
                    // after it has no further effect there.
                    message.Window.DialogResult = message.DialogResult;
                    message.Window.Close();
                });
            #endregion

            #region Messageボックス(OpenMessageBoxMessage)を処理
            Messenger.Default.Register<OpenMessageBoxMessage>(
                this,
                OpenMessageBoxMessage.Token,
                message =>
                {
                    Window ownerWindow;
                    // Modeless boxes fall back straight to the main window. Modal boxes search the
                    // open windows, optionally skipping floating panes, so the blocking box sits
                    // over the window the user is working in.
                    if (message.Modeless)
                    {
                        ownerWindow = message.OwnerWindow ?? Application.Current.MainWindow;
                    }
                    else
                    {
                        ownerWindow = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows(message.FloatingWindowCanBeOwner);
                    }

                    // The null-conditional skips ToLogString when there is no owner, and the log
                    // line then shows an empty value.
                    Log.InfoFormat("OpenMessageBox: Owner = {0}", ownerWindow?.ToLogString());

                    // messageBoxData stays null when the message has no DetailInfo or no Items,
                    // and the box is then built without any detail data.
                    GenericMessageBoxData messageBoxData = null;
                    var detailItems = new List<GenericMessageBoxDetailItem>();
                    if (message.DetailInfo?.Items != null)
                    {
                        // Rows are numbered from 1 in enumeration order: three items get Number 1,
                        // 2 and 3.
                        int number = 1;
                        foreach (var item in message.DetailInfo.Items)
                        {
                            detailItems.Add(new GenericMessageBoxDetailItem
                            {
                                Number = number,
                                Description1 = item.Description1,
                                Description2 = item.Description2,
                            });
                            number++;
                        }

                        // An empty Items list still creates data, but DetailEnabled is true only
                        // when at least one row exists, so the detail part is disabled.
                        messageBoxData = new GenericMessageBoxData(detailItems)
                        {
                            DetailEnabled = detailItems != null && detailItems.Count() > 0,
                            Description1Title = message.DetailInfo.Description1Title,
                            Description2Title = message.DetailInfo.Description2Title,
                        };
                    }

                    // The caption falls back to the owner's title, then to an empty string. For
                    // example, a null Caption with an owner titled "Main" shows "Main".
                    var window = new GenericMessageBoxWindow(
                        ownerWindow,
                        message.Caption ?? ownerWindow?.Title ?? string.Empty,
                        message.MessageText,
                        message.Button,
                        message.Image,
                        message.DefaultResult,
                        message.CustomButtonCaptions,
                        messageBoxData);

                    // Only the modal path writes Result. For a modeless box, Show returns at once
                    // and Result keeps whatever value the message already held.
                    if (message.Modeless)
                    {
                        window.Show();
                    }
                    else
                    {
                        window.ShowDialogEx();
                        // Result is read from the window after ShowDialogEx returns, so it holds
                        // the button the user finally chose.
                        message.Result = window.Result;
                    }
                });
            #endregion

            #region ファイルを開くダイアログ(OpenOpenFileDialogMessage)を処理
            Messenger.Default.Register<OpenOpenFileDialogMessage>(
                this,
                OpenOpenFileDialogMessage.Token,
                message =>
                {
                    // This is the WPF file dialog from Microsoft.Win32. All settings are copied
                    // from the message before the directory step, so the dialog opens on the
                    // folder once it has been created.
                    var dialog = new Microsoft.Win32.OpenFileDialog();
                    dialog.Title = message.Title;
                    dialog.InitialDirectory = message.InitialDirectory;
                    dialog.Filter = message.Filter;
                    dialog.Multiselect = message.Multiselect;

                    // The directory is created only when a path was given, the sender asked for
                    // creation and the folder is missing; the && chain short-circuits so
                    // CreateDirectory never runs for an existing folder. An error is logged when
                    // the returned info reports that the folder does not exist, and the dialog
                    // opens either way.
                    if (message.InitialDirectory != null
                        && message.CreateInitialDirectoryIfNotExist
                        && !Directory.Exists(message.InitialDirectory)
                        && !Directory.CreateDirectory(message.InitialDirectory).Exists)
                    {
                        Log.ErrorFormat("Creating directory failed {0}", message.InitialDirectory);
                    }

                    var result = dialog.ShowDialog();
                    // ShowDialog returns bool?; a null counts as false, so Result is true only
                    // when the user confirmed.
                    message.Result = result.GetValueOrDefault();
                    // FileName and FileNames are copied back whatever Result is, so callers check
                    // Result before using them.
                    message.FileName = dialog.FileName;
                    message.FileNames = dialog.FileNames;
                });
            #endregion

            #region ファイル保存ダイアログ(OpenSaveFileDialogMessage)を処理
            Messenger.Default.Register<OpenSaveFileDialogMessage>(
                this,
                OpenSaveFileDialogMessage.Token,
                message =>
                {
                    // This follows the same flow as the open dialog without multi-select. The
                    // suggested FileName goes in, and the chosen name comes back in the same
                    // message property.
                    var dialog = new Microsoft.Win32.SaveFileDialog();
                    dialog.Title = message.Title;
                    dialog.InitialDirectory = message.InitialDirectory;
                    dialog.Filter = message.Filter;
                    dialog.FileName = message.FileName;

                    if (message.InitialDirectory != null
                        && message.CreateInitialDirectoryIfNotExist
                        && !Directory.Exists(message.InitialDirectory)
                        && !Directory.CreateDirectory(message.InitialDirectory).Exists)
                    {
                        Log.ErrorFormat("Creating directory failed {0}", message.InitialDirectory);
                    }

                    var result = dialog.ShowDialog();
                    message.Result = result.GetValueOrDefault();
                    message.FileName = dialog.FileName;
                });
            #endregion

            #region IProgressWindowを処理
            Messenger.Default.Register<OpenProgressWindowMessage>(
                 this,
                 OpenProgressWindowMessage.Token,
                 message =>
                 {
                     var progressWindow = new ProgressWindow();
                     // The message owner wins, otherwise the owner search decides. CenterOwner
                     // then places the progress window over that owner.
                     progressWindow.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                     Log.InfoFormat("OpenProgressWindow: Owner = {0}", progressWindow.Owner?.ToLogString());
                     progressWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                     IProgressViewModel progressVM;
                     // WaitInfo.ShouldWait picks the view model: a waitable one that takes
                     // WaitTime, or a plain one whose progress updates may be made synchronous.
                     if (message.WaitInfo.ShouldWait)
                     {
                         progressVM = new WaitableProgressViewModel(message.AbortCaption)
                         {
                             WaitTime = message.WaitInfo.WaitTime,
                         };
                     }
                     else
                     {
                         progressVM = new ProgressViewModel(message.AbortCaption)
                         {
                             ShouldUpdateProgressSynchronously = message.ShouldUpdateProgressSynchronously,
                         };
                     }

                     // The title comes from TitleSource.Value, then from the owner's title, then
                     // from an empty string.
                     progressVM.WindowTitle = message.TitleSource?.Value ?? progressWindow.Owner?.Title ?? string.Empty;
                     progressVM.MessageSource = message.MessageSource;
                     progressVM.ProgressSource = message.ProgressSource;
                     // The task and its aborter pass straight to the view model, which drives the
                     // window from them and raises Finished.
                     progressVM.Task = message.Task;
                     progressVM.Aborter = message.Aborter;
                     progressWindow.DataContext = progressVM;

                     // Finished may be raised off the UI thread, so the close goes through
                     // DispatcherHelper. CheckBeginInvokeOnUI runs the action directly when
                     // already on the UI thread and queues it otherwise.
                     progressVM.Finished += (o, e) =>
                     {
                         DispatcherHelper.CheckBeginInvokeOnUI(() =>
                         {
                             progressWindow.Close();
                         });
                     };

                     // IsRunning decides between blocking on the dialog and closing the window
                     // without showing it.
                     if (message.Task.IsRunning)
                     {
                         // VMのFinishedより前にCloseする場合ある。Closeした後には、タスクのUI操作（ポップアップ表示など）ができない
                         progressWindow.ShowDialogEx();
                     }
                     else
                     {
                         // VMのFinishedより先にCloseする場合ある。ShowDialogExよりCloseの処理スピードの方が早いため。Closeした後には、タスクのUI操作（ポップアップ表示など）ができる
                         progressWindow.Close();
                     }

                     // Aborted is read only after the window is closed or the close is issued, so
                     // it tells the sender whether the user aborted.
                     message.Aborted = progressVM.Aborted;
                 });
            #endregion

            #region ﾍﾟｰｼﾞ名編集ウィンドウ(OpenEditPageNameWindowMessage)を処理
            Messenger.Default.Register<OpenEditPageNameWindowMessage>(
                this,
                OpenEditPageNameWindowMessage.Token,
                message =>
                {
                    // The page-name editor is always owned by the main window, never by the owner
                    // search.
                    var window = new EditPageNameWindow();
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // NamesInUse goes to the view model, and PageName is seeded with the default
                    // before the binding is set.
                    var viewModel = new EditPageNameViewModel(message.NamesInUse);
                    viewModel.PageName = message.DefaultPageName;
                    window.DataContext = viewModel;

                    var result = window.ShowDialogEx();
                    // EditedPageName is written only on an explicit true result. On cancel, or
                    // when the result is null, it keeps its previous value.
                    if (result.HasValue && result.Value)
                    {
                        message.EditedPageName = viewModel.PageName;
                    }
                });
            #endregion

            #region 機器情報ウィンドウ(OpenDeviceInformationWindowMessage)のハンドリング
            Messenger.Default.Register<OpenDeviceInformationWindowMessage>(
                this,
                OpenDeviceInformationWindowMessage.Token,
                message =>
                {
                    // The window is built, shown modally and discarded in one expression. Nothing
                    // is read back, so the message carries no result.
                    new DeviceInformationWindow
                    {
                        Owner = DecideOwnerWindowInCurrentWindows(),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        DataContext = new DeviceInformationViewModel(
                            ModelLocator.GetInstance<IDeviceRegistrar>(),
                            ModelLocator.GetInstance<IDeviceManager>(),
                            ModelLocator.GetInstance<IDeviceBlueprintProvider>(),
                            ModelLocator.GetInstance<IConfiguration>(),
                            message.Device)
                    }.ShowDialogEx();
                });
            #endregion

            #region DWR／PB のプロパティ編集ウィンドウ(OpenPropertyWindowMessage)を処理
            Messenger.Default.Register<OpenPropertyWindowMessage>(
                this,
                OpenPropertyWindowMessage.Token,
                message =>
                {
                    // The auto connector comes from Context.Instance.ModelLocator rather than the
                    // injected ModelLocator. It is fetched before the try block so the finally
                    // block can reach it.
                    var autoDeviceConnector = Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    // The flag is set only after Ignore returns, so Unignore runs only for a
                    // device this handler actually ignored. If Ignore throws, the flag stays
                    // false.
                    var deviceIsIngored = false;

                    try
                    {
                        Window window = null;

                        // A null device, or a type other than DWR or PB, leaves window null, and
                        // nothing is shown.
                        if (message.Device != null)
                        {
                            switch (message.Device.Type)
                            {
                                case DeviceType.DWR:
                                    window = new PropertyDWRWindow();
                                    // The device is cast with as, so a DWR-typed device that does
                                    // not implement IReceiver reaches the view model as null.
                                    var propertyDWRViewModel = new PropertyDWRViewModel(
                                        message.Device as IReceiver);
                                    window.DataContext = propertyDWRViewModel;

                                    // 親機に対して、チャンネルタブを選択させる仕様に対応する。
                                    switch (message.InitialChTabIndex)
                                    {
                                        // Indices are shifted by one: 0 selects tab 1 and 1
                                        // selects tab 2, so tab 0 is never chosen from here. Any
                                        // other value keeps the view model's default tab.
                                        case 0:
                                            propertyDWRViewModel.SelectedTabIndex = 1;
                                            break;
                                        case 1:
                                            propertyDWRViewModel.SelectedTabIndex = 2;
                                            break;
                                        default:
                                            break;
                                    }

                                    break;

                                case DeviceType.PB:
                                    // For PB, the window takes the tab index directly, while the
                                    // view model takes the child receiver index.
                                    window = new PropertyPBWindow(message.InitialChTabIndex);
                                    window.DataContext = new PropertyPBViewModel(
                                        message.Device as IPortableBaseUnit,
                                        message.InitialChildReceiverIndex);

                                    // The auto connector ignores the device while the modal PB
                                    // dialog is open. The finally block undoes this whether
                                    // ShowDialogEx returns or throws.
                                    autoDeviceConnector.Ignore(message.Device);
                                    deviceIsIngored = true;
                                    break;

                                default:
                                    break;
                            }
                        }

                        // Owner, placement and the modal show are shared by both device types once
                        // a window exists.
                        if (window != null)
                        {
                            window.Owner = Application.Current.MainWindow;
                            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            window.ShowDialogEx();
                        }
                    }
                    finally
                    {
                        if (deviceIsIngored)
                        {
                            autoDeviceConnector.Unignore(message.Device);
                        }
                    }
                });
            #endregion

            #region ﾁｬﾝﾈﾙﾗﾍﾞﾙ設定ﾀﾞｲｱﾛｸﾞ(OpenReceiverChannelLabelSettingWindowMessage)を処理
            Messenger.Default.Register<OpenReceiverChannelLabelSettingWindowMessage>(
                this,
                OpenReceiverChannelLabelSettingWindowMessage.Token,
                message =>
                {
                    var window = new ReceiverChannelLabelSettingWindow();
                    window.Owner = Application.Current.MainWindow;

                    var viewModel = new ReceiverChannelLabelSettingViewModel(
                        ModelLocator.GetInstance<IReceiverChannelCatalog>(),
                        ModelLocator.GetInstance<IConfiguration>());
                    window.DataContext = viewModel;

                    window.ShowDialogEx();

                    // Cleanup runs once the modal dialog returns. It would be skipped if
                    // ShowDialogEx threw.
                    viewModel.Cleanup();
                });
            #endregion

            #region GP/ﾁｬﾝﾈﾙ表示設定ﾀﾞｲｱﾛｸﾞ(OpenGpChDisplaySettingWindowMessage)を処理
            Messenger.Default.Register<OpenGpChDisplaySettingWindowMessage>(
                this,
                OpenGpChDisplaySettingWindowMessage.Token,
                message =>
                {
                    var window = new GpChDisplaySettingWindow();
                    window.Owner = Application.Current.MainWindow;
                    // The view model takes no services, and nothing is read back after the dialog
                    // closes.
                    var viewModel = new GpChDisplaySettingViewModel();
                    window.DataContext = viewModel;
                    window.ShowDialogEx();

                    // 強制GC回し
                    window.DataContext = null;
                });
            #endregion

            #region ﾉｲｽﾞｶｯﾄ設定ﾀﾞｲｱﾛｸﾞ(OpenOtherSettingWindowMessage)を処理
            Messenger.Default.Register<OpenOtherSettingWindowMessage>(
                this,
                OpenOtherSettingWindowMessage.Token,
                message =>
                {
                    var window = new OtherSettingWindow();
                    window.Owner = Application.Current.MainWindow;

                    // The view model edits the IOtherSetting instance returned by the locator, and
                    // nothing is copied back to the message.
                    window.DataContext = new OtherSettingViewModel(
                        ModelLocator.GetInstance<IOtherSetting>());

                    window.ShowDialogEx();
                });
            #endregion

            #region 起動設定ﾀﾞｲｱﾛｸﾞ(OpenStartupSettingWindowMessage)を処理
            Messenger.Default.Register<OpenStartupSettingWindowMessage>(
                this,
                OpenStartupSettingWindowMessage.Token,
                message =>
                {
                    var window = new StartupSettingsWindow();
                    window.Owner = Application.Current.MainWindow;

                    // Startup settings are passed the IDwlNc service from the locator, and the
                    // dialog result is ignored.
                    var viewModel = new StartupSettingsViewModel(
                        ModelLocator.GetInstance<IDwlNc>()
                        );
                    window.DataContext = viewModel;

                    window.ShowDialogEx();
                });
            #endregion

            #region ﾊﾞｰｼﾞｮﾝ情報ｼｽﾃﾑﾀﾞｲｱﾛｸﾞ(OpenSystemVersionInformationWindowMessage)を処理
            Messenger.Default.Register<OpenSystemVersionInformationWindowMessage>(
                this,
                OpenSystemVersionInformationWindowMessage.Token,
                message =>
                {
                    var window = new SystemVersionInfoWindow();
                    var viewModel = new SystemVersionInfoViewModel(
                        ModelLocator.GetInstance<IDeviceRepository>());
                    // DataContext is set before Owner here. The order is harmless because both
                    // happen before the modal show.
                    window.DataContext = viewModel;

                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialogEx();
                });
            #endregion

            #region ｸﾞﾙｰﾌﾟ/ﾁｬﾝﾈﾙ設定ｳｨﾝﾄﾞｳ(OpenGroupAndChannelSettingWindowMessage)を処理
            Messenger.Default.Register<OpenGroupAndChannelSettingWindowMessage>(
                this,
                OpenGroupAndChannelSettingWindowMessage.Token,
                message =>
                {
                    var window = new GroupAndChannelSettingWindow();
                    // The owner comes from the message when given, otherwise from the owner
                    // search. The view model works on the single ReceiverChannel the message
                    // carries.
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    var viewModel = new GroupAndChannelSettingViewModel(message.ReceiverChannel);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region GP/ﾁｬﾝﾈﾙ指定ｳｨﾝﾄﾞｳ(OpenGpChSelectionWindowMessage)を処理
            Messenger.Default.Register<OpenGpChSelectionWindowMessage>(
                this,
                OpenGpChSelectionWindowMessage.Token,
                message =>
                {
                    var window = new GpChSelectionWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // Unlike the setting window above, this view model receives the whole
                    // ReceiverChannels collection.
                    var viewModel = new GpChSelectionViewModel(message.ReceiverChannels);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region アクティブ検知結果ｳｨﾝﾄﾞｳ(OpenActiveChannelScanResultWindowMessage)を処理
            Messenger.Default.Register<OpenActiveChannelScanResultWindowMessage>(
                this,
                OpenActiveChannelScanResultWindowMessage.Token,
                message =>
                {
                    var window = new ActiveChannelScanResultWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();

                    var viewModel = new ActiveChannelScanResultViewModel(message.CH, message.Frequency, message.TXName);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();

                    // Only UserAction is read back, after the modal scan-result dialog has closed.
                    message.UserAction = viewModel.UserAction;
                });
            #endregion

            #region 項目の保存ｳｨﾝﾄﾞｳ(OpenSaveSingleSettingsWindowMessage)を処理
            Messenger.Default.Register<OpenSaveSingleSettingsWindowMessage>(
                this,
                OpenSaveSingleSettingsWindowMessage.Token,
                message =>
                {
                    // Saving and loading single settings share one window class; only the view
                    // model differs.
                    var window = new SaveOrLoadSingleSettingsWindow();
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    var viewModel = new SaveSingleSettingsViewModel(message.Settings, message.TargetModel);
                    window.DataContext = viewModel;

                    window.ShowDialogEx();
                });
            #endregion

            #region 項目の読込ｳｨﾝﾄﾞｳ(OpenLoadSingleSettingsWindowMessage)を処理
            Messenger.Default.Register<OpenLoadSingleSettingsWindowMessage>(
                this,
                OpenLoadSingleSettingsWindowMessage.Token,
                message =>
                {
                    var window = new SaveOrLoadSingleSettingsWindow();
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // The setting file name goes to the load view model together with the settings
                    // and the target model. Nothing is read back afterwards.
                    var viewModel = new LoadSingleSettingsViewModel(
                        message.Settings,
                        message.Model,
                        message.SettingFileName);
                    window.DataContext = viewModel;

                    window.ShowDialogEx();
                });
            #endregion

            #region ﾍﾟｱﾘﾝｸﾞｳｨｻﾞｰﾄﾞ(OpenPairingWizardMessage)を処理
            Messenger.Default.Register<OpenPairingWizardMessage>(
                this,
                OpenPairingWizardMessage.Token,
                message =>
                {
                    // A target that is non-null but not an IReceiverChannel ends the handler
                    // silently. A null target passes, and the wizard receives null.
                    if (message.TargetReceiverChannel != null && !(message.TargetReceiverChannel is IReceiverChannel))
                    {
                        return;
                    }

                    var window = new PairingWizardWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    var viewModel = new PairingWizardViewModel(message.TargetReceiverChannel as IReceiverChannel);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region ﾁｬﾝﾈﾙﾌﾟﾗﾝｱﾄﾞﾊﾞｲｻﾞｰ(OpenChannelPlanAdviserMessage)を処理
            Messenger.Default.Register<OpenChannelPlanAdviserMessage>(
                this,
                OpenChannelPlanAdviserMessage.Token,
                message =>
                {
                    // This runs before the adviser window exists, so any prompt it raises and any
                    // CPA data it clears are settled before the view model is built from the
                    // databases.
                    TryToUpdateTargetBandItems();

                    var window = new ChannelPlanAdviserWindow();
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // Every dependency of the adviser comes from the injected locator at the
                    // moment the message arrives.
                    window.DataContext = new ChannelPlanAdviserViewModel(
                        ModelLocator.GetInstance<IConfiguration>(),
                        ModelLocator.GetInstance<ITVChannelDatabase>(),
                        ModelLocator.GetInstance<ITargetBandDatabase>(),
                        ModelLocator.GetInstance<IScanParameterDatabase>(),
                        ModelLocator.GetInstance<ICPAFormatDatabase>(),
                        ModelLocator.GetInstance<ICPADataManager>(),
                        ModelLocator.GetInstance<ICPAFormatDataProvider>(),
                        ModelLocator.GetInstance<IOtherSetting>());
                    window.ShowDialogEx();

                    // After the modal adviser closes, the window's own flag decides whether the
                    // spectrum analyzer update is sent. Like every Send here, it runs
                    // synchronously.
                    if (window.IsNeedUpdateSpectrumAnalyzer)
                    {
                        // スペアナへのRecommeded GPの反映 CPAData値補正をしなくても良いタイミングであれば、送信しない
                        Messenger.Default.Send(new UpdateCPADataOfSpectrumAnalyzerMessage(), UpdateCPADataOfSpectrumAnalyzerMessage.Token);
                    }
                });
            #endregion

            #region 圏外・バンド外警告設定ウィンドウ(OpenAlertFunctionSettingWindowMessage)を処理
            Messenger.Default.Register<OpenAlertFunctionSettingWindowMessage>(
                this,
                OpenAlertFunctionSettingWindowMessage.Token,
                message =>
                {
                    var window = new AlertFunctionSettingWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // Receivers and the selected-channel count go in, and nothing is read back.
                    var viewModel = new AlertFunctionSettingViewModel(message.Receivers, message.SelectedChannelsCount);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region PB圏外・バンド外警告設定ウィンドウ(OpenPBAlertFunctionSettingWindowMessage)を処理
            Messenger.Default.Register<OpenPBAlertFunctionSettingWindowMessage>(
                this,
                OpenPBAlertFunctionSettingWindowMessage.Token,
                message =>
                {
                    var window = new PBAlertFunctionSettingWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // This is the PB counterpart of the handler above: portable base units go in
                    // instead of receivers, and nothing is read back.
                    var viewModel = new PBAlertFunctionSettingViewModel(message.PortableBaseUnits, message.SelectedChannelsCount);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region クリア検知結果ｳｨﾝﾄﾞｳ(OpenClearChannelScanResultWindowMessage)を処理
            Messenger.Default.Register<OpenClearChannelScanResultWindowMessage>(
                this,
                OpenClearChannelScanResultWindowMessage.Token,
                message =>
                {
                    var window = new ClearChannelScanResultWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();

                    // Both the action and the selected index are written back. The sender
                    // therefore learns which clear channel ended up selected, even if it differs
                    // from the index it passed in.
                    var viewModel = new ClearChannelScanResultViewModel(message.ListItems, message.IndexOfSelectedChannel);
                    window.DataContext = viewModel;
                    window.ShowDialogEx();

                    message.UserAction = viewModel.UserAction;
                    message.IndexOfSelectedChannel = viewModel.ClearChannelSelectedIndex;
                });
            #endregion

            #region パスワード確認ｳｨﾝﾄﾞｳ(OpenPasswordConfirmationWindowMessage)を処理
            Messenger.Default.Register<OpenPasswordConfirmationWindowMessage>(
                this,
                OpenPasswordConfirmationWindowMessage.Token,
                message =>
                {
                    var window = new PasswordConfirmationWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    var viewModel = new PasswordConfirmationViewModel();
                    window.DataContext = viewModel;
                    // The stored administrator password is given to the view model after
                    // DataContext is set. The end mode the view model reports is the only result
                    // returned.
                    viewModel.DwlNcPassword = message.AdmistratorPassword;

                    window.ShowDialogEx();

                    message.ReturnPasswordConfirmation = viewModel.PasswordConfirmationEndMode;
                });
            #endregion

            #region 詳細設定参照ｳｨﾝﾄﾞｳ(OpenViewAdvancedSettingsWindowMessage)を処理
            Messenger.Default.Register<OpenViewAdvancedSettingsWindowMessage>(
                this,
                OpenViewAdvancedSettingsWindowMessage.Token,
                message =>
                {
                    var window = new ViewAdvancedSettingsWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();

                    var viewModel = new ViewAdvancedSettingsViewModel(message.Receiver);
                    window.DataContext = viewModel;

                    window.ShowDialogEx();
                });
            #endregion

            #region 保存確認ダイアログ(OpenSaveConfirmationWindowMessage)を処理
            Messenger.Default.Register<OpenSaveConfirmationWindowMessage>(
                this,
                OpenSaveConfirmationWindowMessage.Token,
                message =>
                {
                    // Title, text and details go to the window constructor. The owner comes from
                    // the message or from the owner search.
                    var window = new SaveConfirmationWindow(message.Title, message.MessageText, message.DetailInfos);
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();

                    window.ShowDialogEx();

                    // Any result other than Save or DontSave, including simply closing the window,
                    // maps to Cancel.
                    switch (window.Result)
                    {
                        case SaveConfirmationResult.Save:
                            message.UserAction = SaveConfirmationUserAction.Save;
                            break;
                        case SaveConfirmationResult.DontSave:
                            message.UserAction = SaveConfirmationUserAction.DontSave;
                            break;
                        default:
                            message.UserAction = SaveConfirmationUserAction.Cancel;
                            break;
                    }
                });
            #endregion

            #region 暗号化パスワード入力ダイアログ(OpenEncryptionPasswordWindowMessage)を処理
            Messenger.Default.Register<OpenEncryptionPasswordWindowMessage>(
                this,
                OpenEncryptionPasswordWindowMessage.Token,
                message =>
                {
                    var window = new EncryptionPasswordWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    var viewModel = new EncryptionPasswordViewModel(message.WindowTitle, message.PasswordString);
                    window.DataContext = viewModel;

                    // The incoming password is kept to detect a change. IsOK is cleared first, so
                    // every early exit leaves the message reporting failure.
                    var savedResult = message.PasswordString;
                    message.IsOK = false;

                    window.ShowDialogEx();

                    if (viewModel.IsOK)
                    {
                        // The extra confirmation runs only when the sender asked for it and the
                        // text changed. Sending the message re-enters this class's own message-box
                        // handler synchronously. Any answer other than Yes returns with IsOK false
                        // and the original PasswordString kept.
                        if (message.IsConfirmIfChanged && (savedResult != viewModel.PasswordString))
                        {
                            var confirmationMessage = new OpenMessageBoxMessage(
                                "Change password?",
                                message.WindowTitle,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question,
                                MessageBoxResult.Yes);
                            Messenger.Default.Send(confirmationMessage, OpenMessageBoxMessage.Token);
                            if (confirmationMessage.Result != MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }

                        // This is reached when the user confirmed the dialog and either no
                        // confirmation was needed or it was answered Yes.
                        message.IsOK = true;
                        message.PasswordString = viewModel.PasswordString;
                    }
                });
            #endregion

            #region シングルメッセージ整形(OpenSingleMessageWindowMessage)を処理
            Messenger.Default.Register<OpenSingleMessageWindowMessage>(
                this,
                OpenSingleMessageWindowMessage.Token,
                message =>
                {
                    var window = new SingleMessageWindow(
                        message.Caption,
                        message.MessageText,
                        message.ButtonText);
                    // The caption, text and button label are fixed by the constructor. The owner
                    // comes from the message or from the owner search, and nothing is read back.
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();

                    window.ShowDialogEx();
                });
            #endregion

            #region チャンネル一覧メッセージ表示(OpenSummaryOfChannelsWindowMessage)を処理
            Messenger.Default.Register<OpenSummaryOfChannelsWindowMessage>(
                this,
                OpenSummaryOfChannelsWindowMessage.Token,
                message =>
                {
                    SummaryOfChannelsWindowViewModel viewModel = null;
                    // CPAFormatItems wins over BandGpChInfos when both are set. When neither is
                    // set, no window opens.
                    if (message.CPAFormatItems != null)
                    {
                        viewModel = new SummaryOfChannelsWindowViewModel(message.CPAFormatItems, message.IsUserDefine);
                    }
                    else if (message.BandGpChInfos != null)
                    {
                        viewModel = new SummaryOfChannelsWindowViewModel(message.BandGpChInfos);
                    }
                    else
                    {
                        return;
                    }

                    var window = new SummaryOfChannelsWindow();
                    window.Owner = message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region 設定ロード先選択ウィンドウ(OpenLoadSettingsSelectTargetWindowMessage)を処理
            Messenger.Default.Register<OpenLoadSettingsSelectTargetWindowMessage>(
                this,
                OpenLoadSettingsSelectTargetWindowMessage.Token,
                message =>
                {
                    // A scheme that is not an ILoadSettingsScheme returns before UserAction is
                    // touched, so the sender sees whatever value it set initially.
                    ILoadSettingsScheme scheme = message.Scheme as ILoadSettingsScheme;
                    if (scheme == null)
                    {
                        return;
                    }

                    var window = new LoadSettingsSelectTargetWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    var viewModel = new LoadSettingsSelectTargetViewModel(scheme);
                    window.DataContext = viewModel;

                    var result = window.ShowDialogEx();
                    // Null and false both count as cancel; only an explicit true yields OK.
                    if ((result == null) || (result == false))
                    {
                        message.UserAction = CommonUserAction.Cancel;
                        return;
                    }

                    message.UserAction = CommonUserAction.OK;
                });
            #endregion

            #region フォルダ選択ダイアログ(OpenSelectFolderDialogMessage)を処理
            Messenger.Default.Register<OpenSelectFolderDialogMessage>(
                this,
                OpenSelectFolderDialogMessage.Token,
                message =>
                {
                    // The WinForms folder dialog is disposed by the using block. Its ShowDialog
                    // takes a Win32 owner, so the chosen WPF window is wrapped in Wpf32Window.
                    using (var dlg = new FolderBrowserDialog())
                    {
                        dlg.Description = message.Description;
                        dlg.SelectedPath = message.InitialDirectory;

                        var window = new Wpf32Window(message.OwnerWindow ?? DecideOwnerWindowInCurrentWindows());
                        // Result and FolderPath are set only on OK. On cancel they keep the values
                        // the sender gave.
                        if (dlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
                        {
                            message.Result = true;
                            message.FolderPath = dlg.SelectedPath;
                        }
                    }
                });
            #endregion

            #region スペクトラム設定ウィンドウ(OpenSpectrumAnalyzerScanParameterWindowMessage)を処理
            Messenger.Default.Register<OpenSpectrumAnalyzerScanParameterWindowMessage>(
                this,
                OpenSpectrumAnalyzerScanParameterWindowMessage.Token,
                message =>
                {
                    // This window is shown modeless with Show, so the handler returns at once and
                    // the sender gets no result.
                    var window = new SpectrumAnalyzerScanParameterWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    var viewModel = new SpectrumAnalyzerScanParameterViewModel(
                        ModelLocator.GetInstance<IScannableBandsAndReceiversManager>(),
                        ModelLocator.GetInstance<ISpectrumScanParameterForAnalyzer>(),
                        ModelLocator.GetInstance<ISpectrumChannelScanManager>(),
                        ModelLocator.GetInstance<IConfiguration>(),
                        ModelLocator.GetInstance<ITargetBandDatabase>(),
                        ModelLocator.GetInstance<IDeviceRepository>());
                    window.DataContext = viewModel;
                    window.Show();
                });
            #endregion

            #region ネットワーク設定ウィンドウ(OpenNetworkSettingsWindowMessage)を処理
            Messenger.Default.Register<OpenNetworkSettingsWindowMessage>(
                this,
                OpenNetworkSettingsWindowMessage.Token,
                message =>
                {
                    var window = new NetworkSettingsWindow();
                    var viewModel = new NetworkSettingsViewModel(
                        ModelLocator.GetInstance<IDeviceRepository>());
                    window.DataContext = viewModel;

                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialogEx();
                });
            #endregion

            #region RFグラフ表示条件設定ウィンドウ(OpenRFChartDisplaySettingWindowMessage)を処理
            Messenger.Default.Register<OpenRFChartDisplaySettingWindowMessage>(
                this,
                OpenRFChartDisplaySettingWindowMessage.Token,
                message =>
                {
                    // One view and view-model pair serves both grapher and analyzer. IsForGrapher
                    // picks which keyed IRFChartDisplaySetting instance it edits.
                    var window = new RFChartDisplaySettingView(message.IsForGrapher);
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    var identificationKey = message.IsForGrapher ? RFChartIdentificationKeys.Grapher : RFChartIdentificationKeys.Analyzer;
                    var viewModel = new RFChartDisplaySettingViewModel(ModelLocator.GetInstance<IRFChartDisplaySetting>(identificationKey), message.IsForGrapher);

                    window.DataContext = viewModel;
                    // Show keeps this window modeless, so the handler returns before the user
                    // finishes editing.
                    window.Show();
                });
            #endregion

            #region RFグラフ保存条件設定ウィンドウ(OpenRFChartGrapherSaveSettingWindowMessage)を処理
            Messenger.Default.Register<OpenRFChartGrapherSaveSettingWindowMessage>(
                this,
                OpenRFChartGrapherSaveSettingWindowMessage.Token,
                message =>
                {
                    var window = new RFChartGrapherSaveSettingView();
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    // The save-setting view model edits the IRFChartGrapherSaveSetting instance
                    // from the locator; the window is modeless too.
                    var viewModel = new RFChartGrapherSaveSettingViewModel(ModelLocator.GetInstance<IRFChartGrapherSaveSetting>());
                    window.DataContext = viewModel;

                    window.Show();
                });
            #endregion

            #region RFグラフマーク編集ウィンドウ(OpenRFChartEditMarkWindowMessage)を処理
            Messenger.Default.Register<OpenRFChartEditMarkWindowMessage>(
                this,
                OpenRFChartEditMarkWindowMessage.Token,
                message =>
                {
                    // The work sits in a separate method so that it can carry the attribute that
                    // lets its catch block receive access violations.
                    OpenRFChartEditMarkWindowExceptionHandlable(message);
                });
            #endregion

            #region バージョン情報ウィンドウ(OpenVersionInformationWindowMessage)を処理
            Messenger.Default.Register<OpenVersionInformationWindowMessage>(
                this,
                OpenVersionInformationWindowMessage.Token,
                message =>
                {
                    // Version strings from the message and the developer-configuration flag go to
                    // the window constructor.
                    var window = new VersionInformationWindow(
                        message.Version,
                        message.DetailedVersion,
                        message.Copyright,
                        ModelLocator.GetInstance<IDeveloperConfiguration>().IsEnabled);

                    window.Owner = Application.Current.MainWindow;
                    window.ShowDialogEx();
                });
            #endregion

            #region ネットワーク設定ウィンドウ(OpenNetworkConfigurationSettingWindowMessage)を処理
            Messenger.Default.Register<OpenNetworkConfigurationSettingWindowMessage>(
                this,
                OpenNetworkConfigurationSettingWindowMessage.Token,
                message =>
                {
                    var window = new NetworkConfigurationSettingWindow();
                    window.Owner = Application.Current.MainWindow;

                    // The view model takes no services, and the dialog result is not used.
                    var viewModel = new NetworkConfigurationSettingViewModel();
                    window.DataContext = viewModel;
                    window.ShowDialogEx();
                });
            #endregion

            #region シンプル選択ダイアログ(OpenSimpleSelectorDialogMessage)を処理
            Messenger.Default.Register<OpenSimpleSelectorDialogMessage>(
                this,
                OpenSimpleSelectorDialogMessage.Token,
                message =>
                {
                    var window = new SimpleSelectorWindow();
                    window.Title = message.WindowTitle;
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    // The view model receives the available values, a caption and the starting
                    // index. The window title comes from the message.
                    var viewModel = new StringSelectorViewModel(message.AvailableValues);
                    viewModel.Caption = message.ValueCaption;
                    viewModel.SelectedIndex = message.DefaultSelectedIndex;
                    window.DataContext = viewModel;

                    var result = window.ShowDialogEx();
                    // Anything but a true result returns the default index. For example, with
                    // default 2, a user who picks 4 and then cancels gets 2.
                    if (result.GetValueOrDefault())
                    {
                        message.ResultSelectedIndex = viewModel.SelectedIndex;
                    }
                    else
                    {
                        message.ResultSelectedIndex = message.DefaultSelectedIndex;
                    }
                });
            #endregion

            #region ロックパスワードウィンドウ(OpenLockPasswordWindowMessage)を処理
            Messenger.Default.Register<OpenLockPasswordWindowMessage>(
                this,
                OpenLockPasswordWindowMessage.Token,
                message =>
                {
                    var window = new LockPasswordWindow();
                    window.Owner = DecideOwnerWindowInCurrentWindows();

                    // The view model uses the ILockPasswordSetting instance from the locator.
                    var viewModel = new LockPasswordViewModel(
                        ModelLocator.GetInstance<ILockPasswordSetting>());
                    window.DataContext = viewModel;
                    window.ShowDialogEx();

                    // The window's own Result, not the ShowDialogEx return value, is what the
                    // sender receives.
                    message.Result = window.Result;

                    // 強制GC回し
                    window.DataContext = null;
                });
            #endregion
#pragma warning restore SA1501 // Statement should not be on a single line
        }

        /// <summary>
        /// Set once in the constructor and never replaced. Handlers resolve services from it each
        /// time their message arrives.
        /// </summary>
        private IServiceLocator ModelLocator { get; }

        /// <summary>
        /// Uses the top of WindowStack when it has entries, otherwise the application's main
        /// window.
        /// </summary>
        private static void SetOwnerWindow(Window window)
        {
            if (WindowStack.Instance.Count > 0)
            {
                window.Owner = WindowStack.Instance.Peek();
            }
            else
            {
                window.Owner = Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// Picks an owner in this priority order: the top of DialogStack; then the first open DWR
        /// property, PB property or channel plan adviser window in Application.Current.Windows
        /// order; then the main window if it is active; then, when allowed, the first active
        /// floating docking window; finally the main window. For example, with no stacked dialog,
        /// no property window, and a floating pane active while the main window is not, the pane is
        /// returned.
        /// </summary>
        private static Window DecideOwnerWindowInCurrentWindows(bool floatingWindowCanBeOwner = true)
        {
            if (DialogStack.Instance.Count > 0)
            {
                return DialogStack.Instance.Peek();
            }

            // OfType is lazy, so each loop below enumerates the window collection anew.
            var windows = Application.Current.Windows.OfType<Window>();

            foreach (var window in windows)
            {
                if (window is PropertyDWRWindow)
                {
                    return window;
                }
                else if (window is PropertyPBWindow)
                {
                    return window;
                }
                else if (window is ChannelPlanAdviserWindow)
                {
                    return window;
                }
            }

            // An active main window wins over floating panes. The final fallback returns it
            // anyway, so this check only saves the floating-pane search.
            if (Application.Current.MainWindow.IsActive)
            {
                return Application.Current.MainWindow;
            }

            // Passing false, as a modal message box can through FloatingWindowCanBeOwner, keeps
            // floating panes from owning the dialog and falls through to the main window.
            if (floatingWindowCanBeOwner)
            {
                foreach (var window in windows)
                {
                    if (window is LayoutAnchorableFloatingWindowControl && window.IsActive)
                    {
                        return window;
                    }
                }
            }

            return Application.Current.MainWindow;
        }

        /// <summary>
        /// This attribute lets the method's catch receive AccessViolationException, a
        /// corrupted-state exception that .NET Framework otherwise does not deliver to managed
        /// catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void OpenRFChartEditMarkWindowExceptionHandlable(OpenRFChartEditMarkWindowMessage message)
        {
            var window = new RFChartEditMarkWindow(message.Text);
            window.Owner = DecideOwnerWindowInCurrentWindows();
            window.Title = message.Title;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The result starts false, so a show that fails counts as a cancel.
            bool? result = false;

            // ReadOnlyのDependencyPropertyを書き込もうとして、
            // AccessViolationExceptionが発生するのを防ぐ。
            try
            {
                result = window.ShowDialogEx();
            }
            catch (AccessViolationException)
            {
                // After an access violation the window is closed and the edit is discarded.
                result = false;
                window.Close();
            }

            // Text is copied back only on an explicit true result. False or null leaves the
            // message's text unchanged.
            if (result == true)
            {
                message.Text = window.Text;
            }
        }

        /// <summary>
        /// Decides whether CPA data and recommended GP/channels must be cleared before the channel
        /// plan adviser opens. A changed band list answered Yes clears both. A changed list
        /// answered No clears nothing. An unchanged list with a null ShouldCheckedBandCodeList
        /// clears only CPA data. Otherwise nothing is cleared.
        /// </summary>
        private void TryToUpdateTargetBandItems()
        {
            bool shouldClearCPAData = false;
            bool shouldClearRecommendedGpCh = false;

            var cpaDataManager = ModelLocator.GetInstance<ICPADataManager>();
            var config = ModelLocator.GetInstance<IConfiguration>();
            var targetBandDatabase = ModelLocator.GetInstance<ITargetBandDatabase>();
            // The change check compares against the configuration and the target band database.
            // When it reports a change, the user is asked synchronously through this class's own
            // message-box handler, with Yes as the default.
            if (cpaDataManager.IsChangedCheckedBandCodeList(config, targetBandDatabase))
            {
                const string Mes1 = "Wireless Studio detected that registered receivers\n" +
                "changed. Therefore \"recommended GP\" may change.\n" +
                "Although we recommend to reconfigure, do you want to\n" +
                "reconfigure?";
                const string Caption = "Channel plan adviser";
                var cpaUserActionMessage = new OpenMessageBoxMessage(
                    Mes1, Caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                Messenger.Default.Send(cpaUserActionMessage, OpenMessageBoxMessage.Token);

                // Only Yes sets the flags. No, or closing the box, keeps the existing CPA data and
                // recommendations.
                if (cpaUserActionMessage.Result == MessageBoxResult.Yes)
                {
                    shouldClearCPAData = true;
                    shouldClearRecommendedGpCh = true;
                }
            }
            else
            {
                // チャンネルプランアドバイザを開いた時にこの処理に来る
                if (cpaDataManager.ShouldCheckedBandCodeList == null)
                {
                    shouldClearCPAData = true;
                }
            }

            if (shouldClearCPAData)
            {
                // CPAデータをNGにしてから、認識バンド情報の管理情報を塗り替える
                cpaDataManager.ClearCPAData(); // CPAデータNG

                // Clearing the recommendations also resets the display type to all GP/channels. It
                // then sends the same spectrum analyzer update message that the adviser handler
                // sends.
                if (shouldClearRecommendedGpCh)
                {
                    // Grapher の Recommended をクリア
                    Context.Instance.ModelLocator.GetInstance<IRecommendedGpChManager>().ClearRecommendedGpCh();
                    Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>().DisplayType = GpChDisplayType.AllGpCh;
                    Messenger.Default.Send(new UpdateCPADataOfSpectrumAnalyzerMessage(), UpdateCPADataOfSpectrumAnalyzerMessage.Token);
                }
            }
        }
    }
}
