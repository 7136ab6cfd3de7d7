/*
 * Connects a device through the model's IDeviceConnector, shows a progress window tied to the
 * resulting task, then reports errors and posts connect news. The two-argument Execute forwards
 * with connectUnconditionally false, so CanExecute is checked first. A status source is built from
 * the task's detail status only when that status supports it, and it is cleaned up once the
 * progress message has been sent. Errors go first to DeviceErrorUtility, and RespondErrors only
 * handles what it leaves. News is then written per connected device for a base unit, or once for
 * any other device.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    /// <summary>
    /// 外部デバイスへの接続アクションの呼び出しを行うActivity
    /// </summary>
    internal static class ConnectDeviceActivity
    {
        /// <summary>
        /// Activity値 - Activityを実行する
        /// </summary>
        /// <param name="device">接続するデバイス</param>
        /// <param name="title">プログレスウィンドウのタイトル文字列</param>
        public static void Execute(IDevice device, string title)
        {
            // The default path respects the connector's CanExecute check; use the three-argument
            // overload to skip it.
            Execute(device, title, false);
        }

        /// <summary>
        /// Activity値 - Activityを実行する
        /// </summary>
        /// <param name="device">接続するデバイス</param>
        /// <param name="title">プログレスウィンドウのタイトル文字列</param>
        /// <param name="connectUnconditionally">無条件で接続処理を行うかどうか</param>
        public static void Execute(IDevice device, string title, bool connectUnconditionally)
        {
            // A null device does nothing: no progress window, error box or news.
            if (device == null) { return; }

            IDeviceConnector action = Context.Instance.ModelLocator.GetInstance<IDeviceConnector>();
            if (!connectUnconditionally)
            {
                // A refused connection returns silently, with no message to the user.
                if (!action.CanExecute(device)) { return; }
            }

            ITask<ITaskResult> task = action.Execute(device, null);
            // A null task means no connection was started, so no window or news follows.
            if (task == null) { return; }

            ConnectDeviceTaskStatusSource source = null;
            // When the detail status is not a connect-device status, the progress window is opened
            // with a null MessageSource.
            IConnectDeviceTaskDetailStatus detailStatus = task.Status.Detail as IConnectDeviceTaskDetailStatus;
            if (detailStatus != null)
            {
                source = new ConnectDeviceTaskStatusSource(detailStatus);
            }

            OpenProgressWindowMessage msg = new OpenProgressWindowMessage()
            {
                MessageSource = source,
                Title = title,
                Task = task,
            };
            // Everything after this send reads task.Result, so the code assumes the send returns
            // only after the task has finished.
            MessageUtility.Send<OpenProgressWindowMessage>(msg);

            // DataSource の解放
            if (source != null)
            {
                // The source is released here, after the progress window message, because it
                // belongs to this call only.
                source.Cleanup();
            }

            // RespondErrors runs only when the common handler returns false, so an error is not
            // shown twice.
            if (!DeviceErrorUtility.RespondErrors(task.Result.Errors))
            {
                // 共通エラー処理に無い場合は、ここでエラー処理

                RespondErrors(task.Result.Errors, title);
            }

            // News Message 処理
            if (device is IPortableBaseUnit)
            {
                // Base Station 接続の場合は、task.Result.Detail であるデバイスリストにあるデバイスについてニュースを出力
                IList<IDevice> result = task.Result.Detail as IList<IDevice>;
                // For a base unit, news is posted for each device in the result list, whether or
                // not errors were reported. For example, a list of two devices gives two news
                // items, each named after its device. If the detail is not a list, or the list is
                // empty, no news is posted.
                if ((result != null) && (0 < result.Count))
                {
                    INewsMessenger messenger = Context.Instance.ModelLocator.GetInstance<INewsMessenger>();
                    foreach (IDevice target in result)
                    {
                        News news = new News(DateTime.Now, MessageLogEventType.Connect.ToDisplayName(), target.Name);
                        messenger.Send(news);
                    }
                }
            }
            else
            {
                // エラーなしを見て、ニュースのタイプを決定する
                if (task.Result.Errors.Count() == 0)
                {
                    // For any other device, a single news item with the device's own name is
                    // posted, and only when the error list is empty.
                    News news = new News(DateTime.Now, MessageLogEventType.Connect.ToDisplayName(), device.Name);
                    Context.Instance.ModelLocator.GetInstance<INewsMessenger>().Send(news);
                }
            }
        }

        /// <summary>
        /// エラー応答 - エラーに対するメッセージを表示する
        /// </summary>
        /// <param name="errors">エラーのリスト</param>
        /// <param name="title">エラーメッセージのタイトル</param>
        public static void RespondErrors(IEnumerable<IError> errors, string title)
        {
            // The busy check comes first and returns. If the errors hold both a busy-connecting
            // error and a code 2 error, only the busy message is shown.
            if (IsBlockedByConnectTask(errors))
            {
                OpenErrorMessageBox("This device is under connect with Wireless Studio.\nPlease wait for a while, and then retry.", title);
                return;
            }

            // 通信エラー
            if (errors.ErrorsContain(CommonError.Domain, 2))
            {
                OpenErrorMessageBox("The communication error occurred.", title);
            }
        }

        /// <summary>
        /// エラーメッセージボックスを開く
        /// </summary>
        /// <param name="messageText">表示メッセージ</param>
        /// <param name="title">表示タイトル</param>
        private static void OpenErrorMessageBox(string messageText, string title)
        {
            // The result is preset to OK with a single OK button, and the return value of Send is
            // not used.
            new OpenMessageBoxMessage()
                .Do(x => x.MessageText = messageText)
                .Do(x => x.Caption = title)
                .Do(x => x.Image = MessageBoxImage.Error)
                .Do(x => x.Button = MessageBoxButton.OK)
                .Do(x => x.Result = MessageBoxResult.OK).Send();
        }

        /// <summary>
        /// エラーが接続中であることに起因するエラーかどうかを検査する
        /// </summary>
        /// <param name="errors">エラーリスト</param>
        /// <returns>エラーが接続中エラーである場合 true</returns>
        private static bool IsBlockedByConnectTask(IEnumerable<IError> errors)
        {
            // Only a busy error whose detail is IBusyErrorDetail with reason ConnectingDevice counts; other
            // busy reasons, or no detail, return false.
            IError busy = errors.FindError(CommonError.Domain, 4);
            if (busy != null)
            {
                IBusyErrorDetail detail = busy.AdditionalInfo as IBusyErrorDetail;
                if (detail != null)
                {
                    if (detail.Reason == BusyErrorReasonType.ConnectingDevice) { return true; }
                }
            }

            return false;
        }
    }
}
