namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The status of a task.
    /// </summary>
    public interface ITaskStatus : Toolkit.IProgressSource
    {
        /// <summary>
        /// The task status code.
        /// 
        /// This code is specific to each task.
        /// </summary>
        int Code { get; }

        /// <summary>
        /// Additional information.
        /// This value is corresponding to 'Code'.
        /// </summary>
        object AdditionalInfo { get; }

        /// <summary>
        /// Contains the task status information. 
        /// The type or meaning depend on the task.
        /// </summary>
        /// <remarks>The type of this value is corresponding to 'Code'.</remarks>
        object Detail { get; }
    }
}
