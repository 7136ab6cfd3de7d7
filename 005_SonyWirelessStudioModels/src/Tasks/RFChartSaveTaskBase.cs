/*
 * Base for tasks that follow an engine SRD save through engine events. It subscribes to the begin,
 * progress and end events when the task starts and unsubscribes when it finishes. Progress events
 * update the task progress, and the end event sets a finished flag. Subclasses can poll that flag
 * with WaitUntilCoreTaskFinished. The flag and progress are updated under a lock on this object.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Reflection;
using System.Threading;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal abstract class RFChartSaveTaskBase : Utilities.TaskBase<ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Uses the engine from the service locator.
        /// </summary>
        internal RFChartSaveTaskBase() :
            this(ServiceLocator.GetInstance<IEngine>())
        {
        }

        internal RFChartSaveTaskBase(IEngine engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException(nameof(engine));
            }

            Engine = engine;
        }

        protected IEngine Engine { get; }

        private bool CoreTaskFinished { get; set; }
        #region Tasks.Core.Utilities.TaskBase

        /// <summary>
        ///     タスクの開始直後に呼ばれる。
        /// </summary>
        protected override void OnStarting()
        {
            base.OnStarting();

            // The flag is reset before the handlers are attached, so a true value left from an
            // earlier run is not mistaken for this save's end.
            CoreTaskFinished = false;
            Engine.SaveSRDFileBegin += Engine_SaveSRDFileBegin;
            Engine.SaveSRDFileProgress += Engine_SaveSRDFileProgress;
            Engine.SaveSRDFileEnd += Engine_SaveSRDFileEnd;
        }

        /// <summary>
        ///     タスクの終了直前に呼ばれる。
        /// </summary>
        /// <param name="async"></param>
        protected override void OnFinished(bool async)
        {
            Engine.SaveSRDFileBegin -= Engine_SaveSRDFileBegin;
            Engine.SaveSRDFileProgress -= Engine_SaveSRDFileProgress;
            Engine.SaveSRDFileEnd -= Engine_SaveSRDFileEnd;

            base.OnFinished(async);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Polls every 50 ms until the end event arrives. It has no timeout, so it returns only
        /// true and keeps waiting if the end event never comes.
        /// </summary>
        protected bool WaitUntilCoreTaskFinished()
        {
            for (; ; )
            {
                lock (this)
                {
                    if (CoreTaskFinished)
                    {
                        return true;
                    }
                }

                Thread.Sleep(50);
            }
        }


        #endregion

        #region Event Handling

        private void Engine_SaveSRDFileBegin(object sender, EventArgs e)
        {
            lock (this)
            {
            }
        }

        private void Engine_SaveSRDFileProgress(object sender, EngineProgressEventArgs e)
        {
            // A zero denominator is ignored, so progress never becomes infinity or NaN.
            if (e.ProgressDenominator == 0)
            {
                return;
            }

            lock (this)
            {
                // For example, 30 of 120 sets progress to 0.25.
                InternalStatus.Progress = (double)e.ProgressNumerator / e.ProgressDenominator;
            }
        }

        private void Engine_SaveSRDFileEnd(object sender, EventArgs e)
        {
            lock (this)
            {
                CoreTaskFinished = true;
            }
        }

        #endregion
    }
}
