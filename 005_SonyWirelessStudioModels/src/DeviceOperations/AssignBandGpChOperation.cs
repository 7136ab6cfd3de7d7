/*
 * Builds an AssignBandGpChTask from the caller's receiver, channel, band, band block, group and
 * channel indexes, adds the command and status objects held by the base class, starts the task and
 * returns it. The constructor gives the base class the Status and Command of the receiver passed
 * at construction, not those of the receiver later passed to ExecuteAssignBandGpCh.
 */
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    /// <summary>
    /// AssignBandGpチャンネルオペレーションクラスです。
    /// </summary>
    internal class AssignBandGpChOperation : ReceiverChannelFeatureBase, IAssignBandGpChOperation
    {
        /// <summary>
        /// AssignBandGpチャンネルタスクを生成、取得します。
        /// </summary>
        /// <param name="receiver">レシーバー</param>
        /// <param name="receiverChannel">レシーバーのチャンネルオブジェクト</param>
        /// <param name="bandCode">バンドコード</param>
        /// <param name="bandBlockCode">バンドブロックコード</param>
        /// <param name="groupIndex">グループのインデックス</param>
        /// <param name="channelIndex">チャンネルのインデックス</param>
        /// <param name="shouldSendDataToTX">TRにAssignBandGPチャンネルの設定値を送信するか</param>
        public IAbortableTask<ITaskResult> ExecuteAssignBandGpCh(IReceiver receiver, IReceiverChannel receiverChannel, BandCode bandCode, BandBlockCode bandBlockCode, byte groupIndex, int channelIndex, bool shouldSendDataToTX)
        {
            // The online mode is read from the shared configuration at call time, so each task
            // takes whatever mode is current when it is created.
            var executeAssignBandGpChTask = new AssignBandGpChTask(receiver, receiverChannel, this.ReceiverCommand, this.ReceiverStatus, this.ReceiverChannelStatus, bandCode, bandBlockCode, groupIndex, channelIndex, this.Configuration.OnlineMode, shouldSendDataToTX);
            // The task is started before it is returned, so callers always get a task already
            // running. No task container or busy check is used here, so overlapping calls each
            // start their own task.
            executeAssignBandGpChTask.Execute();
            return executeAssignBandGpChTask;
        }

        /// <summary>
        /// AssignBandGpチャンネルオペレーションクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="receiver">レシーバー</param>
        /// <param name="receiverChannelStatus">レシーバーのチャンネルステータス</param>
        /// <param name="configuration">コンフィグレーション</param>
        public AssignBandGpChOperation(IReceiver receiver, IReceiverChannelStatus receiverChannelStatus, IConfiguration configuration)
            : base(configuration, receiver.Status, receiver.Command, receiverChannelStatus)
        {
        }
    }
}
