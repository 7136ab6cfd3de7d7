/*
 * Checks the settings read from and saved to DWL_NC.ini and the optional Developer.ini. Each test
 * gets a fresh temporary folder from the field initializer, and Dispose deletes it with its
 * contents. CopyShippedIni puts a copy of the shipped ini there, edited if asked, and NewModels
 * builds a ModelManager rooted in that folder over that ini. Values are saved through one service
 * locator and read back through a second one, which shows they reached the file.
 */
using System;
using System.IO;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// The application settings: DWL_NC.ini as shipped beside the program, read and saved through
    /// the setting classes ModelManager registers, and the optional Developer.ini.
    /// </summary>
    public class AppSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>A copy of the shipped DWL_NC.ini in the folder, optionally edited.</summary>
        internal static string CopyShippedIni(string dir, Func<string, string> edit = null)
        {
            var text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DwlNc.DefaultFileName));
            var path = Path.Combine(dir, DwlNc.DefaultFileName);
            // The edit function receives the whole file text and returns its replacement.
            File.WriteAllText(path, edit == null ? text : edit(text));
            return path;
        }

        internal static IServiceLocator NewModels(string dir, string iniPath) => new ModelManager("5.22.0.0", iniPath, dir, dir, dir).ServiceLocator;

        [Fact]
        public void SettingsAreReadFromAndSavedToDwlNc()
        {
            var ini = CopyShippedIni(_dir);
            var models = NewModels(_dir, ini);
            var location = models.GetInstance<ILocationSetting>();
            // LoadLocation reads the value before Location is used; the shipped file gives Japan.
            location.LoadLocation();
            Assert.Equal(Location.Japan, location.Location);
            location.Location = Location.Europe;
            var other = models.GetInstance<IOtherSetting>();
            other.ATTDisplayMode = ATTDisplayMode.Gain;
            other.AFPeakHoldSetting = 3;
            other.Save();
            var password = models.GetInstance<ILockPasswordSetting>();
            // Stored with surrounding spaces and read back trimmed.
            password.LockPassword = " secret ";
            password.PutDwlNc();

            var reread = NewModels(_dir, ini);
            reread.GetInstance<ILocationSetting>().LoadLocation();
            Assert.Equal(Location.Europe, reread.GetInstance<ILocationSetting>().Location);
            Assert.Equal(ATTDisplayMode.Gain, reread.GetInstance<IOtherSetting>().ATTDisplayMode);
            Assert.Equal(3, reread.GetInstance<IOtherSetting>().AFPeakHoldSetting);
            var rereadPassword = reread.GetInstance<ILockPasswordSetting>();
            rereadPassword.GetDwlNc();
            Assert.Equal("secret", rereadPassword.LockPassword);
            // A value left untouched keeps the shipped 1000.
            Assert.Equal(1000, reread.GetInstance<IDwlNc>().Network.Timeout);
        }

        [Fact]
        public void MissingOrMalformedValuesFallBackAndAnUndefinedLocationIsRefused()
        {
            // A non-numeric Timeout reads as 0, and a removed ATT display line falls back to ATT.
            var ini = CopyShippedIni(_dir, t => t.Replace("Timeout=1000", "Timeout=soon").Replace("DisplaySettingForATTGain=0\n", ""));
            var models = NewModels(_dir, ini);
            Assert.Equal(0, models.GetInstance<IDwlNc>().Network.Timeout);
            Assert.Equal(ATTDisplayMode.ATT, models.GetInstance<IOtherSetting>().ATTDisplayMode);

            File.WriteAllText(ini, File.ReadAllText(ini).Replace("Location=1", "Location=9"));
            // A Location outside the defined values makes the DwlNc constructor throw instead of
            // falling back.
            Assert.Throws<InvalidFileException>(() => new DwlNc(ini));
        }

        [Fact]
        public void DeveloperIniIsOptionalAndIgnoresMalformedValues()
        {
            var path = Path.Combine(_dir, "Developer.ini");
            var absent = new DeveloperConfiguration(path);
            Assert.False(absent.IsEnabled);
            // With no file, the tool is disabled and each getter returns the default it is given.
            Assert.Equal(5000, absent.GetInt("Dante", "GetAddressTimeout", 5000));

            File.WriteAllText(path, "[Dante]\nGetAddressTimeout=fast\n[General]\nAllowsMultiProcesses=yes\nMessageLogDirectory=/tmp/log\n[Network]\nLocalIPAddress=127.0.0.1\n");
            var developer = new DeveloperConfiguration(path);
            Assert.True(developer.IsEnabled);
            // A malformed number also gives the default, while the other sections still read
            // normally.
            Assert.Equal(5000, developer.GetInt("Dante", "GetAddressTimeout", 5000));
            Assert.True(developer.GetBool("General", "AllowsMultiProcesses", true));
            Assert.Equal("/tmp/log", developer.GetString("General", "MessageLogDirectory"));
            Assert.Equal("127.0.0.1", developer.GetString("Network", "LocalIPAddress"));
        }
    }
}
