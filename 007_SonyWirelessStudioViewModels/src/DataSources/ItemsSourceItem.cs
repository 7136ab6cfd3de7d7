/*
 * Pairs a value with display text fixed at construction and returned unchanged as StringValue.
 */
namespace Sony.WirelessStudio.ViewModels.DataSources
{
	public class ItemsSourceItem<T> : ItemsSourceItemBase<T>
	{
        private string stringValue;
        public ItemsSourceItem(T value, string stringValue)
            : base(value)
	    {
            this.stringValue = stringValue;
	    }

		public override string StringValue
		{
            get { return this.stringValue; }
		}
	}
}
