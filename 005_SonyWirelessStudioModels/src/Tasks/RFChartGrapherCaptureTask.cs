/*
 * Runs an RF chart capture loop on the task thread. It starts the engine's DWR status recorder,
 * sleeps for a warm-up period and resets every grapher material's sampler to a start time. It then
 * repeatedly waits for the next sampling time, has each sampler execute and adds to the sample
 * count in the shared capture status. Reset requests from other threads are stored under a lock
 * and picked up at the top of the loop. On exit the recorder stops and the samplers are either
 * flushed up to the end time or, when a reset is pending, cleared.
 */
#nullable enable
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using log4net;
namespace Sony.WirelessStudio.Models.Tasks;

/// <summary>
/// タスクのインスタンスの生成時にRF Chartタブ開始アクション（キャプチャー）を実行する。
/// このタスクは、リセット要求が発行されるまで、サンプリングを実行する。
/// リセットが要求されたら、一度キャプチャー情報をクリアした後、新規サンプリングを開始する。
/// </summary>
internal class RFChartGrapherCaptureTask : AbortableTaskBase<ITaskResult>
{
    /// <summary>
    /// Sample limit passed to CaptureStatus.Reset; the constructor can replace it and the other
    /// defaults from developer configuration.
    /// </summary>
    private static readonly int DefaultSampleCountMax = RFChartConstants.MaxNumberOfSamples;
    private static readonly int DefaultWarmUpTime = 1000;
    private static readonly bool DefaultWaitUntilNextTime = true;
    /// <summary>
    /// Set by Reset on another thread, and read and cleared by Process; guarded by _sync.
    /// </summary>
    private bool _resetRequested;
    /// <summary>
    /// Requested restart time; null makes the loop restart at the time slot after now.
    /// </summary>
    private RFChartTime? _resetTime;

    /// <summary>
    /// Takes the engine from the service locator.
    /// </summary>
    internal RFChartGrapherCaptureTask(IRFChartMaterialsSource materialsSource, RFChartGrapherCaptureStatus captureStatus)
        : this(materialsSource, captureStatus, ServiceLocator.GetInstance<IEngine>()) { }
    /// <summary>
    /// Field initializers run before the constructor body, so the lock exists before Reset or
    /// Process can use it.
    /// </summary>
    private readonly object _sync = new();

    internal RFChartGrapherCaptureTask(IRFChartMaterialsSource materialsSource, RFChartGrapherCaptureStatus captureStatus, IEngine engine)
    {
        if (materialsSource == null)
        {
            throw new ArgumentNullException(nameof(materialsSource));
        }

        if (captureStatus == null)
        {
            throw new ArgumentNullException(nameof(captureStatus));
        }

        if (engine == null)
        {
            throw new ArgumentNullException(nameof(engine));
        }

        MaterialsSource = materialsSource;
        CaptureStatus = captureStatus;
        Engine = engine;

        SampleCountMax = DefaultSampleCountMax;
        WarmUpTime = DefaultWarmUpTime;
        WaitUntilNextSamplingTime = DefaultWaitUntilNextTime;

        // Shared with every sampler call, so Terminate can stop samplers in the middle of their
        // work.
        TerminationToken = new RFChartCancellationToken();

        DummySampleCount = 0;

        // The third argument of each Get call is the value passed as the default for that key in
        // the RFChartGrapher section.
        var devConfig = ServiceLocator.GetInstance<IDeveloperConfiguration>();
        if (devConfig.IsEnabled)
        {
            SampleCountMax = devConfig.GetInt("RFChartGrapher", "SampleCountMax", DefaultSampleCountMax);
            WarmUpTime = devConfig.GetInt("RFChartGrapher", "WarmUpTime", DefaultWarmUpTime);
            WaitUntilNextSamplingTime = devConfig.GetBool("RFChartGrapher", "WaitUntilNextTime", DefaultWaitUntilNextTime);
            // A positive value makes the first reset in Process backdate the first sample time by
            // this many steps.
            DummySampleCount = devConfig.GetInt("RFChartGrapher", "DummySampleCount", 0);
        }
    }

