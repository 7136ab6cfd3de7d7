/*
 * Shared dialogs for the Group/Channel setting screen. Each one builds an OpenMessageBoxMessage
 * captioned with Title and sends it. Two of them read an integer from the "CrossRemote" section of
 * IDeveloperConfiguration to decide which dialog to show, or whether to show one at all. The bool
 * results tell the caller whether to go ahead with the change.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Reflection;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    /// <summary>
    /// Group/Channel 画面共通の処理
    /// </summary>
    internal class GroupAndChannelActivity
    {
        /// <summary>
        /// タイトル文字列
        /// </summary>
        internal static string Title
        {
            // Used as the caption of every dialog here and as the prefix of the operation log
            // entries.
            get { return "Group/Channel Setting"; }
        }

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// グループチャンネル情報を送信するかどうかの確認ダイアログを表示する
        /// </summary>
        /// <param name="ownerWindow">オーナーウィンドウ</param>
        /// <returns>送信する場合true、送信しない場合false</returns>
        internal static bool CheckSendDataToTX(Window ownerWindow)
        {
            // The answer is read from the Result of the sent message. The dialog is Yes/No with
            // Yes as the default button.
            MessageBoxResult result = new OpenMessageBoxMessage()
                .Do(x => x.MessageText = "Do you want to send the Group/Channel setting of the receiver to the transmitter?")
                .Do(x => x.Caption = GroupAndChannelActivity.Title)
                .Do(x => x.Button = MessageBoxButton.YesNo)
                .Do(x => x.Image = MessageBoxImage.Question)
                .Do(x => x.DefaultResult = MessageBoxResult.Yes)
                .Do(x => x.OwnerWindow = ownerWindow)
                .Send().Result;

            // For example, a Yes answer logs "[Group/Channel Setting] [setting to
            // transmitter]/Yes".
            if (result == MessageBoxResult.Yes) { LogOP.InfoFormat("[{0}] [setting to transmitter]/Yes", Title); } else { LogOP.InfoFormat("[{0}] [setting to transmitter]/No", Title); }

            // Any result other than Yes, such as closing the box, counts as not sending.
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// 送信先がトランスミッターである旨を伝えるダイアログを表示する
        /// </summary>
        internal static void ShowInformationThatTransmitterSettingChanged()
        {
            // Unlike the other dialogs, no owner window is set, and the result is ignored.
            new OpenMessageBoxMessage()
                .Do(x => x.MessageText = "It succeeded in the setting of Group/Channel to Transmitter.")
                .Do(x => x.Caption = GroupAndChannelActivity.Title)
                .Do(x => x.Button = MessageBoxButton.OK)
                .Do(x => x.Image = MessageBoxImage.Information)
                .Send();
        }


        /// <summary>
        /// 送信先のトランスミッター機種に周波数セットが無い場合、設定値に従って確認または警告を行う
        /// </summary>
        /// <param name="ownerWindow">オーナーウィンドウ</param>
        /// <returns>変更を行う場合true、行わない場合false</returns>
        internal static bool ShowTransmitterNotSetTXWarning(Window ownerWindow)
        {
            // ret starts true, so any setting value other than 0 or 1 shows no dialog and lets the
            // change go ahead.
            bool ret = true;
            switch (Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>().GetInt("CrossRemote", "FrequencyNotSetConfirm", 0))
            {
                // チャンネル変更を行うかの確認
                case 0:
                    // Setting value 0: the change goes ahead only if the user answers Yes.
                    ret = new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "RF Remote is not connected. Change GP/CH?")
                        .Do(x => x.Caption = GroupAndChannelActivity.Title)
                        .Do(x => x.Button = MessageBoxButton.YesNo)
                        .Do(x => x.Image = MessageBoxImage.Question)
                        .Do(x => x.DefaultResult = MessageBoxResult.Yes)
                        .Do(x => x.OwnerWindow = ownerWindow)
                        .Send().Result
                            == MessageBoxResult.Yes;
                    break;
                // 周波数が変更されない旨の メッセージ
                case 1:
                    // Setting value 1 only informs the user. ret stays true, so the caller still
                    // makes the change even though the frequency stays the same.
                    new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "The transmitter frequency remains unchanged.")
                        .Do(x => x.Caption = GroupAndChannelActivity.Title)
                        .Do(x => x.Button = MessageBoxButton.OK)
                        .Do(x => x.Image = MessageBoxImage.Information)
                        .Send();

                    break;
            }
            return ret;
        }


        /// <summary>
        /// オフライン動作中であることの警告
        /// </summary>
        /// <returns>警告を表示した場合false、警告を表示しない場合true</returns>
        internal static bool ShowFrequencyNotSetMessage()
        {
            bool ret = true;
            // Only setting value 0 shows the warning. Any other value shows nothing and returns
            // true.
            switch (Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>().GetInt("CrossRemote", "OfflineFrequencyNotSet", 0))
            {
                // エラー表示を行う
                case 0:
                    new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "Cannot set because it is offline.")
                        .Do(x => x.Caption = GroupAndChannelActivity.Title)
                        .Do(x => x.Button = MessageBoxButton.OK)
                        .Do(x => x.Image = MessageBoxImage.Warning)
                        .Send();
                    // False tells the caller to stop, because the setting cannot be applied while
                    // offline.
                    ret = false;
                    break;
            }
            return ret;
        }
    }
}
