/*
 * Runs a clear channel scan on a receiver channel and turns its outcome into message windows or a
 * channel change. CreateInstance pulls the scan operation, the band property and the
 * group-and-channel property from the receiver channel and hands them to the constructor, which
 * also reads the RF level unit setting once. Execute saves the current band, group and channel,
 * starts the scan, waits for it, and branches first on the task result code and then on the scan
 * result code. If the user picks a detected channel, ExecuteChangeGroupAndChannel applies it; if
 * the user cancels, the saved values are restored. MakeDetectedItemStrings and
 * MakeDetectedItemString build the numbered lines that the result window lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
namespace Sony.WirelessStudio.ViewModels.Activities
{
    internal class ClearChannelScanActivity : ChannelScanActivityBase
    {
        private IClearChannelScanOperation ClearChannelScanOperation { get; }
        private IDeviceProperty<BandInfo> BandProperty { get; }
        private IGroupAndChannelProperty GroupAndChannelProperty { get; }
        private RFLevelUnit RFLevelUnit { get; }
        protected override string Title { get { return "Clear Channel"; } }

        /// <summary>
        /// Throws ArgumentNullException for a null channel, and ArgumentException when the scan
        /// operation or either property is missing. The ownerWindow argument is passed through
        /// unchecked and may be null.
        /// </summary>
        public static ClearChannelScanActivity CreateInstance(IReceiverChannel receiverChannel, Window ownerWindow)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            var op = receiverChannel.ClearChannelScanOperation;
            if (op == null)
            {
                throw new ArgumentException("Failed to create an clear channel scan operation", "receiverChannel");
            }

            // Because of the as cast, a band property of some other type becomes null and raises
            // the same exception as a missing one.
            var band = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;
            if (band == null)
            {
                throw new ArgumentException("Failed to get an band property", "receiverChannel");
            }

            var gpch = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (gpch == null)
            {
                throw new ArgumentException("Failed to get an group and channel property", "receiverChannel");
            }
            return new ClearChannelScanActivity(op, band, gpch, ownerWindow);
        }

        /// <summary>
        /// Repeats the null checks so that callers who bypass CreateInstance still get
        /// ArgumentNullException.
        /// </summary>
        public ClearChannelScanActivity(
            IClearChannelScanOperation clearChannelScanOperation,
            IDeviceProperty<BandInfo> bandProperty,
            IGroupAndChannelProperty gpchProperty,
            Window ownerWindow)
        {
            if (clearChannelScanOperation == null)
            {
                throw new ArgumentNullException("clearChannelScanOperation");
            }
            if (bandProperty == null)
            {
                throw new ArgumentNullException("bandProperty");
            }
            if (gpchProperty == null)
            {
                throw new ArgumentNullException("gpchProperty");
            }

            ClearChannelScanOperation = clearChannelScanOperation;
            BandProperty = bandProperty;
            GroupAndChannelProperty = gpchProperty;

            // Execute中に設定を切り替えるわけではないので、先に設定値を取り出しておく
            this.RFLevelUnit = Context.Instance.ModelLocator.GetInstance<IOtherSetting>()
                               .TheUnitofRFLevelSetting;
            OwnerWindow = ownerWindow;
        }

        /// <summary>
        /// クリアチャンネルスキャンを実行する。(スペアチャンネル取得シーケンスも実行する)
        /// </summary>
        public void Execute()
        {
            // 現在設定されている値を保存しておく
            var band = BandProperty.Value.Code;
            // These values are taken before the scan starts so that the Cancel branch below can
            // put them back.
            var groupIndex = GroupAndChannelProperty.Group.Value.Index;
            var channelIndex = GroupAndChannelProperty.Channel.Value.Index;

            // クリアチャンネルスキャンを開始
            var op = this.ClearChannelScanOperation.Execute();
            // A null operation means the scan could not start, and the method returns without
            // showing any message.
            if (op == null)
            {
                return; // 開始できなかった場合はここで終了
            }

            // 完了するまで待機する。
            OpenWaitingProgressWindow(op);

            // The result is read before Cleanup releases the operation, so from here on only the
            // result object is used.
            var result = op.Result;
            CleanupUtility.Cleanup(op);

            // ユーザーが中止した場合
            if (result.ResultCode == TaskResultCode.Aborted)
            {
                // An aborted task shows the same "Canceled" text as a Canceled scan code, with no
                // error image.
                new OpenSingleMessageWindowMessage()
                    .Do(x => x.Caption = Title)
                    .Do(x => x.MessageText = "Canceled")
                    .Do(x => x.OwnerWindow = OwnerWindow)
                    .Send();
                return;
            }

            // 中止したわけではないが、結果が正常でない場合
            if (result.ResultCode != TaskResultCode.Complete)
            {
                // Only connection errors raise a message box; any other failed result code ends
                // silently.
                if (ErrorUtility.ErrorsContainConnectionError(result.Errors))
                {
                    new OpenMessageBoxMessage()
                        .Do(x => x.Caption = Title)
                        .Do(x => x.MessageText = "The communication error occurred.")
                        .Do(x => x.OwnerWindow = OwnerWindow)
                        .Do(x => x.Image = MessageBoxImage.Error)
                        .Send();
                }
                return;
            }

            // ここから先は成功した場合のみ処理
            var spectrumResult = result.Detail as ISpectrumChannelScanResult;
            // A completed task whose Detail is not a spectrum scan result also ends without any
            // message.
            if (spectrumResult == null)
            {
                return;
            }

            // Result codes other than the three handled here fall through the switch and do
            // nothing.
            switch (spectrumResult.Code)
            {
                case ChannelScanResultCode.Detected: // 正常に検出できた場合
                    var detectedItemStrings = MakeDetectedItemStrings(
                            spectrumResult.DetectedItems, this.RFLevelUnit);
                    var messsage = new OpenClearChannelScanResultWindowMessage(detectedItemStrings, OwnerWindow);
                    MessageUtility.Send(messsage);
                    switch (messsage.UserAction)
                    {
                        case CommonUserAction.OK:
                            // IndexOfSelectedChannel is a position in DetectedItems, in the order
                            // MakeDetectedItemStrings listed them; choosing the line "No.2" gives
                            // index 1. With no selection (-1), OK does nothing, whereas Cancel
                            // restores the saved values.
                            if (messsage.IndexOfSelectedChannel == -1)
                            {// 何も選択されていない場合は何もせずに終了する
                                break; // switch文から抜ける
                            }

                            // 選択されたチャンネルを取得
                            var selectedChannelIndex = spectrumResult.DetectedItems.ToArray()[messsage.IndexOfSelectedChannel].Channel.Index;

                            // チャンネル変更を実行
                            ExecuteChangeGroupAndChannel(
                                    spectrumResult.Band, spectrumResult.Group, selectedChannelIndex);
                            break;
                        // Restores the saved band, group and channel, passing false and blocking
                        // until done, with no progress window.
                        case CommonUserAction.Cancel:
                            // 元々設定されていたバンド＆グループ＆チャンネルに戻す（問答無用で）
                            GroupAndChannelProperty.ChangeData(band, groupIndex, channelIndex, false).WaitUntilDone();
                            break;
                    }
                    break;
                case ChannelScanResultCode.NotDetected: // 検出できなかった場合
                    new OpenSingleMessageWindowMessage()
                        .Do(x => x.Caption = Title)
                        .Do(x => x.MessageText = "Not Detect")
                        .Do(x => x.OwnerWindow = OwnerWindow)
                        .Send();
                    break;
                case ChannelScanResultCode.Canceled: // ユーザーによって中止された
                    new OpenSingleMessageWindowMessage()
                        .Do(x => x.Caption = Title)
                        .Do(x => x.MessageText = "Canceled")
                        .Do(x => x.OwnerWindow = OwnerWindow)
                        .Send();
                    break;
            }
        }
        /// <summary>
        /// Applies the chosen channel. The callback given to ChangeData runs the CheckSendDataToTX
        /// prompt through a blocking UIDispatcher.Invoke, so the user's answer is stored in
        /// sentDataToTx before the callback returns it.
        /// </summary>
        private void ExecuteChangeGroupAndChannel(BandCode band, Byte groupIndex, UInt16 channelIndex)
        {
            bool sentDataToTx = false;
            var result = GroupAndChannelProperty.ChangeData(band, groupIndex, channelIndex, () =>
            {
                DispatcherHelper.UIDispatcher.Invoke(
                    () => sentDataToTx = GroupAndChannelActivity.CheckSendDataToTX(OwnerWindow)
                );
                return sentDataToTx;
            });

            // A null task means the change never started, so nothing is waited on or shown.
            if (result == null)
            {
                return;
            }

            // Abortable tasks are waited on behind a progress window; any other task blocks this
            // thread in WaitUntilDone.
            if (result is IAbortableTask)
            {// インターフェースを持っていたらウェイティングウィンドウを開く
                OpenWaitingProgressWindow(result as IAbortableTask);
            }
            else
            {
                result.WaitUntilDone();
            }

            // The transmitter notice appears only if the change completed and the user agreed to
            // send; if the callback never ran, sentDataToTx stays false.
            if (result.Result.ResultCode == TaskResultCode.Complete && sentDataToTx)
            { GroupAndChannelActivity.ShowInformationThatTransmitterSettingChanged(); }
        }

        /// <summary>
        /// クリアチャンネルスキャンで検出された周波数一覧情報を表示文言に変換する
        /// </summary>
        /// <param name="detectedItems">検出アイテム一覧</param>
        /// <param name="rfLevelUnit">RFレベル単位</param>
        /// <returns>表示文言のリスト</returns>
        /// <example>[No.1 : 30.0dBm / DAEW / 600MHz and No.2 : 28.3dBm / DAUHF / 580MHz ]</example>
        /// <example>[No.1 : 67.1dBuV/m / rX4 / CH35 / 542MHz and No.2 : 55.1dBuV/m / rX2 / 614.210MHz ]</example>
        private static IEnumerable<string> MakeDetectedItemStrings(
            IEnumerable<ChannelScanDetectedItem> detectedItems,
            RFLevelUnit rfLevelUnit)
        {
            var list = new List<string>();
            // Every unit other than dBuVemf falls back to the dBm label.
            var rfLevelUnitString = RFLevelUnit.dBm.ToString();
            // Only the label is reduced to two choices; the numeric value still receives the full
            // rfLevelUnit in MakeDetectedItemString.
            if (rfLevelUnit == RFLevelUnit.dBuVemf)
            {
                rfLevelUnitString = RFLevelUnit.dBuVemf.ToString();
            }
            // The display type is read once here and used for every line in this call.
            var gpchDisplayType = Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>().DisplayType;
            // The counter starts at 0 and the shown number is i + 1, so the third detected item
            // becomes "No.3".
            var i = 0;
            foreach (var e in detectedItems)
            {
                list.Add(MakeDetectedItemString(i + 1, e, rfLevelUnit, rfLevelUnitString, gpchDisplayType));
                i++;
            }
            return list;
        }

        /// <summary>
        /// クリアチャンネルスキャンで検出された周波数情報を表示文言に変換する
        /// </summary>
        /// <param name="detectedItem">検出された周波数情報</param>
        /// <param name="number">行番号（表示用）</param>
        /// <param name="rfLevelUnit">RFレベル単位</param>
        /// <param name="rfLevelUnitString">RFレベル単位文字列</param>
        /// <param name="gpchDisplayType">グループチャンネル表示設定</param>
        /// <returns>表示文言</returns>
        /// <example>No.1 : 30.0dBm / DAEW / 600MHz</example>
        /// <example>No.1 : 67.1dBuV/m / rX4 / CH35 / 542.000MHz</example>
        private static string MakeDetectedItemString(
                    int number,
                    ChannelScanDetectedItem detectedItem,
                    RFLevelUnit rfLevelUnit,
                    string rfLevelUnitString,
                    GpChDisplayType gpchDisplayType)
        {
            // Joins five parts: the number, the level converted by RFLevelUtility.GetRFLevel into
            // rfLevelUnit, the unit label, the channel text and the frequency text. The last two
            // both follow the group and channel display type.
            return string.Format("No.{0} : {1}{2} / {3} / {4}",
                                        number,
                                        RFLevelUtility.GetRFLevel(detectedItem.RFLevel, rfLevelUnit),
                                        rfLevelUnitString,
                                        detectedItem.Channel.ToDisplayString(gpchDisplayType),
                                        detectedItem.Channel.ToDisplayFrequency(gpchDisplayType));
        }
    }
}
