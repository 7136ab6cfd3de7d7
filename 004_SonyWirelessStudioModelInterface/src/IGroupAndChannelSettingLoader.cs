/*
 * Loads a band, group and channel triple, returning an awaitable task.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IGroupAndChannelSettingLoader
    {
        ITask<ITaskResult> Load(BandCode band, Byte group, UInt16 channel);
    }
}
