using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Content of a RF chart without a monitored entity. A RF data sample is added every second.
    /// </summary>
    public interface IRFChartContent
    {
        /// <summary>
        /// The RF data sample at the first position. If no data is added since beginning, returns <c>null</c>.
        /// </summary>
        RFChartTime? FirstSampleTime { get; }

        /// <summary>
        /// The number of RF data samples.
        /// </summary>
        int NumberOfSamples { get; }

        /// <summary>
        /// The maximum number of RF data samples. If it is changed, the current number of alerts is limited by it.
        /// </summary>
        int MaxNumberOfSamples { get; }

        /// <summary>
        /// The number of RF data samples removed due to limitation.
        /// </summary>
        int NumberOfGoneSamples { get; }

        /// <summary>
        /// Returns the specified sample.
        /// </summary>
        /// <param name="index">An index of the sample. The first sample has the index <c>0</c>.</param>
        RFChartSample SampleAt(int index);

        /// <summary>
        /// Tries to get the specified sample. If the specified sample does not exist, returns <c>null</c>.
        /// </summary>
        /// <param name="index"></param>
        RFChartSample? TryToGetSampleAt(int index);

        /// <summary>
        /// Raised when RF data sample is added.
        /// </summary>
        event EventHandler<RFChartSampleAddedEventArgs> SampleAdded;

        /// <summary>
        /// Raised when the content is cleared.
        /// </summary>
        event EventHandler SamplesCleared;

        /// <summary>
        /// Raised when the front samples are removed.
        /// </summary>
        event EventHandler FrontSamplesRemoved;

        /// <summary>
        /// Gets all alerts.
        /// </summary>
        IEnumerable<IRFChartAlert> Alerts { get; }

        /// <summary>
        /// Gets the number of alerts.
        /// </summary>
        int NumberOfAlerts { get; }

        /// <summary>
        /// Gets the specified alert if it exists. Otherwise returns <c>null</c>.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        IRFChartAlert TryToGetAlertAt(int index);

        /// <summary>
        /// Raised when alert is changed.
        /// </summary>
        event NotifyCollectionChangedEventHandler AlertsChanged;

        /// <summary>
        /// Gets all marks.
        /// </summary>
        IEnumerable<IRFChartMark> Marks { get; }

        /// <summary>
        /// Gets the number of marks.
        /// </summary>
        int NumberOfMarks { get; }

        /// <summary>
        /// Gets the specified mark if if exists. Otherwise returns <c>null</c>.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        IRFChartMark TryToGetMarkAt(int index);

        /// <summary>
        /// Raised when mark is changed.
        /// </summary>
        event NotifyCollectionChangedEventHandler MarksChanged;

        /// <summary>
        /// A flag manages whether or not the Marks property of the MarkTable has been raised SortedAllMarks event or not. 
        /// </summary>
        bool SortedAllMarksPropertyRaisedFlag { get; set; }

        /// <summary>
        /// The diversity max hold of content.
        /// </summary>
        byte? DiversityMaxHold { get; }

        /// <summary>
        /// The diversity min hold of content.
        /// </summary>
        byte? DiversityMinHold { get; }
    }
}
