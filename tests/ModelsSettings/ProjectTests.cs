using System;
using System.IO;
using System.Text;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// The version rules of project files through IProjectManager over the engine stand-in.
    /// Project new, open and save themselves resolve LoadSettingManager, whose constructor names the
    /// generic WeakEventManager that Mono lacks: they do not run here.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string WriteFile(string name, string header)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(header.PadRight(64)));
            return path;
        }

        [Fact]
        public void FilesOfAnOlderOrUnknownVersionAreRefused()
        {
            var models = AppSettingsTests.NewModels(_dir, AppSettingsTests.CopyShippedIni(_dir));
            var engine = models.GetInstance<IEngine>();
            Assert.True(engine.Initialize(Location.Japan, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig")));
            try
            {
                var projects = models.GetInstance<IProjectManager>();
                Assert.True(projects.CheckFileCanBeLoaded(WriteFile("show.dwl3", "DWL3"), out var errors));

                Assert.False(projects.CheckFileCanBeLoaded(WriteFile("old.dwl", "Wireless Studio"), out errors));
                Assert.Equal((int)LoadProjectError.Code.OpenError, Assert.Single(errors).Code);

                var unknown = WriteFile("unknown.dwl2", "DWL9");
                Assert.False(projects.CheckFileCanBeLoaded(unknown, out errors));
                Assert.Equal((int)LoadProjectError.Code.InvalidFileFormat, Assert.Single(errors).Code);
                Assert.False(projects.CheckFileCanBeLoaded(WriteFile("show.txt", "DWL3"), out errors));
                Assert.Equal((int)LoadProjectError.Code.InvalidFileExtension, Assert.Single(errors).Code);

                // The engine reads no version from it, so opening it is refused before anything is cleared.
                var task = projects.LoadProjectFromFile(unknown);
                task.WaitUntilDone();
                Assert.Equal(TaskResultCode.Error, task.Result.ResultCode);
            }
            finally
            {
                engine.Uninitialize();
            }
        }
    }
}
