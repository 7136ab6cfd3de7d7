namespace Sony.WirelessStudio.ViewModels.DataSources
{
    #region Namespace Directives


    #endregion

    /// <summary>
    /// Defines the data source corresponding to <see cref="MultiChannelWindow" />.
    /// </summary>
    public interface IRFChartSyncControlsDataManager
    {
        /// <summary>
        /// Gets or sets the flag to be able to synchronize controls.
        /// </summary>
        bool IsSynchronizable { get; set; }

        /// <summary>
        /// Gets or sets the flag to be able to enable auto scrolling.
        /// </summary>
        bool AutoScrollEnabled { get; set; }

        /// <summary>
        /// Gets or sets the square of zoom ratio.
        /// </summary>
        int ZoomScaleValue { get; set; }

        /// <summary>
        /// Gets or sets the offset ratio to by multiplied by maximum horizontal value.
        /// </summary>
        double HorizontalOffsetRatio { get; set; }

        /// <summary>
        /// Update all of properties and raise <see cref="PropertyChanged" /> event on each property that is changed.
        /// </summary>
        /// <param name="autoScrollEnabled">The new <see cref="AutoScrollEnabled" />.</param>
        /// <param name="zoomScaleValue">The new <see cref="ZoomScaleValue" />.</param>
        /// <param name="horizontalOffsetRatio">The new <see cref="HorizontalOffsetRatio" />.</param>
        void UpdateAndRaiseAll(bool autoScrollEnabled, int zoomScaleValue, double horizontalOffsetRatio);
    }
}
