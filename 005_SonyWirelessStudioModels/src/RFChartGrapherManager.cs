/*
 * Runs RF chart capture for the grapher, keeps track of whether captured samples can be cleared,
 * and saves contents both on request and by auto-save into directories named from the time of day.
 * The capture task and the auto-save task each run in their own TaskContainer, and the check for a
 * running task and the start of a new one happen under lock(this), so the check and the start
 * cannot interleave with another thread. The auto-save manager calls back into ExecuteAutoSaveSync
 * and is handed the capture task while one runs. Leaving Online mode stops capture, and
 * device-search news adds alerts to grapher materials during capture.
 */
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using IRFChartMaterial = Sony.WirelessStudio.ModelInterfaces.IRFChartMaterial;
using IRFChartContent = Sony.WirelessStudio.ModelInterfaces.IRFChartContent;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Sony.WirelessStudio.Models
{
  internal class RFChartGrapherManager : RFChartManager, IRFChartGrapherManager
  {
    private const string DefaultUniqueDirectoryNamePrefix = "RF_Chart_Grapher_";

    private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private RFChartGrapherAutoSaveManager AutoSaveManager { get; }
    /// <summary>
    /// Unwrapped source shared by the capture task, clearing, auto-save status and mark-all; the
    /// base MaterialsSource wraps it through CreateMaterialsSource, so the two can hold different
    /// materials.
    /// </summary>
    private IRFChartMaterialsSource OriginalMaterialsSource { get; }
    private TaskContainer<IAbortableTask<ITaskResult>> CaptureTaskContainer { get; }
    private TaskContainer<ITask<ITaskResult>> AutoSaveTaskContainer { get; }
    private RFChartGrapherCaptureStatus CaptureStatus { get; }
    private IEngine Engine { get; }
    private IRunningModeChanger RunningModeChanger { get; }
    private IRFChartAnalyzerConfiguration AnalyzerConfiguration { get; }
    /// <summary>
    /// Backing field for CanClearAllContents; read and written only under lock(this).
    /// </summary>
    private bool canClearAllContents;

    internal RFChartGrapherManager()
        : this(ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IRunningModeChanger>())
    {
    }

    /// <summary>
    /// Throws ArgumentNullException for a null engine or mode changer; the remaining collaborators
    /// are created here or resolved from ServiceLocator.
    /// </summary>
    internal RFChartGrapherManager(IEngine engine, IRunningModeChanger runningModeChanger)
    {
      if (engine == null)
      {
        throw new ArgumentNullException(nameof(engine));
      }
      if (runningModeChanger == null)
      {
        throw new ArgumentNullException(nameof(runningModeChanger));
      }

      this.Engine = engine;
      this.RunningModeChanger = runningModeChanger;

      this.AutoSaveManager = new RFChartGrapherAutoSaveManager();
      this.CaptureTaskContainer = new TaskContainer<IAbortableTask<ITaskResult>>();
      this.AutoSaveTaskContainer = new TaskContainer<ITask<ITaskResult>>();
      this.CaptureStatus = new RFChartGrapherCaptureStatus();
      this.OriginalMaterialsSource = new RFChartGrapherMaterialsSource(this.CaptureStatus);
      this.AnalyzerConfiguration = ServiceLocator.GetInstance<IRFChartAnalyzerConfiguration>();

      // The auto-save manager triggers saves through this delegate, which blocks until the
      // auto-save task is done; Cleanup clears it before cleaning up the manager.
      this.AutoSaveManager.AutoSaveExecutor = new RFChartGrapherAutoSaveExecutor(this.ExecuteAutoSaveSync);

      // Grapher じゃなくても必要
      PropertyChangedEventHelper.ObserveWeakly(this.Configuration, new EventHandler<PropertyChangedEventArgs>(this.Configuration_PropertyChanged));

      NewsMessenger.Default.Register(this, this.OnNewsReceived);
    }

    public override void Initialize()
    {
      base.Initialize();

      // Subscribed after base.Initialize, and Cleanup removes this subscription and the release
      // handler, so Initialize and Cleanup are expected to be called as a pair.
      PropertyChangedEventHelper.ObserveWeakly(this.MaterialsSource, new EventHandler<PropertyChangedEventArgs>(this.MaterialsSource_PropertyChanged));
      this.CaptureTaskContainer.RunningTaskReleased += this.CaptureTaskContainer_RunningTaskReleased;
    }

    protected override IRFChartMaterialsSource CreateMaterialsSource() => new RFChartDisplayableMaterialsSource(this.OriginalMaterialsSource);

    /// <summary>
    /// Mark-all works on the unwrapped source rather than on the wrapping MaterialsSource used
    /// elsewhere.
    /// </summary>
    protected override IRFChartMaterialsSource GetMaterialsSourceForMarkAll() => this.OriginalMaterialsSource;

    public override void Cleanup()
    {
      NewsMessenger.Default.Unregister(this);

      this.CaptureTaskContainer.RunningTaskReleased -= this.CaptureTaskContainer_RunningTaskReleased;
      PropertyChangedEventHelper.UnobserveWeakly(this.Configuration, new EventHandler<PropertyChangedEventArgs>(this.Configuration_PropertyChanged));
      PropertyChangedEventHelper.UnobserveWeakly(this.MaterialsSource, new EventHandler<PropertyChangedEventArgs>(this.MaterialsSource_PropertyChanged));

      this.AutoSaveManager.AutoSaveExecutor = null;
      this.AutoSaveManager.Cleanup();

      base.Cleanup();
    }

    public bool CanStartCapture
    {
      get
      {
        // Checked before taking the lock; with no materials capture is never possible, whatever
        // the mode.
        if (this.MaterialsSource.NumberOfMaterials == 0)
        {
          return false;
        }

        lock (this)
        {
          // 普通の動作モードじゃないときはキャプチャは無理。
          if (this.Configuration.RunningMode != RunningMode.Online)
          {
            return false;
          }

          // 情報取得タスクが動いているときは無理。
          return this.CaptureTaskContainer.RunningTask == null;
        }
      }
    }

    /// <summary>
    /// Returns silently when capture is not allowed. The running task is checked again under the
    /// lock because CanStartCapture has already released it, so another thread may have started
    /// capture in between. Contents are cleared first so each capture begins from empty samples,
    /// then the new task is started through the container and given to the auto-save manager.
    /// </summary>
    public void StartCapture()
    {
      if (!this.CanStartCapture)
      {
        return;
      }

      lock (this)
      {
        // 情報取得タスクが動いてたら何もしない。
        if (this.CaptureTaskContainer.RunningTask != null)
        {
          return;
        }

        this.ClearAllContents();

        var task = new RFChartGrapherCaptureTask(this.OriginalMaterialsSource, this.CaptureStatus);
        this.CaptureTaskContainer.ExecuteTask(() =>
        {
          task.ExecuteAsync();
          return task;
        });

        this.AutoSaveManager.CaptureTask = task;
      }
      // Raised outside the lock so that handlers reading these properties do not run while the
      // lock is held.
      this.RaisePropertyChanged(nameof(this.CanStartCapture));
      this.RaisePropertyChanged(nameof(this.CanStopCapture));
    }

    public bool CanStopCapture
    {
      get
      {
        lock (this)
        {
          // 普通の動作モード以外はキャプチャは無理。
          if (this.Configuration.RunningMode != RunningMode.Online)
          {
            return false;
          }

          if (this.MaterialsSource.NumberOfMaterials == 0)
          {
            return false;
          }

          // 情報取得タスクが動いていれば。
          return this.CaptureTaskContainer.RunningTask != null;
        }
      }
    }

    /// <summary>
    /// Asks the running task to abort, then polls IsCapturing every 100 ms up to 50 times, about 5
    /// seconds in all; a task still running after that is terminated. The caller's thread is
    /// blocked for the whole wait.
    /// </summary>
    public void StopCapture()
    {
      lock (this)
      {
        this.CaptureTaskContainer.RunningTask?.Abort();
      }

      if (IsCapturing)
      {
        for (var i = 0; i < 50; i++)
        {
          Thread.Sleep(100);
          if (!IsCapturing)
          {
            break;
          }
        }
      }

      if (IsCapturing)
      {
        this.TerminateCapture();
      }
    }

    public bool IsCapturing
    {
      get
      {
        lock (this)
        {
          return this.CaptureTaskContainer.RunningTask != null;
        }
      }
    }

    /// <summary>
    /// Acts only when the running task is an RFChartGrapherCaptureTask; with no task, or another
    /// task type, nothing happens.
    /// </summary>
    public void TerminateCapture()
    {
      lock (this)
      {
        if (this.CaptureTaskContainer.RunningTask is RFChartGrapherCaptureTask grapherCaptureTask)
        {
          grapherCaptureTask.Terminate();
        }
      }
    }

    public bool CanClearAllContents
    {
      get
      {
        lock (this)
        {
          return this.canClearAllContents;
        }
      }
      // The value is compared and stored under the lock, but the change notification is raised
      // after the lock is released, and only when the value actually changed.
      private set
      {
        var needToRaise = false;

        lock (this)
        {
          if (this.canClearAllContents != value)
          {
            this.canClearAllContents = value;
            needToRaise = true;
          }
        }

        if (needToRaise)
        {
          this.RaisePropertyChanged(nameof(this.CanClearAllContents));
        }
      }
    }

    public void ClearAllContents()
    {
      lock (this)
      {
        // The running capture task, or null when none runs, is passed along with the unwrapped
        // source and the engine.
        RFChartGrapherUtility.ClearAllContents(this.OriginalMaterialsSource, this.Engine, this.CaptureTaskContainer.RunningTask as RFChartGrapherCaptureTask);
      }
    }

    /// <summary>
    /// Throws for a null channel. Returns without adding anything when CanAddMonitor is false or no
    /// grapher material matches the channel; the submonitor is built under the lock but added
    /// through the base class after the lock is released.
    /// </summary>
    public void AddMonitor(IReceiverChannel receiverChannel)
    {
      if (receiverChannel == null)
      {
        throw new ArgumentNullException(nameof(receiverChannel));
      }

      RFChartMonitor submonitor = null;

      lock (this)
      {
        if (!this.CanAddMonitor)
        {
          return;
        }
        var material = this.FindMaterial(receiverChannel);
        if (material == null)
        {
          return;
        }

        submonitor = this.CreateSubMonitor(material);
      }

      base.AddMonitor(submonitor);
    }

    public void ExecuteAutoSave()
    {
      this.ExecuteAutoSaveAsync();
    }

    public void SuspendAutoSave()
    {
      this.AutoSaveManager.SuspendAutoSave();
    }

    public void ResumeAutoSave()
    {
      this.AutoSaveManager.ResumeAutoSave();
    }

    public event EventHandler<GenericEventArgs<ITask<ITaskResult>>> AutoSaveTaskStarted;

    /// <summary>
    /// The main monitor is created with true and sees the whole materials source given to it.
    /// </summary>
    protected override RFChartMonitor CreateMainMonitor(IRFChartMaterialsSource materialsSource) =>
        new RFChartGrapherMonitor(true, materialsSource);

    /// <summary>
    /// A submonitor is created with false and sees a fixed source holding only the one material.
    /// </summary>
    protected override RFChartMonitor CreateSubMonitor(IRFChartMaterial material) =>
        new RFChartGrapherMonitor(false, new RFChartFixedMaterialsSource(new[] { material }));

    /// <summary>
    /// Searches the wrapped MaterialsSource and returns the first grapher material whose channel is
    /// the same reference as the argument, or null.
    /// </summary>
    private IRFChartMaterial FindMaterial(IReceiverChannel receiverChannel)
    {
      foreach (var material in this.MaterialsSource.Materials)
      {
        if (material is RFChartGrapherMaterial grapherMaterial && grapherMaterial.ReceiverChannel == receiverChannel)
        {
          return grapherMaterial;
        }
      }

      return null;
    }

    protected override void OnMaterialsSourceCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      base.OnMaterialsSourceCollectionChanged(e);

      this.UpdateCanClearAllContents();
    }

    /// <summary>
    /// A dirty-only save throws ArgumentException. When CSV output is enabled, a managed folder
    /// such as &lt;log dir&gt;/RF_Chart_Grapher_142530 puts CSV files in &lt;log dir&gt;/&lt;CSV
    /// folder name&gt; beside it, while any other folder gets them in the folder itself; otherwise
    /// csvPath stays null.
    /// </summary>
    protected override RFChartSaveAllContentsTask CreateSaveAllContentsTask(string folderPath, bool dirtyContentOnly)
    {
      if (dirtyContentOnly)
      {
        throw new ArgumentException($"{nameof(dirtyContentOnly)} not supported.", nameof(dirtyContentOnly));
      }

      var isManagedDirectory = this.IsManagedDirectory(folderPath);
      string csvPath = null;
      if (ServiceLocator.GetInstance<ModelInterfaces.IRFChartGrapherSaveSetting>().OutputCSVFilesEnabled)
      {
        if (isManagedDirectory)
        {
          csvPath = Path.Combine(Path.GetDirectoryName(folderPath), RFChartConstants.CSVFolderName);
        }
        else
        {
          csvPath = folderPath;
        }
      }
      return new RFChartGrapherSaveAllContentsTask(this.MaterialsSource, folderPath, isManagedDirectory, this.CaptureStatus, csvPath);
    }

    /// <summary>
    /// The folder becomes the analyzer's default open directory before the save starts, whatever
    /// the save's outcome.
    /// </summary>
    public override ITask<ITaskResult> SaveAllContents(string folderPath, bool dirtyContentOnly)
    {
      // SavedFolder 情報を対応ファイル解析に引き継ぐために必要な処理
      this.AnalyzerConfiguration.DefaultOpenDirectory = folderPath;

      return base.SaveAllContents(folderPath, dirtyContentOnly);
    }

    /// <summary>
    /// True as soon as any unwrapped material holds one or more samples; with no materials it stays
    /// false.
    /// </summary>
    private void UpdateCanClearAllContents()
    {
      var canClear = false;

      foreach (var material in this.OriginalMaterialsSource.Materials)
      {
        if (material.Content.NumberOfSamples > 0)
        {
          canClear = true;
          break;
        }
      }

      this.CanClearAllContents = canClear;
    }

    protected override void OnContentSampleAdded(IRFChartContent content, RFChartSampleAddedEventArgs e)
    {
      base.OnContentSampleAdded(content, e);

      // Samples added while flushing do not update the flag here.
      if (!e.IsFlushing)
      {
        this.UpdateCanClearAllContents();
      }
    }

    protected override void OnContentSampleCleared()
    {
      base.OnContentSampleCleared();

      this.UpdateCanClearAllContents();
    }

    /// <summary>
    /// Returns at once when no auto-save task was created; otherwise blocks until that task is
    /// done.
    /// </summary>
    private void ExecuteAutoSaveSync()
    {
      var task = this.ExecuteAutoSaveAsync();
      if (task == null)
      {
        return;
      }

      task.WaitUntilDone();
    }

    /// <summary>
    /// Returns null when an auto-save is already running or the base TaskContainer is running a
    /// manual save-all. Otherwise builds an auto-save task into a new time-named directory, passing
    /// the running capture task or null, and starts it through the auto-save container.
    /// </summary>
    private ITask<ITaskResult> ExecuteAutoSaveAsync()
    {
      Log.Info(string.Empty);

      var autoSaveTaskCreated = false;
      ITask<ITaskResult> task = null;

      lock (this)
      {
        if (this.AutoSaveTaskContainer.RunningTask != null)
        {
          return null;
        }

        if (this.TaskContainer.RunningTask is RFChartSaveAllContentsTask)
        {
          return null;
        }

        var outputFolderPath = GetAutoSaveDirectoryPath();
        var autoSaveTask = new RFChartAutoSaveAllContentsTask(this.MaterialsSource, outputFolderPath, this.CaptureStatus, this.CaptureTaskContainer.RunningTask as RFChartGrapherCaptureTask);

        autoSaveTaskCreated = this.AutoSaveTaskContainer.ExecuteTask(() =>
        {
          autoSaveTask.ExecuteAsync();
          return autoSaveTask;
        });
        task = autoSaveTask;
      }

      // The event is raised outside the lock and only when the container reported that the task
      // was started.
      if (autoSaveTaskCreated)
      {
        AutoSaveTaskStarted?.Invoke(this, new GenericEventArgs<ITask<ITaskResult>>(task));
      }

      return task;
    }

    public override string GetDefaultOutputDirectory()
    {
      var parentDir = this.Configuration.MessageLogDirectoryPath;
      var dirName = MakeUniqueDirectoryName();

      return Path.Combine(parentDir, dirName);
    }

    /// <summary>
    /// Uses the dated custom folder only when custom saving is enabled and the custom folder exists
    /// on disk; otherwise falls back to the default save folder.
    /// </summary>
    private static string GetAutoSaveDirectoryPath()
    {
      var saveSetting = ServiceLocator.GetInstance<ModelInterfaces.IRFChartGrapherSaveSetting>() as Internal.IRFChartGrapherSaveSetting;
      string parentDir;
      if (saveSetting.CustomSaveFolderEnabled && Directory.Exists(saveSetting.CustomSaveFolder))
      {
        parentDir = saveSetting.CustomSaveDateFolder;
      }
      else
      {
        parentDir = saveSetting.DefaultSaveFolder;
      }

      var dirName = MakeUniqueDirectoryName();
      return Path.Combine(parentDir, dirName);
    }

    /// <summary>
    /// Prefix plus local time as HHmmss, so 14:25:30 gives RF_Chart_Grapher_142530; calls within
    /// the same second yield the same name.
    /// </summary>
    private static string MakeUniqueDirectoryName()
    {
      return DefaultUniqueDirectoryNamePrefix + DateTime.Now.ToString("HHmmss");
    }

    /// <summary>
    /// True only when the name is the prefix followed by text that parses exactly as HHmmss in the
    /// invariant culture: RF_Chart_Grapher_142530 passes, RF_Chart_Grapher_1425 and
    /// RF_Chart_Grapher_256000 do not.
    /// </summary>
    private bool IsUniqueDirectory(string path)
    {
      var dirName = Path.GetFileName(path);
      if (dirName.StartsWith(DefaultUniqueDirectoryNamePrefix))
      {
        if (DateTime.TryParseExact(dirName.Remove(0, DefaultUniqueDirectoryNamePrefix.Length), "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// A managed directory is one whose parent path string equals the message log directory exactly
    /// and whose name has the form made by MakeUniqueDirectoryName, as GetDefaultOutputDirectory
    /// produces.
    /// </summary>
    private bool IsManagedDirectory(string path)
    {
      var parentDir = Path.GetDirectoryName(path);
      if (parentDir != this.Configuration.MessageLogDirectoryPath)
      {
        return false;
      }

      return this.IsUniqueDirectory(path);
    }

    private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Both Can properties are re-announced on every mode change, after any stop has finished,
      // which may take up to about 5 seconds on the thread raising the change.
      if (e.PropertyName == nameof(this.Configuration.RunningMode))
      {
        // Leaving Online mode stops any capture in progress, since capture is only allowed in
        // Online mode.
        if (this.Configuration.RunningMode != RunningMode.Online)
        {
          this.StopCapture();
        }
        this.RaisePropertyChanged(nameof(this.CanStartCapture));
        this.RaisePropertyChanged(nameof(this.CanStopCapture));
      }
    }

    private void MaterialsSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The count of materials feeds both Can properties, so a change to it re-announces them.
      if (e.PropertyName == nameof(this.MaterialsSource.NumberOfMaterials))
      {
        this.RaisePropertyChanged(nameof(this.CanStartCapture));
        this.RaisePropertyChanged(nameof(this.CanStopCapture));
      }
    }

    private void CaptureTaskContainer_RunningTaskReleased(object sender, GenericEventArgs<object> e)
    {
      // Once the capture task leaves its container, the auto-save manager no longer holds it, so
      // later auto-saves run without it.
      this.AutoSaveManager.CaptureTask = null;

      lock (this)
      {
        this.RaisePropertyChanged(nameof(this.CanStartCapture));
        this.RaisePropertyChanged(nameof(this.CanStopCapture));
      }
    }

    private void OnNewsReceived(News news)
    {
      // Only news that a device search was executed is handled; all other news is ignored.
      if (news.Content != SearchDevicesTask.NewsContentAboutExecuted)
      {
        return;
      }

      lock (this)
      {
        // Alerts are added only during capture, each stamped with the news time, to every grapher
        // material in the unwrapped source.
        if (!this.IsCapturing)
        {
          return;
        }

        foreach (var material in this.OriginalMaterialsSource.Materials)
        {
          if (material is RFChartGrapherMaterial)
          {
            (material as RFChartGrapherMaterial).Alerter.AddAlert(RFChartAlertType.SearchingExecuted, news.DateTime);
          }
        }
      }
    }
  }
}
