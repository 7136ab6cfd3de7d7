/*
 * Value that pairs a Dante name with a channel index and compares field by field through the ==
 * operator, which both Equals overloads also use. Empty stands for no channel, with an empty name
 * and index -1.
 */
namespace Sony.WirelessStudio.Models
{
    internal struct DanteChannelInfo
    {
        public string DanteName { get; set; }

        public int ChannelIndex { get; set; }

        public static DanteChannelInfo Empty
        {
            get
            {
                // Each read builds a new value, and any two Empty values compare equal because
                // both of their fields match.
                return new DanteChannelInfo { DanteName = string.Empty, ChannelIndex = -1 };
            }
        }

        public static bool operator ==(DanteChannelInfo lhs, DanteChannelInfo rhs)
        {
            return lhs.DanteName == rhs.DanteName && lhs.ChannelIndex == rhs.ChannelIndex;
        }

        public static bool operator !=(DanteChannelInfo lhs, DanteChannelInfo rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(DanteChannelInfo obj)
        {
            return this == obj;
        }

        public override bool Equals(object obj)
        {
            return obj is DanteChannelInfo && Equals((DanteChannelInfo)obj);
        }
    }
}
