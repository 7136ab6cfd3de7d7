/*
 * Tests the RF chart analyzer taken from a DevicesWorld fixture that every test in the class
 * shares. MakeContent builds a chart in memory, RFChartUtility saves it into a fresh folder, and
 * the analyzer opens, shows, marks, closes or saves it again. Because the fixture is shared, the
 * constructor closes every file left open by an earlier test, so Materials starts empty in each
 * test. Open runs OpenFiles as a job and returns its result, so per-file errors can be read from
 * it. The last three tests work below the analyzer, on the engine reader and writer, on
 * RFChartDataReader and on the content's sample limit.
 */
using System;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsRFChart
{
    /// <summary>
    /// The RF chart analyzer of ModelManager's registrations: saved SRD files opened, shown, marked
    /// and saved again, and the rules of the files it reads.
    /// </summary>
    public class RFChartAnalyzerTests : IClassFixture<DevicesWorld>
    {
        /// <summary>
        /// A fixed start time, so times read back from files can be compared exactly.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 6, 10, 20, 30);
        /// <summary>
        /// One statistics value serves every branch of every sample; the engine test reads its Max
        /// back from branch D.
        /// </summary>
        private static readonly RFChartRFStatistics Level = new RFChartRFStatistics(50, 60, 40);

        private readonly DevicesWorld world;

        public RFChartAnalyzerTests(DevicesWorld world)
        {
            this.world = world;
            // Clears files that an earlier test on the shared fixture left open.
            Analyzer.CloseAllFiles();
        }

        private IRFChartAnalyzerManager Analyzer => world.Get<IRFChartAnalyzerManager>();

        /// <summary>
        /// Only QL differs between samples; every other argument is constant.
        /// </summary>
        private static RFChartSample Sample(ushort ql) => new RFChartSample(ql, Level, Level, Level, Level, Level, 30, 4, 255);

        /// <summary>
        /// Three samples from <see cref="Start"/>, alerts in the second and third, a mark in the
        /// second.
        /// </summary>
        internal static RFChartContent MakeContent()
        {
            var content = new RFChartContent { FirstSampleTime = new RFChartTime(Start) };
            for (ushort i = 0; i < 3; i++)
            {
                // The three samples have QL 5000, 5001 and 5002; the false argument is passed to
                // every AddSample call.
                content.AddSample(Sample((ushort)(5000 + i)), false);
            }
            // The alerts fall at +1 s and +2 s and the mark at +1.5 s; the ordering and coverage
            // tests rely on these times.
            content.AddAlert(new RFChartAlert(RFChartAlertType.RFLow, Start.AddSeconds(1)));
            content.AddAlert(new RFChartAlert(RFChartAlertType.QLLow, Start.AddSeconds(2)));
            content.AddMark(new RFChartMark(RFChartMarkType.Normal, Start.AddSeconds(1.5), "take 1", 0));
            return content;
        }

        private string NewFolder()
        {
            // A folder named by a new GUID, so files from different tests never share a path.
            var folder = Path.Combine(world.Get<IConfiguration>().MessageLogDirectoryPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private string SavedFile(string name)
        {
            var path = Path.Combine(NewFolder(), name);
            // Save reports success as a bool, and this fails the test at once if the save did not
            // happen.
            Assert.True(RFChartUtility.Save(MakeContent(), path));
            return path;
        }

        private ITaskResult Open(params string[] paths) => world.Run(Analyzer.OpenFiles(paths));

        [Fact]
        public void ASavedFileOpensWithItsContentAndSavesAgainWithItsCsv()
        {
            var path = SavedFile("Stage_863.000MHz_20240506.srd4");

            Assert.Equal(TaskResultCode.Complete, Open(path).ResultCode);

            var material = Analyzer.Materials.Single();
            // SecondPart is the final underscore-separated part of the file name, extension
            // included.
            Assert.Equal("20240506.srd4", ((IRFChartAnalyzerMaterialTitle)material.Title).SecondPart);
            var content = material.Content;
            Assert.Equal(Start, content.FirstSampleTime.Value.DateTime);
            Assert.Equal(5002, content.SampleAt(2).QL);
            Assert.Equal(2, content.NumberOfAlerts);
            Assert.Equal("take 1", content.Marks.Single().Description);
            Assert.False(material.IsDirty);

            var again = NewFolder();
            // Puts a file of the same name in the target folder first; the byte comparison below
            // shows that the save replaced it.
            File.WriteAllBytes(Path.Combine(again, Path.GetFileName(path)), new byte[2000]);
            var saveSetting = world.Get<IRFChartGrapherSaveSetting>();
            // The CSV setting lives on the shared fixture, so finally turns it off again even when
            // the save fails.
            saveSetting.OutputCSVFilesEnabled = true;
            try
            {
                Assert.Equal(TaskResultCode.Complete, world.Run(Analyzer.SaveContent(material, again)).ResultCode);
            }
            finally
            {
                saveSetting.OutputCSVFilesEnabled = false;
            }
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(Path.Combine(again, Path.GetFileName(path))));
            // The CSV takes the chart file's name with a .csv extension and holds one row for each
            // of the three samples.
            using (var csv = File.OpenRead(Path.Combine(again, "Stage_863.000MHz_20240506.csv")))
            {
                Assert.Equal(3, RFChartCSVDocument.ReadSamples(csv).Count());
            }
        }

        [Fact]
        public void AnUnreadableOrAlreadyOpenFileIsReportedAndNotOpened()
        {
            var broken = Path.Combine(NewFolder(), "broken.srd4");
            // 300 filler bytes that do not form a chart file.
            File.WriteAllBytes(broken, Enumerable.Repeat((byte)0xAB, 300).ToArray());
            var good = SavedFile("good.srd4");

            // The broken file comes first, and it gives the only error, while the good file after
            // it still opens.
            var result = Open(broken, good);

            Assert.Equal((int)RFChartAnalyzerError.Code.OpenError, result.Errors.Single().Code);
            Assert.Single(Analyzer.Materials);
            // Opening a file that is already loaded fails with FileAlreadyLoaded and does not add
            // it twice.
            Assert.Equal((int)RFChartAnalyzerError.Code.FileAlreadyLoaded, Open(good).Errors.Single().Code);
        }

        [Fact]
        public void AMissingFileIsReportedAndTheNextFileStillOpens()
        {
            var result = Open(Path.Combine(NewFolder(), "missing.srd4"), SavedFile("good.srd4"));

            Assert.Equal((int)RFChartAnalyzerError.Code.OpenError, result.Errors.Single().Code);
            Assert.Single(Analyzer.Materials);
        }

        [Fact]
        public void ATruncatedFileIsReportedAndNotOpened()
        {
            var path = SavedFile("cut.srd4");
            var bytes = File.ReadAllBytes(path);
            // Dropping the last 30 bytes gives OpenError, and nothing is kept from the partial
            // file.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 30).ToArray());

            Assert.Equal((int)RFChartAnalyzerError.Code.OpenError, Open(path).Errors.Single().Code);
            Assert.Empty(Analyzer.Materials);
        }

        [Fact]
        public void MarksAreAddedEditedAndRemovedOnOneChartOrOnAllAndChangedChartsSaved()
        {
            Open(SavedFile("a.srd4"), SavedFile("b.srd4"));
            var first = Analyzer.Materials.First().Content;
            var time = Start.AddSeconds(2);

            // Only the first chart gets a mark, so only it becomes dirty.
            Analyzer.AddMark(first, "cue", time);
            var saved = NewFolder();
            // With true, SaveAllContents writes only the changed chart: the folder ends up holding
            // a.srd4 alone, and no chart stays dirty.
            Assert.Equal(TaskResultCode.Complete, world.Run(Analyzer.SaveAllContents(saved, true)).ResultCode);
            Assert.Equal(new[] { "a.srd4" }, Directory.GetFiles(saved).Select(Path.GetFileName));
            Assert.False(Analyzer.DirtyContentExists);

            Assert.True(Analyzer.CanAddMarkToAllContents(time));
            Analyzer.AddMarkToAllContents("scene", time);

            var cue = first.Marks.Single(x => x.Description == "cue");
            Analyzer.FindMarkerFor(cue).EditDescription(cue, "cue 2");
            // Marks are listed by time. After the move, cue 2 is at +1 s, take 1 at +1.5 s and
            // scene at +2 s, which gives the asserted order.
            Analyzer.FindMarkerFor(cue).EditDateTime(cue, Start.AddSeconds(1));
            Assert.Equal(new[] { "cue 2", "take 1", "scene" }, first.Marks.Select(x => x.Description));
            var scene = first.Marks.Single(x => x.Type == RFChartMarkType.MarkAll);
            // The other chart got exactly one MarkAll mark from AddMarkToAllContents.
            Assert.Single(Analyzer.Materials.Last().Content.Marks, x => x.Type == RFChartMarkType.MarkAll);
            Assert.True(Analyzer.DirtyContentExists);

            Assert.True(Analyzer.FindMarkerFor(cue).RemoveMark(cue));
            // Removing the MarkAll mark through the mark-all marker takes it off every chart,
            // leaving take 1 alone on each.
            Analyzer.GetMarkAllMarker().RemoveMark(scene);
            Assert.All(Analyzer.Materials, x => Assert.Equal("take 1", x.Content.Marks.Single().Description));
        }

        [Fact]
        public void AChartShowsTheSelectedFileUntilThatFileIsClosed()
        {
            Open(SavedFile("a.srd4"), SavedFile("b.srd4"), SavedFile("c.srd4"));
            var main = Analyzer.MainMonitor;
            var b = Analyzer.Materials.ElementAt(1);
            main.SelectedMaterialIndex = 1;
            // The new chart starts on the main monitor's selection, which is b.
            Analyzer.AddMonitor();
            var chart = Analyzer.Monitors.Last();
            Assert.Same(b, chart.SelectedMaterial);

            main.SelectedMaterialIndex = 0;
            // Closes a, the main monitor's selection; main drops to -1, and index 0 then points at
            // b, since a is gone.
            Analyzer.CloseSelectedFile();
            Assert.Equal(-1, main.SelectedMaterialIndex);
            main.SelectedMaterialIndex = 0;
            Assert.Same(b, main.SelectedMaterial);
            Assert.Same(b, chart.SelectedMaterial);

            // Closing b also removes the chart that showed it, leaving only the main monitor.
            Analyzer.CloseSelectedFile();
            Assert.Single(Analyzer.Monitors);
        }

        [Fact]
        public void TheEngineReadsAndWritesTheSameFiles()
        {
            var path = Path.Combine(NewFolder(), "engine.srd4");
            using (var writer = new RFChartDataWriterUsingEngine(path, Start, world.Engine))
            {
                // Writes the three samples, with Start + 3 s as the end time passed to Save.
                Assert.True(RFChartUtility.Save(MakeContent(), writer, 3, new RFChartTime(Start).AddDuration(3)));
            }

            var data = new RFChartAnalyzerDataSource(path, world.Engine).GetData();

            Assert.Equal(Start, data.Time.DateTime);
            Assert.Equal(new ushort[] { 5000, 5001, 5002 }, Enumerable.Range(0, data.NumberOfSamples).Select(i => data.SampleAt(i).QL));
            Assert.Equal(Level.Max, data.SampleAt(0).RFBranchD.Max);
            // Alert index 1 is the QLLow alert at +2 s.
            Assert.Equal(RFChartAlertType.QLLow, ((Models.Internal.IRFChartAlert)data.AlertAt(1)).AlertType);
            Assert.Equal("take 1", data.MarkAt(0).Description);
        }

        [Fact]
        public void AFileCoversTheSamplesAskedForAndTheOccurrencesBeforeTheirEnd()
        {
            var path = Path.Combine(NewFolder(), "two.srd4");
            var content = MakeContent();

            // Saves only the first two samples, and the save also clears the content's dirty flag.
            Assert.True(RFChartUtility.Save(content, path, sampleCount: 2));
            Assert.False(content.IsDirty);

            int samples = 0, alerts = 0, marks = 0;
            using (var reader = new RFChartDataReader(path))
            {
                reader.ReadSampleHandler = x => samples++;
                reader.ReadAlertHandler = x => alerts++;
                reader.ReadMarkHandler = x => marks++;
                reader.ReadToEnd();
            }
            // Two samples cover 10:20:30 and :31; the alert at :32 lies at the file's end.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { samples, alerts, marks });
        }

        [Fact]
        public void AFullContentKeepsTheLatestDayOfSamples()
        {
            var content = new RFChartContent { FirstSampleTime = new RFChartTime(Start) };
            // <= adds MaxNumberOfSamples + 1 samples, one more than the limit.
            for (var i = 0; i <= content.MaxNumberOfSamples; i++)
            {
                content.AddSample(Sample(1), false);
            }

            // 86400 is one day of one-second samples. The one sample over the limit drops the
            // oldest, which moves FirstSampleTime forward by one second.
            Assert.Equal(86400, content.NumberOfSamples);
            Assert.Equal(1, content.NumberOfGoneSamples);
            Assert.Equal(Start.AddSeconds(1), content.FirstSampleTime.Value.DateTime);
        }
    }
}
