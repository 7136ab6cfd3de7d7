/*
 * Covers several toolkit helpers with one test each: frequency conversion and comparison,
 * five-character time strings, IPv4 masking and ordering, a fixed-capacity circular buffer, INI
 * reading and writing, date-named directories and suffixed directory creation. Tests that touch
 * the disk work in a temp file or a fresh temp directory. They remove it in a finally block, so a
 * failing assert leaves nothing behind.
 */
using System;
using System.IO;
using System.Net;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.Base
{
    public class ToolkitHelperTests
    {
        [Fact]
        public void FrequenciesConvertAndCompareOnTheKHzGrid()
        {
            Assert.Equal(470.025, 470025.ConvertToMHz());
            Assert.Equal(470025, 470.025.ConvertToKHz());
            Assert.Equal("470.000", 470.0.ToDisplayString());
            // The double sum 470.0 + 0.025 may differ from the literal 470.025 in its last bits,
            // and IsEqual is expected to treat the two as the same kHz value.
            Assert.True(FrequencyUtility.IsEqual(470.0 + 0.025, 470.025));
            Assert.True(FrequencyUtility.IsHigherThan(470.125, 470.1));
            Assert.True(FrequencyUtility.IsLowerThan(470.1, 470.125));
            // The range is expected to be half-open: the lower bound 470 lies inside it and the
            // upper bound 476 does not.
            Assert.True(FrequencyUtility.IsInRange(470, 470, 476));
            Assert.False(FrequencyUtility.IsInRange(476, 470, 476));
        }

        [Fact]
        public void FiveDigitTimeStringsHoldHoursAndMinutes()
        {
            Assert.Equal("09:05", TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(9, 5));
            Assert.Equal(23, TimeAndStringConvertUtility.GetHourValueFrom5DigitString("23:45"));
            Assert.Equal(45, TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString("23:45"));
            // A string not in the two-digit "HH:MM" form, such as "9:5", yields 0 instead of a
            // parsed hour.
            Assert.Equal(0, TimeAndStringConvertUtility.GetHourValueFrom5DigitString("9:5"));
        }

        [Fact]
        public void NetworkAddressKeepsOnlyTheMaskedBits()
        {
            var network = IPAddressUtility.GetNetworkAddress(IPAddress.Parse("192.168.10.77"), IPAddress.Parse("255.255.255.0"));
            Assert.Equal(IPAddress.Parse("192.168.10.0"), network);
            // ConvertToUINT must order addresses by their octets, most significant first, so
            // .0.200 ranks below .1.1 even though 200 > 1.
            Assert.True(IPAddress.Parse("10.0.0.200").ConvertToUINT() < IPAddress.Parse("10.0.1.1").ConvertToUINT());
        }

        [Fact]
        public void CircularBufferWrapsAroundOldestFirst()
        {
            var buffer = new CircularBuffer<int>(3);
            buffer.PushBack(1);
            buffer.PushBack(2);
            buffer.PushBack(3);
            // A full buffer doesn't overwrite: a fourth push into capacity 3 throws, and only
            // PopFront frees a slot.
            Assert.Throws<InvalidOperationException>(() => buffer.PushBack(4));
            Assert.Equal(1, buffer.PopFront());
            buffer.PushBack(4);
            // Enumeration and the indexer both start at the oldest element, so after the wrap the
            // items read 2, 3, 4 in push order and index 2 is the newest.
            Assert.Equal(new[] { 2, 3, 4 }, buffer);
            Assert.Equal(4, buffer[2]);
        }

        public class Section
        {
            public int Location { get; set; }
            public string Version { get; set; }
        }

        [Fact]
        public void IniSectionRoundTripsAndKeepsOtherLines()
        {
            var path = Path.GetTempFileName();
            try
            {
                // The file already holds a second section and a General key that Section lacks, so
                // the asserts below show export rewrites only the properties it owns.
                File.WriteAllLines(path, new[] { "[General]", "Maximized=1", "[Network]", "Timeout=5" });
                IniFileHelper.ExportToIni(new Section { Location = 2, Version = "1.10" }, "General", path);
                var read = new Section();
                // The section name is given in lower case here, and a key below is too, so lookups
                // are expected to ignore case.
                IniFileHelper.ParseFromIni(read, "general", path);
                Assert.Equal(2, read.Location);
                Assert.Equal("1.10", read.Version);
                Assert.Equal("1", IniFileHelper.GetString(path, "General", "Maximized", null));
                Assert.Equal(5, IniFileHelper.GetInt(path, "Network", "timeout", 0));
                // A key missing from its section returns the default that was passed in.
                Assert.Equal(-1, IniFileHelper.GetInt(path, "Network", "Retry", -1));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DateDirectoryIsNamedByDateAndRollsOverWhenUpdated()
        {
            var directory = new DateDirectory { BaseDirectoryPath = "logs" };
            var updater = new DateDirectoryUpdater();
            updater.Register(directory);
            // The date is set to a moment late in the day; Update then moves every registered
            // directory to today's date, whatever that is.
            directory.Date = new DateTime(2024, 1, 5, 23, 59, 0);
            Assert.Equal(Path.Combine("logs", "20240105"), directory.Path);
            updater.Update();
            Assert.Equal(Path.Combine("logs", DateTime.Today.ToString("yyyyMMdd")), directory.Path);
            // With no base path and no date, the path is an empty string rather than a bare name.
            Assert.Equal(string.Empty, new DateDirectory().Path);
        }

        [Fact]
        public void NewDirectoryGetsASuffixWhenTheNameIsTaken()
        {
            var parent = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Assert.Equal(Path.Combine(parent, "20240105"), DirectoryUtility.CreateNewDirectoryWithSuffix(parent, "20240105"));
                // The second call finds the first directory already there, so it creates and
                // returns the name with _2 appended.
                Assert.Equal(Path.Combine(parent, "20240105_2"), DirectoryUtility.CreateNewDirectoryWithSuffix(parent, "20240105"));
            }
            finally
            {
                Directory.Delete(parent, true);
            }
        }
    }
}
