/*
 * Wraps one ChannelInfo as a list item whose text is the channel name. It also exposes the
 * frequency formatted by FrequencyUtility and a combined name-and-frequency string.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class ChannelPropertySourceItem : ItemsSourceItemBase<ChannelInfo>
    {
        public ChannelPropertySourceItem(ChannelInfo value) : base(value)
        {
        }

        public override string StringValue { get { return this.Value.Name; } }

        public string Name { get { return this.Value.Name; } }

        public string Frequency { get { return FrequencyUtility.ToDisplayString(this.Value.Frequency); } }

        public string NameAndFrequencyCombinedString
        {
            get
            {
                // Example: a channel named A whose frequency formats as F gives "A [F]".
                return String.Format("{0} [{1}]", this.Name, this.Frequency);
            }
        }
    }
}
