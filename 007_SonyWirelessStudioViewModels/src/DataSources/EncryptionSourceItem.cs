/*
 * List item for one EncryptionMode value; its text comes from the enum's ToDisplayName extension
 * each time StringValue is read.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class EncryptionSourceItem : ItemsSourceItemBase<EncryptionMode>
    {
        public EncryptionSourceItem( EncryptionMode value )
            : base( value )
        {
        }

        /// <summary>
        /// Gets value as a string.
        /// </summary>
        /// <seealso cref="Value" />
        public override string StringValue
        {
            get
            {
                return Value.ToDisplayName();
            }
        }
    }
}