    private bool ResetRequested
    {
        // Guards single reads and writes; Process takes the lock itself so that it can read and
        // clear both reset fields together.
        get { lock (_sync) { return this._resetRequested; } }
        set { lock (_sync) { this._resetRequested = value; } }
    }

    private IRFChartMaterialsSource MaterialsSource { get; }

    private RFChartGrapherCaptureStatus CaptureStatus { get; }

    private IEngine Engine { get; }

    private int SampleCountMax { get; }

    private int WarmUpTime { get; }

    private bool WaitUntilNextSamplingTime { get; }

    private RFChartCancellationToken TerminationToken { get; }

    private int DummySampleCount { get; }

    /// <summary>
    /// サンプリング状態をリセットし、キャプチャーを希望の時刻から再開するようにタスクに要求します。
    /// 要求が実行されるまでには時間差があります。
    /// </summary>
    /// <param name="time">次回以降のキャプチャーの開始時刻</param>
    public void Reset(RFChartTime? time)
    {
        // Flag and time are written together, so Process never sees the flag paired with an older
        // time.
        lock (_sync)
        {
            _resetRequested = true;
            _resetTime = time;
        }
    }

    protected override ITaskResult Process(bool async)
    {
        Log.Info($"WarmUpTime={WarmUpTime} WaitUntilNextTime={WaitUntilNextSamplingTime}");
        // The recorder is started before the warm-up sleep, giving it WarmUpTime milliseconds
        // before the first time slot is chosen.
        Engine.gr_StartDWRStatusRecorder();
        Thread.Sleep(WarmUpTime);

        var startTime = RFChartTime.Now.NextTime();
        var captureBaseTime = startTime;

        if (DummySampleCount > 0)
        {
            // With DummySampleCount 5, the first sample time is startTime.AddDuration(-5), and
            // ResetSampling counts that gap as samples already taken.
            ResetSampling(startTime, startTime.AddDuration(-1 * DummySampleCount));
        }
        else
        {
            ResetSampling(startTime);
        }

        AddDummyAlertsIfNeeded();

        Log.Info($"Start [{startTime}]");

        // Active stays true only while the loop runs; it is set back to false after the loop.
        CaptureStatus.Active = true;

        while (!IsAborted)
        {
            if (IsTerminationRequested)
            {
                break;
            }

            if (MaterialsSource.NumberOfMaterials <= 0)
            {
                Log.Info("No materials.");
                break;
            }

            // Reading and clearing under one lock means a Reset call made between the read and the
            // clear cannot be lost.
            var resetRequested = false;
            RFChartTime? resetTime;
            lock (_sync)
            {
                resetRequested = _resetRequested;
                _resetRequested = false;
                resetTime = _resetTime;
                _resetTime = null;
            }

            if (resetRequested)
            {
                startTime = resetTime ?? RFChartTime.Now.NextTime();
                captureBaseTime = startTime;
                ResetSampling(startTime);
            }

            // samplingTime is one step after the base; when WaitUntilNextSamplingTime is false the
            // wait targets the base itself.
            var samplingTime = captureBaseTime.NextTime();
            // The wait ends early on abort or on a new reset request, so a reset takes effect
            // without waiting out the slot.
            WaitUntilTime(
                WaitUntilNextSamplingTime ? samplingTime : captureBaseTime,
                () => IsAborted || ResetRequested);

            if (IsTerminationRequested)
            {
                break;
            }

            // A reset that arrived during the wait skips sampling; the next pass of the loop
            // consumes it.
            if (ResetRequested)
            {
                // DoNothing
            }
            else
            {
                if (IsAborted)
                {
                    break;
                }

                ExecuteSampling(captureBaseTime, ref startTime);
                captureBaseTime = samplingTime;
            }
        }

        var endTime = RFChartTime.Now.NextTime();
        Log.Info($"Stop [{endTime}]");
        CaptureStatus.Active = false;
        Engine.gr_StopDWRStatusRecorder();

        // A reset still pending at exit discards the captured content instead of flushing it.
        if (ResetRequested)
        {
            ResetRequested = false;
            ClearAllMaterials();
        }
        else
        {
            Flush(endTime);
        }

        return TaskResultConstants.Complete;
    }

    private void ResetSampling(RFChartTime captureBaseTime)
    {
        ResetSampling(captureBaseTime, captureBaseTime);
    }

