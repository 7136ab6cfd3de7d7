namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Interface of router setting.
    /// </summary>
    public interface IRouterSetting
    {
        /// <summary>
        /// If this model uses a router of either modes, this value is true.
        /// </summary>
        bool Available { get; set; }

        /// <summary>
        /// This property defines whether the property is editable or not.
        /// </summary>
        bool IsEditable { get; }

        /// <summary>
        /// This function saves the property to the device internal memory.
        /// </summary>
        void Save();
    }
}
