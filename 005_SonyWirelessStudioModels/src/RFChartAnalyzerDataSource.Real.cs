/*
 * Loads chart data for one file through the engine and wraps it as RFChartData, first padding a
 * file that holds no samples with blank samples. The engine comes from the service locator unless
 * a caller passes one, and the time-range overload of GetData is not supported and throws.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.IO;
    using log4net;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.ModelInterfaces;
    using GalsaVo;

    internal class RFChartAnalyzerDataSource : IRFChartDataSource
    {
        #region Constructor

        internal RFChartAnalyzerDataSource(string filePath)
            : this(filePath, ServiceLocator.GetInstance<IEngine>())
        {
        }
        internal RFChartAnalyzerDataSource(string filePath, IEngine engine)
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));
            if (engine == null) throw new ArgumentNullException(nameof(engine));

            this.FilePath = filePath;
            this.Engine = engine;
        }

        #endregion Constructor

        private string FilePath { get; }
        private IEngine Engine { get; }

        public IRFChartData GetData(RFChartTime time, RFChartTimeSpan timeSpan)
        {
            throw new NotSupportedException();
        }

        public IRFChartData GetData()
        {
            lock (this)
            {
                // Returns null when the engine loads nothing; concurrent calls are serialized by
                // the instance lock.
                var loadedData = this.Engine.gr_LoadSRDFile(this.FilePath);
                if (loadedData == null)
                {
                    return null;
                }

                var srdFormatData = loadedData as SRDFormatData;
                this.SupplementBlankData(srdFormatData);
                return new RFChartData(srdFormatData);
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // NOTE: An empty SRD file cannot be output if no data exists in the measure from the NX series. Therefore, a processing to fill RFChartSample.Blank is done if empty SRD is read.
        private void SupplementBlankData(SRDFormatData srdFormatData)
        {
            // Padding happens only when the file holds no samples and was created after its
            // recorded start time; the number of blank samples is the distance between the two
            // times, capped at MaxNumberOfSamples, so a file created at or before its start time
            // stays empty.
            if (srdFormatData.CountData == 0)
            {
                var creationTime = new RFChartTime(File.GetCreationTime(this.FilePath));
                var startTime = new RFChartTime((DateTime)srdFormatData.TimeFrom);
                if (startTime < creationTime)
                {
                    var numberOfSamples = (creationTime - startTime).Duration();
                    if (Constants.RFChartConstants.MaxNumberOfSamples < numberOfSamples)
                    {
                        numberOfSamples = Constants.RFChartConstants.MaxNumberOfSamples;
                    }

                    // add Blank Samples (C WS SRD data)
                    for (int index = 0; index < numberOfSamples; index++)
                    {
                        srdFormatData.AddData(RFChartSample.Blank); // b_MeasureData=false .uA_MeasureData=0.
                    }
                }
            }
        }
    }
}
