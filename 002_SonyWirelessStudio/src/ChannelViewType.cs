/*
 * Int-backed channel view: Normal 0, or the master 1 or slave 2 side of a 1Ch4Diver layout.
 */
namespace Sony.WirelessStudio;

public enum ChannelViewType
{
    Normal = 0,
    MasterOf1Ch4Diver = 1,
    SlaveOf1Ch4Diver = 2,
}
