/*
 * Sends a news message and checks that it reaches both the message log list and the CSV file the
 * engine writes. The engine starts with the shipped DeviceConfig folder and is given a log folder
 * named for today's date inside the temporary folder. Uninitialize in the finally block runs even
 * when an assert fails. Recording the collection-changed actions lets the test check for an Add
 * after sending and a Reset after clearing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// The message log: news becomes an event of the log, written by the engine stand-in to the
    /// dated CSV folder, and the list is cleared on request.
    /// </summary>
    public class MessageLogTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void EventsAreWrittenToTheDatedCsvAndListedUntilCleared()
        {
            var models = AppSettingsTests.NewModels(_dir, AppSettingsTests.CopyShippedIni(_dir));
            var engine = models.GetInstance<IEngine>();
            Assert.True(engine.Initialize(Location.Japan, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig")));
            try
            {
                var folder = Path.Combine(_dir, DateTime.Now.ToString("yyyyMMdd"));
                Assert.True(engine.InitializeMessageLog(_dir, folder, "MessageLog.csv"));
                var log = models.GetInstance<IMessageLogManager>();
                var changes = new List<NotifyCollectionChangedAction>();
                log.RowDataCollectionChanged += (s, e) => changes.Add(e.Action);

                // The assertions that follow run without waiting, so the list change and the CSV
                // write have already happened when SendNow returns.
                models.GetInstance<INewsMessenger>().SendNow("Receiver settings loaded", "RX1");

                Assert.Contains(NotifyCollectionChangedAction.Add, changes);
                // Exactly one CSV exists under the temporary folder, and it lies in the dated
                // folder.
                var csv = Assert.Single(Directory.GetFiles(_dir, "*.csv", SearchOption.AllDirectories));
                Assert.StartsWith(folder, csv);
                Assert.Contains("Receiver settings loaded", File.ReadAllText(csv));

                log.ClearEventLog();
                // Clearing raises Reset as the last change.
                Assert.Equal(NotifyCollectionChangedAction.Reset, changes.Last());
            }
            finally
            {
                engine.Uninitialize();
            }
        }
    }
}
