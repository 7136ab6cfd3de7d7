/*
 * Prepares the project at launch according to how the application was started. Both entry points
 * first ensure a current project: they load the given dwl file or create a new project, and wait
 * on creation synchronously. A launch from the exe can then switch to online running mode when
 * asked and allowed. A launch from a dwl file can then load settings, with or without transmitter
 * settings, when loading is currently possible. Start modes not handled by the switch leave only
 * the project open.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    public class StartupActivity
    {
        #region ---> Start in exe mode

        public static void StartupFromExe(StartupModeFromEXE startupModeFromEXE)
        {
            // Create New project.
            InitializeProject(null);

            // Resume online.
            if (startupModeFromEXE == StartupModeFromEXE.Online && RunningModeUtility.CheckIfRunningModeCanBeChangedToOnline())
            {
                // Online mode is entered only when the start mode asks for it and
                // RunningModeUtility confirms the change is allowed.
                Context.Instance.ModelLocator.GetInstance<IRunningModeChanger>().Execute(RunningMode.Online);
            }
        }

        #endregion

        #region ---> Start in dwl mode

        public static void StartupFromDwl(StartupModeFromDWL startupModeFromDWL, string dwlFilePath)
        {
            // Create New project.
            InitializeProject(dwlFilePath);

            var loadSettingsManager = Context.Instance.ModelLocator.GetInstance<ILoadSettingManager>();

            // Any other StartupModeFromDWL value ends here, with only the project prepared.
            switch (startupModeFromDWL)
            {
                case StartupModeFromDWL.LoadSettingsAndOnline:
                    LoadSettingsAndOnlineOnStartup(false);
                    break;
                case StartupModeFromDWL.LoadSettingsWithTXAndOnline:
                    LoadSettingsAndOnlineOnStartup(true);
                    break;
            }
        }

        #endregion

        #region ---> Internal methods

        /// <summary>
        /// A null path creates a new project directly. Otherwise a load is attempted, and a new
        /// project is created when the load leaves no current project.
        /// </summary>
        private static void InitializeProject(string dwlFilePath)
        {
            if (dwlFilePath != null)
            {
                LoadProjectActivity.Execute(dwlFilePath);

                var project = Context.Instance.ModelLocator.GetInstance<IProjectRepository>().CurrentProject;
                if (project == null)
                {
                    // Load failed, so open new one.
                    var task = Context.Instance.ModelLocator.GetInstance<IProjectManager>().CreateNewProject();
                    task.WaitUntilDone();
                }
            }
            else
            {
                var task = Context.Instance.ModelLocator.GetInstance<IProjectManager>().CreateNewProject();
                task.WaitUntilDone();
            }
        }

        private static void LoadSettingsAndOnlineOnStartup(bool withTransmittersSettings)
        {
            // If settings cannot be loaded at this point, startup continues without them.
            if (!LoadSettingsActivity.CanExecute()) return;

            // Load settings.
            var loadSettingsManager = Context.Instance.ModelLocator.GetInstance<ILoadSettingManager>();
            // The transmitter flag is carried by the scheme the manager builds, which is then
            // passed straight to LoadSettingsActivity.Execute.
            var loadSettingsScheme = loadSettingsManager.CreateLoadSettingsScheme(withTransmittersSettings);
            LoadSettingsActivity.Execute(loadSettingsScheme, false, null);
        }

        #endregion
    }
}
