/*
 * List item wrapping one DanteIDMode value, displayed through the enum's ToDisplayName extension.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class DanteIDModeItem : ItemsSourceItemBase<DanteIDMode>
    {
        public DanteIDModeItem( DanteIDMode value )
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
                // Computed on each read, not cached.
                return Value.ToDisplayName();
            }
        }
    }
}
