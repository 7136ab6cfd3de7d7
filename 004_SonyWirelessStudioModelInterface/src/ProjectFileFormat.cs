namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This enumeration indicates DWL project file format.
    /// </summary>
    public enum ProjectFileFormat
    {
        /// <summary>
        /// Unknown project file format
        /// </summary>
        Unknown,

        /// <summary>
        /// ".DWL2" extension file.
        /// </summary>
        DWL2,
        
        #region Only DWL3 device
        /// <summary>
        /// ".DWL3" extension file.
        /// </summary>
        DWL3,
        #endregion Only DWL3 device

        /// <summary>
        /// Latest project format.
        /// </summary>
        Latest = DWL3
    }
}
