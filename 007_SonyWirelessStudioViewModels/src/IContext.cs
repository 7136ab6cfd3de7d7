namespace Sony.WirelessStudio.ViewModels
{
    using Sony.WirelessStudio.Toolkit;

    /// <summary>
    /// Defines a context.
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Gets the model locator.
        /// </summary>
        IServiceLocator ModelLocator { get; }

        /// <summary>
        /// Gets the view-model locator.
        /// </summary>
        IServiceLocator ViewModelLocator { get; }
    }
}
