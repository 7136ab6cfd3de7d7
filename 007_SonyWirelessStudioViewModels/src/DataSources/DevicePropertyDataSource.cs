namespace Sony.WirelessStudio.ViewModels.DataSources
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Utilities;

    /// <summary>
    /// Defines the mode for editing data source with Wireless Studio.
    /// </summary>
    public enum DevicePropertySourceEditMode
    {
        /// <summary>
        /// Editing device property that related on data source with AsyncAsPossible.
        /// </summary>
        AsyncAsPossible = 0,

        /// <summary>
        /// Editing device property that related on data source with Sync.
        /// </summary>
        Sync,

        /// <summary>
        /// Editing device property that related on data source with Async.
        /// </summary>
        Async,

        /// <summary>
        /// The Default is AsyncAsPossible.
        /// </summary>
        Default = AsyncAsPossible
    }

    /// <summary>
    /// Defines the data source related on a device property.
    /// </summary>
    public interface IDevicePropertyDataSource
    {
        /// <summary>
        /// Gets a value whether the data source is enabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets or sets the mode for editing the device property.
        /// </summary>
        DevicePropertySourceEditMode EditMode { get; set; }

        /// <summary>
        /// Waits until the editing task is done.
        /// </summary>
        void WaitUntilEditingTaskDone();

        /// <summary>
        /// Adds the error to the related device property.
        /// </summary>
        /// <param name="error">The error to add.</param>
        /// <returns>True if the error was added; otherwise false.</returns>
        bool AddErrorToDeviceProperty(IError error);
    }
}
