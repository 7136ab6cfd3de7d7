/*
 * Assigns band, band block, group and channel to a receiver channel as one abortable task.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IAssignBandGpChOperation
    {
        IAbortableTask<ITaskResult> ExecuteAssignBandGpCh(IReceiver receiver, IReceiverChannel receiverChannel, BandCode bandCode, BandBlockCode bandBlockCode, byte groupIndex, int channelIndex, bool shouldSendDataToTX);
    }

}
