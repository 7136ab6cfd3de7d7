/*
 * Base types for list items: the non-generic part gives each item display text and makes ToString
 * return it. The generic part adds a read-only Value fixed at construction.
 */
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public abstract class ItemsSourceItemBase
    {
        public abstract string StringValue { get; }

        public override string ToString()
        {
            return this.StringValue;
        }

        protected ItemsSourceItemBase()
        {
        }
    }

    public abstract class ItemsSourceItemBase<T> : ItemsSourceItemBase
    {
        public ItemsSourceItemBase(T value)
        {
            this.Value = value;
        }

        public T Value { get; }
    }
}