    /// <summary>
    /// Clears alerts and marks and resets each sampler, then resets the capture status at
    /// firstSampleTime. A termination request returns before the status is reset.
    /// </summary>
    private void ResetSampling(RFChartTime captureBaseTime, RFChartTime firstSampleTime)
    {
        foreach (var item in MaterialsSource.Materials)
        {
            if (IsTerminationRequested)
            {
                return;
            }

            if (item is RFChartGrapherMaterial material)
            {
                material
                    .Do(x => x.ClearAlerts())
                    .Do(x => x.ClearMarks())
                    .Do(x => x.Sampler.Reset(captureBaseTime, firstSampleTime, TerminationToken));
            }
        }

        CaptureStatus.Reset(firstSampleTime, SampleCountMax);

        if (firstSampleTime < captureBaseTime)
        {
            // Only a backdated first sample (firstSampleTime earlier than captureBaseTime) adds
            // this gap to the count.
            var count = (captureBaseTime - firstSampleTime).Duration();
            CaptureStatus.AddSampleCount(count);
        }
    }

    private void ExecuteSampling(RFChartTime captureBaseTime, ref RFChartTime firstSampleTime)
    {
        // Computed from the status end time before the samplers run; the +1 is not added in Flush.
        var count = (captureBaseTime - CaptureStatus.EndTime).Duration() + 1;

        foreach (var item in MaterialsSource.Materials)
        {
            if (IsTerminationRequested)
            {
                return;
            }

            (item as RFChartGrapherMaterial)?.Sampler.Execute(captureBaseTime, ref firstSampleTime, TerminationToken);
        }

        CaptureStatus.AddSampleCount(count);
        // Raised only after every material has sampled; an early return on termination skips both
        // the count and the event.
        SamplingFinished?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Polls every 100 ms and returns once the wall clock reaches time, the predicate is true, or
    /// termination is requested.
    /// </summary>
    private void WaitUntilTime(RFChartTime time, Func<bool> shouldAborted)
    {
        var aim = time.DateTime;
        while ((DateTime.Now < aim) && !shouldAborted())
        {
            if (IsTerminationRequested)
            {
                return;
            }

            Thread.Sleep(100);
        }
    }

    private void Flush(RFChartTime endTime)
    {
        Log.Info($"Enter End=[{endTime}]");

        var count = (endTime - CaptureStatus.EndTime).Duration();
        // Samplers are flushed up to the slot before endTime.
        var captureBaseTime = endTime.PreviousTime();

        foreach (var item in MaterialsSource.Materials)
        {
            if (IsTerminationRequested)
            {
                return;
            }

            if (item is RFChartGrapherMaterial)
            {
                (item as RFChartGrapherMaterial).Sampler.Flush(captureBaseTime, TerminationToken);
            }
        }

        CaptureStatus.AddSampleCount(count);
        Log.Info("Leave");
    }

    /// <summary>
    /// Used when a reset is pending at exit: drops each grapher material's content and its sampler
    /// state.
    /// </summary>
    private void ClearAllMaterials()
    {
        foreach (var item in MaterialsSource.Materials)
        {
            if (!(item is RFChartGrapherMaterial material))
            {
                continue;
            }

            material
                .Do(x => x.ClearContent())
                .Do(x => x.Sampler.Clear());
        }
    }

    /// <summary>
    /// タスクの強制中止が要求されたかを示す値です。
    /// </summary>
    public bool IsTerminationRequested => TerminationToken.IsCancellationRequested;

    /// <summary>
    /// タスクの強制中止を要求します。
    /// </summary>
    public void Terminate()
    {
        // The token is cancelled before the engine's status log, so sampler loops stop at their
        // next check.
        TerminationToken.Cancel();
        Engine.gr_CancelDWRStatusLog();
    }

    public event EventHandler? SamplingFinished;

    private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    private void AddDummyAlertsIfNeeded()
    {
        foreach (var materialsSource in MaterialsSource.Materials)
        {
            if (!(materialsSource is RFChartGrapherMaterial material))
            {
                continue;
            }

            material
                .Do(x => x.Alerter.AddDummyAlertsIfNeeded());
        }
    }
}
