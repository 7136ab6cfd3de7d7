using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// A GroupPropertySource.
    /// </summary>
    public class GroupPropertySource : DevicePropertyItemsSourceBase<GroupInfo, GroupPropertySourceItem>
    {        
        #region Constructors

        /// <summary>
        /// Creates a new instance of the GroupPropertySource class.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public GroupPropertySource(ISelectableDeviceProperty<GroupInfo> deviceProperty)
            : base(deviceProperty, true)
        { }
        #endregion


        /// <summary>
        /// The function to create new instance of a GroupPropertySourceItem class.
        /// </summary>
        /// <param name="value">The value of the GroupInfo.</param>
        /// <returns>A new instance of the GroupPropertySourceItem class.</returns>
        protected override GroupPropertySourceItem CreateItemFor(GroupInfo value)
        {
            return new GroupPropertySourceItem(value);
        }

        /// <summary>
        /// Function to check whether the GroupInfo value is the GroupInfo.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <param name="value">The GroupInfo value to check.</param>
        /// <returns>True if the GroupInfo value is the one; otherwise false.</returns>
        protected override bool ItemIsForValue(GroupPropertySourceItem item, GroupInfo value)
        {
            // Groups are matched by Index alone, so two groups with the same index but different
            // names match the same item.
            return item.Value.Index == value.Index;
        }

        /// <summary>
        /// Function to get the GroupInfo value from an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The GroupInfo value.</returns>
        protected override GroupInfo ValueFor(GroupPropertySourceItem item)
        {
            return item.Value;
        }
    }

    /// <summary>
    /// A GroupPropertySourceItem.
    /// </summary>
    public class GroupPropertySourceItem : ItemsSourceItemBase<GroupInfo>
    {        
        /// <summary>
        /// Creates a new instance of GroupPropertySourceItem class.
        /// </summary>
        /// <param name="value"></param>
        public GroupPropertySourceItem(GroupInfo value)
            : base(value)
        { }


        /// <summary>
        /// Gets display string.
        /// </summary>
        public override string StringValue
        {
            // The display text is the group name.
            get { return this.Value.Name; }
        }
    }
}
