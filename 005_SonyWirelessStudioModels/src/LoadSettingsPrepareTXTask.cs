using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ロードセッティングのTX PrepareTaskを提供するクラスです。
    /// </summary>
    internal class LoadSettingsPrepareTXTask : LoadSettingsInternalTask
    {
        /// <summary>
        /// 指定されたパラメータを使って、
        /// <see cref="Sony.WirelessStudio.Models.LoadSettingsPrepareTXTask"/>クラスの新しいインスタンスを
        /// 初期化します。
        /// </summary>
        /// <param name="prepareTXProcess">
        /// ロードセッティングのTX PrepareProcess。
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="prepareTXProcess"/> が null です。
        /// </exception>
        internal LoadSettingsPrepareTXTask(LoadSettingsPrepareTXProcess prepareTXProcess)
        {
            // The task only delegates to this process, so a null process is rejected up front.
            if (prepareTXProcess == null)
            {
                throw new ArgumentNullException("prepareTXProcess");
            }

            this.PrepareTXProcess = prepareTXProcess;
        }

        /// <summary>
        /// ロードセッティングのTX PrepareProcess。
        /// </summary>
        private LoadSettingsPrepareTXProcess PrepareTXProcess { get; }

        /// <inheritdoc/>
        public override void Execute()
        {
            // This runs synchronously on the task's thread.
            this.PrepareTXProcess.Execute();
        }

        /// <inheritdoc/>
        public override void Abort()
        {
            // Abort is passed straight on to the process. The process decides when it stops.
            this.PrepareTXProcess.Abort();
        }
    }
}
