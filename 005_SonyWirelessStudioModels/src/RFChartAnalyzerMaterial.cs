/*
 * Builds an analyzer material from one saved chart file: the title is taken from the file name and
 * the content is filled with the file's start time, samples, alerts and marks during construction.
 * Two developer-configuration switches choose how the file is read: all at once through a data
 * source, or streamed through a data reader that works either on an opened file stream or through
 * the engine. Caught or reported failures are all recorded as the same open error naming the file,
 * readable through GetErrorBag.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.IO;
    using System.Linq;
    using Sony.WirelessStudio.Models.Internal;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.ModelInterfaces;
    using log4net;
    using IRFChartAlert = Sony.WirelessStudio.ModelInterfaces.IRFChartAlert;
    using IRFChartMark = Sony.WirelessStudio.Models.Internal.IRFChartMark;

    internal class RFChartAnalyzerMaterial : RFChartMaterial, IRFChartAnalyzerMaterial
    {
        #region Constructor

        internal RFChartAnalyzerMaterial(string filePath) :
            base(new RFChartAnalyzerMaterialTitle())
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));

            this.FilePath = filePath;
            this.ErrorBag = new SingleErrorBag();

            // The title is set before loading, so it holds the file name even when loading fails.
            this.InitializeTitle();
            this.Load();
        }

        #endregion Constructor

        private void InitializeTitle()
        {
            var fileName = Path.GetFileName(this.FilePath);
            var fileNameInfo = DivideFileName(fileName);

            (this.Title as RFChartAnalyzerMaterialTitle).FileName = fileName;
            (this.Title as RFChartAnalyzerMaterialTitle).FirstPart = fileNameInfo.Item1;
            (this.Title as RFChartAnalyzerMaterialTitle).SecondPart = fileNameInfo.Item2;
        }

        private void Load()
        {
            var openContentWithDataSource = false;   // NOTE: Analyzer use the data reader for improve low memory.
            // The default false keeps the streaming reader path unless the developer configuration
            // asks for the data source.
            openContentWithDataSource = ServiceLocator.GetInstance<IDeveloperConfiguration>().GetBool("RFChartAnalyzer", "OpenContentWithDataSource", openContentWithDataSource);
            if (openContentWithDataSource)
            {
                var dataSource = new RFChartAnalyzerDataSource(this.FilePath);
                this.Load(dataSource);
            }
            else
            {
                this.LoadWithDataReader();
            }
        }
        /// <summary>
        /// A null result records the open error and leaves the content untouched, not even clearing
        /// its dirty flag. Otherwise the start time is set before samples are added, alerts go into
        /// the content, plain marks into the Normal marker and mark-alls into the MarkAll marker,
        /// and the content is marked not dirty so a freshly loaded file does not count as modified.
        /// </summary>
        private void Load(IRFChartDataSource dataSource)
        {
            var data = dataSource.GetData();
            if (data == null)
            {
                this.ErrorBag.Add(ErrorUtility.CreateError(RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.OpenError, Path.GetFileName(this.FilePath)));
                return;  // [!]
            }

            this.InternalContent.FirstSampleTime = data.Time;

            var dataNumberOfSamples = data.NumberOfSamples;
            for (int i = 0; i < dataNumberOfSamples; i++)
            {
                this.InternalContent.AddSample(data.SampleAt(i), false);
            }

            var dataNumberOfAlerts = data.NumberOfAlerts;
            for (int i = 0; i < dataNumberOfAlerts; i++)
            {
                this.InternalContent.AddAlert(data.AlertAt(i));
            }

            var marker = this.GetMarker(RFChartMarkType.Normal);
            var dataNumberOfMarks = data.NumberOfMarks;
            for (int i = 0; i < dataNumberOfMarks; i++)
            {
                marker.AddMark(data.MarkAt(i));
            }

            var markerAll = this.GetMarker(RFChartMarkType.MarkAll);
            var dataNumberOfMarkAlls = data.NumberOfMarkAlls;
            for (int i = 0; i < dataNumberOfMarkAlls; i++)
            {
                markerAll.AddMark(data.MarkAllAt(i));
            }

            this.InternalContent.IsDirty = false;
        }

        private void LoadWithDataReader()
        {
            var openContentWithEngine = false;
            openContentWithEngine = ServiceLocator.GetInstance<IDeveloperConfiguration>().GetBool("RFChartAnalyzer", "OpenContentWithEngine", openContentWithEngine);
            if (openContentWithEngine)
            {
                // A null stream makes CreateReader use the engine-based reader on FilePath instead
                // of a file stream.
                this.LoadWithDataReader(null);
            }
            else
            {
                try
                {
                    using (var fileSteram = File.OpenRead(this.FilePath))
                    {
                        this.LoadWithDataReader(fileSteram);
                    }
                }
                catch (Exception exception)
                {
                    // A file that cannot be opened is reported like one that cannot be decoded.
                    Log.Error(exception.ToString());
                    this.OnReadError(null);
                }
            }
        }
        /// <summary>
        /// Reads in two passes: the first fills the start time and samples and reports errors
        /// through OnReadError; only if no error was recorded does a second pass over the same
        /// source read alerts, marks and mark-alls, so these are added after the start time and all
        /// samples are in place. Readers are created with leaveOpen so the stream survives the
        /// first reader's disposal and can be rewound for the second pass. A missing start time is
        /// only logged.
        /// </summary>
        private void LoadWithDataReader(Stream stream)
        {
            try
            {
                using (var dataReader = this.CreateReader(stream, true))
                {
                    dataReader.ReadMetadataHandler = this.OnReadMetadata;
                    dataReader.ReadSampleHandler = this.OnReadSample;
                    dataReader.ErrorHandler = this.OnReadError;
                    dataReader.ReadToEnd();
                }

                if (this.ErrorBag.Errors.Count() == 0)
                {
                    // Start time is not read
                    if (this.InternalContent.FirstSampleTime == null)
                    {
                        Log.Error("Reading start time from SRD failed. " + this.FilePath);
                    }

                    if (stream != null)
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                    }
                    using (var dataReader = this.CreateReader(stream, true))
                    {
                        dataReader.ReadAlertHandler = this.OnReadAlert;
                        dataReader.ReadMarkHandler = this.OnReadMark;
                        dataReader.ReadMarkAllHandler = this.OnReadMarkAll;
                        dataReader.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                // A file that cannot be decoded is reported like the errors the reader reports.
                Log.Error(exception.ToString());
                this.OnReadError(null);
            }

            // Set even after a failure, so a partly loaded file also counts as unmodified.
            this.InternalContent.IsDirty = false;
        }
        private IRFChartDataReader CreateReader(Stream stream, bool leaveOpen)
        {
            if (stream == null)
            {
                return new RFChartDataReaderUsingEngine(this.FilePath);
            }
            else
            {
                return new RFChartDataReader(stream, leaveOpen);
            }
        }

        private void OnReadMetadata(DateTime startTime)
        {
            this.InternalContent.FirstSampleTime = new RFChartTime(startTime);
        }

        private void OnReadSample(RFChartSample sample)
        {
            this.InternalContent.AddSample(sample, false);
        }
        private void OnReadAlert(IRFChartAlert alert)
        {
            this.InternalContent.AddAlert(alert);
        }
        private void OnReadMark(IRFChartMark mark)
        {
            this.GetMarker(RFChartMarkType.Normal).AddMark(mark);
        }
        private void OnReadMarkAll(IRFChartMark markAll)
        {
            this.GetMarker(RFChartMarkType.MarkAll).AddMark(markAll);
        }
        /// <summary>
        /// The reported error itself is ignored; each failure becomes the same open error code
        /// carrying the file name.
        /// </summary>
        private void OnReadError(IError error)
        {
            this.ErrorBag.Add(ErrorUtility.CreateError(RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.OpenError, Path.GetFileName(this.FilePath)));
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public string FilePath { get; }
        public IErrorBag GetErrorBag() { return this.ErrorBag; }
        private SingleErrorBag ErrorBag { get; }

        /// <summary>
        /// Splits right after the first "MHz_": "A_863.000MHz_B.SRD" gives "A_863.000MHz_" and
        /// "B.SRD". When the keyword is missing or ends the name, the whole name is the first part
        /// and the second part is empty.
        /// </summary>
        private static Tuple<string, string> DivideFileName(string fileName)
        {
            // ex. \"SRD_[0001]2019-05-22_23-18-58_863.000MHz_20190522.SRD\
            const string keyword = "MHz_";
            var indexOfMHz_ = fileName.IndexOf(keyword);
            if (indexOfMHz_ == -1)
            {
                return new Tuple<string, string>(fileName, string.Empty);
            }

            var divideIndex = indexOfMHz_ + keyword.Length;
            if (fileName.Length <= divideIndex)
            {
                return new Tuple<string, string>(fileName, string.Empty);
            }

            var firstPart = fileName.Remove(divideIndex);
            var secondPart = fileName.Substring(divideIndex);
            return new Tuple<string, string>(firstPart, secondPart);
        }
    }
}
