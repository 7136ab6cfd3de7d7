using System;
using System.IO;
using System.Text;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// Project files through IProjectManager over the engine stand-in, which writes them with a
    /// DWL3 header.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private static ITaskResult Run(ITask<ITaskResult> task)
        {
            task.WaitUntilDone();
            return task.Result;
        }

        [Fact]
        public void ANewProjectIsSavedAndOpenedAgainWhileOtherFilesAreRefused()
        {
            var models = AppSettingsTests.NewModels(_dir, AppSettingsTests.CopyShippedIni(_dir));
            var engine = models.GetInstance<IEngine>();
            Assert.True(engine.Initialize(Location.Japan, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig")));
            try
            {
                var projects = models.GetInstance<IProjectManager>();
                Assert.Equal(TaskResultCode.Complete, Run(projects.CreateNewProject()).ResultCode);
                var path = Path.Combine(_dir, "show.dwl3");
                Assert.Equal(TaskResultCode.Complete, Run(projects.SaveProjectToFile(path)).ResultCode);
                Assert.True(projects.CheckFileCanBeLoaded(path, out var errors));
                Assert.Equal(TaskResultCode.Complete, Run(projects.LoadProjectFromFile(path)).ResultCode);
                Assert.Equal(TaskResultCode.Complete, Run(projects.SaveProject()).ResultCode);

                var older = Path.Combine(_dir, "old.dwl");
                File.WriteAllBytes(older, Encoding.ASCII.GetBytes("Wireless Studio".PadRight(64)));
                Assert.False(projects.CheckFileCanBeLoaded(older, out errors));
                Assert.Equal((int)LoadProjectError.Code.OpenError, Assert.Single(errors).Code);

                var unknown = Path.Combine(_dir, "unknown.dwl2");
                File.WriteAllBytes(unknown, Encoding.ASCII.GetBytes("DWL9".PadRight(64)));
                Assert.False(projects.CheckFileCanBeLoaded(unknown, out errors));
                Assert.Equal((int)LoadProjectError.Code.InvalidFileFormat, Assert.Single(errors).Code);
                Assert.NotEqual(TaskResultCode.Complete, Run(projects.LoadProjectFromFile(unknown)).ResultCode);
            }
            finally
            {
                engine.Uninitialize();
            }
        }
    }
}
