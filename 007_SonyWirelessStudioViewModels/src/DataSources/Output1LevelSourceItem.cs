/*
 * Pairs an integer level with display text that is fixed at construction and returned unchanged by
 * StringValue.
 */
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class Output1LevelSourceItem : ItemsSourceItemBase<int>
    {
        private string stringValue;

        public Output1LevelSourceItem(int value, string stringValue) : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }
}
