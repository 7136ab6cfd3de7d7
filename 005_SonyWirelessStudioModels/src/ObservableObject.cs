namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a base class for an object that can be observed.
    /// </summary>
    public class ObservableObject : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Initializes a new instance of the ObservableObject class.
        /// </summary>
        public ObservableObject() : base()
        {
        }
    }
}
