/*
 * Saves every grapher material's chart content, limited to the sample count currently reported by
 * the capture status, into a folder it creates if needed. Each file name is built from the
 * material's title sequence number, receiver channel, frequency, transmitter name and the local
 * time. A CSV copy is also written when a CSV folder is given. A material that cannot be saved is
 * skipped without changing the result. Each successful save records EndTime as its first sample
 * time plus the sample count, which the auto-save subclass uses to clear the graph.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Sony.WirelessStudio.Models.Constants;
using IRFChartContent = Sony.WirelessStudio.Models.Internal.IRFChartContent;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RFChartGrapherSaveAllContentsTask : RFChartSaveAllContentsTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly RFChartGrapherCaptureStatus _captureStatus;

        private readonly bool _outputFolderIsManaged;

        private readonly string _csvFolderPath;

        /// <summary>
        /// Always passes dirtyContentOnly false. folderIsManaged is only forwarded to the CSV
        /// exporter.
        /// </summary>
        internal RFChartGrapherSaveAllContentsTask(IRFChartMaterialsSource materialsSource, string folderPath,
            bool folderIsManaged, RFChartGrapherCaptureStatus captureStatus, string csvFolderPath = null)
                : base(materialsSource, folderPath, dirtyContentOnly: false)
        {
            if (captureStatus == null)
            {
                throw new ArgumentNullException(nameof(captureStatus));
            }

            _outputFolderIsManaged = folderIsManaged;
            _captureStatus = captureStatus;
            _csvFolderPath = csvFolderPath;
        }

        /// <summary>
        /// Keeps the value from the last material that was saved. It is not set when no material
        /// was saved.
        /// </summary>
        protected RFChartTime EndTime { get; private set; }

        /// <summary>
        ///     タスク処理を行う。
        /// </summary>
        /// <param name="async">非同期の場合は<see langword="true"/>、そうでなければ<see langword="false"/></param>
        /// <returns>タスクの結果</returns>
        protected override ITaskResult Process(bool async)
        {
            // Takes a snapshot, so the material count and progress step stay fixed during the
            // loop.
            var materials = MaterialsSource.Materials.ToArray();
            if (materials.Length == 0)
            {
                return TaskResultConstants.Complete;
            }

            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder already exists.
            if (!Directory.CreateDirectory(FolderPath).Exists)
            {
                return TaskResultConstants.UnspecifiedError;
            }

            // For example, 4 materials give steps of 0.25. The step is added even when a material
            // is skipped, so progress still reaches 1.0.
            double progressStep = 1.0 / materials.Length;

            // The sample count is read once, so every file in this run covers the same number of
            // samples.
            int sampleCount = _captureStatus.NumberOfSamples;
            foreach (var material in materials)
            {
                Save(material, sampleCount);
                InternalStatus.Progress += progressStep;
            }

            return TaskResultConstants.Complete;
        }

        private void Save(IRFChartMaterial material, int sampleCount)
        {
            if (!(material.Content is IRFChartContent content))
            {
                return;
            }

            // Without a first sample time there is no EndTime to compute, so the material is not
            // saved at all.
            RFChartTime? firstSampleTime = content.FirstSampleTime;
            if (firstSampleTime == null)
            {
                Log.Error("FirstSampleTime is null.");
                return;
            }

            string srdFilePath = MakeFilePath(FolderPath, material);
            // On failure the method returns before the CSV export and before EndTime is updated.
            if (!RFChartUtility.Save(content, srdFilePath, sampleCount))
            {
                return;
            }

            if (_csvFolderPath != null)
            {
                var csvFilePath = Path.Combine(_csvFolderPath, RFChartUtility.MakeCSVFileName(Path.GetFileName(srdFilePath)));
                Models.RFChartCSVExporter.Export(content, csvFilePath, _outputFolderIsManaged, sampleCount);
            }

            // SRDファイルを保存した区間の最終時刻を次回保存分の開始時刻として取っておく
            var firstTimestamp = firstSampleTime.Value;
            // The end time is the first sample time advanced by sampleCount through AddDuration.
            EndTime = firstTimestamp.AddDuration(sampleCount);
        }

        private static string MakeFilePath(string folderPath, IRFChartMaterial material)
        {
            string fileName = MakeFileNameWithoutExtension(material);
            // The extension is appended after a dot. A material that yields an empty name produces
            // a file called just the dot and the extension.
            return Path.Combine(folderPath, fileName) + "." + RFChartConstants.FileExtension;
        }

        /// <summary>
        /// Builds a name such as 3_RX_F_TX_142530, joining the sequence number, receiver name,
        /// frequency, transmitter name and local time. It returns an empty name for materials that
        /// are not grapher materials or that have no receiver channel.
        /// </summary>
        private static string MakeFileNameWithoutExtension(IRFChartMaterial material)
        {
            // When the material is not a grapher material, title and channel are null, and the
            // null title returns an empty name.
            var title = ((material as RFChartGrapherMaterial)?.Title) as IRFChartGrapherMaterialTitle;
            if (title == null)
            {
                return string.Empty;
            }

            var receiverChannel = ((material as RFChartGrapherMaterial)?.ReceiverChannel) as IReceiverChannel;
            if (receiverChannel == null)
            {
                return string.Empty;
            }

            int seqNumber = title.SequenceNumber;
            string rxName = MakeReceiverChannelName(receiverChannel);
            string frequency = Toolkit.FrequencyUtility.ToDisplayString(receiverChannel.GetFrequency());
            string txName = MakeTransmitterName(receiverChannel);
            // The time is only precise to the second, so two saves in the same second with
            // matching other parts get the same name.
            string now = DateTime.Now.ToString("HHmmss");

            return string.Format("{0}_{1}_{2}_{3}_{4}", seqNumber, rxName, frequency, txName, now);
        }

        private static string MakeReceiverChannelName(IReceiverChannel receiverChannel)
        {
            // A channel with no receiver passes an empty name to ToIdentifiedString.
            string rxName = receiverChannel.Receiver?.Status.CommonStatus.ReceiverName ?? string.Empty;
            return receiverChannel.ToIdentifiedString(rxName);
        }

        private static string MakeTransmitterName(IReceiverChannel receiverChannel)
        {
            // A null or empty transmitter name is written as CommonConstants.NoData.
            string name = receiverChannel.TransmitterNameProperty.Value;
            if (string.IsNullOrEmpty(name))
            {
                return CommonConstants.NoData;
            }

            return ReplaceProhibitedCharactersInTXName(name, TransmitterNameRule.GetValidCharacters(), 'x');
        }

        /// <summary>
        /// Keeps the length and replaces each character not in validChars. For example, if
        /// validChars held only letters and digits, TX-1 with the replacement x would become TXx1.
        /// </summary>
        private static string ReplaceProhibitedCharactersInTXName(string txName, char[] validChars, char replacement)
        {
            char[] source = txName.ToCharArray();
            int length = source.Length;
            char[] replaced = new char[length];
            for (int i = 0; i < length; i++)
            {
                var x = source[i];
                if (validChars.Contains(x))
                {
                    replaced[i] = x;
                }
                else
                {
                    replaced[i] = replacement;
                }
            }
            return new string(replaced);
        }
    }
}
