namespace Sony.WirelessStudio.ViewModels
{
    using System;
    using Sony.WirelessStudio.Toolkit;

    /// <summary>
    /// Defines a ViewModel of the ProgressIndicator
    /// </summary>
    public interface IProgressViewModel
    {
        /// <summary>
        /// Gets or sets a value of the title text.
        /// </summary>
        string WindowTitle { get; set; }

        /// <summary>
        /// Gets or sets a value of the guiding message source.
        /// </summary>
        IStringSource MessageSource { get; set; }

        /// <summary>
        /// Gets or sets a value of the progress ratio source.
        /// </summary>
        IProgressSource ProgressSource { get; set; }

        /// <summary>
        /// Gets or sets a value of the <see cref="ITask" /> target to show progress of.
        /// </summary>
        ITask Task { get; set; }

        /// <summary>
        /// Gets or sets a value of <see cref="IAbortable" /> to abort the <see cref="Task" /> in progress.
        /// </summary>
        IAbortable Aborter { get; set; }

        /// <summary>
        /// Gets a value whether the progress has been aborted.
        /// </summary>
        bool Aborted { get; }

        /// <summary>
        /// Occurs when the progress finished.
        /// </summary>
        event EventHandler Finished;
    }
}
