namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides event data that carries a result code.
    /// </summary>
    public class DanteResultEventArgs : System.EventArgs
    {
        /// <summary>
        /// Result code carried with the event; its meaning is set by whoever raises the event.
        /// </summary>
        public int Result { get; set; }
    }
}
