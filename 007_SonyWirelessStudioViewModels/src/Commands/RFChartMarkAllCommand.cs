/*
 * Marks all RF chart contents by invoking an Executer action supplied from outside, with
 * enablement taken from the manager's CanAddMarkToSomeContents. It listens to the
 * CanAddMarkChanged event of the manager's mark-all marker rather than to manager property
 * changes. When the manager is a grapher manager, auto-save is suspended around the action.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using System;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    class RFChartMarkAllCommand : RFChartCommandBase<IRFChartManager>
    {
        #region ロガー

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartMarkAllCommand(IRFChartManager manager)
            : base(manager)
        {
            // Fetched once; the same marker is used to subscribe here and to unsubscribe in
            // Cleanup.
            MarkAllMarker = manager.GetMarkAllMarker();

            // 全マーク可能状態の変化を監視する
            MarkAllMarker.CanAddMarkChanged += Marker_CanAddMarkChanged;
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            // 全マーク可能状態の変化を監視を解除する
            MarkAllMarker.CanAddMarkChanged -= Marker_CanAddMarkChanged;

            // Drops the action so the command no longer refers to it; a later Execute would only
            // log.
            Executer = null;

            base.Cleanup();
        }

        #endregion

        #region プロパティ

        private IRFChartMarker MarkAllMarker { get; }

        /// <summary>
        /// Set by the owner; while it is null, Execute only logs and suspends and resumes
        /// auto-save.
        /// </summary>
        public Action Executer { get; set; }

        #endregion

        #region イベントのハンドラー

        private void Marker_CanAddMarkChanged(object sender, EventArgs e)
        {
            // The marker event may fire off the UI thread, so the raise is marshalled there.
            DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
        }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            return Manager.CanAddMarkToSomeContents();
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartMain/MarkAll");

            // The finally block resumes auto-save even when the action throws; for a manager that
            // is not a grapher manager, both branches are skipped.
            try
            {
                // RF チャートグラファーの場合は、自動保存をサスペンド（一時停止）する
                if (Manager is IRFChartGrapherManager)
                {
                    (Manager as IRFChartGrapherManager).SuspendAutoSave();
                }

                Executer?.Invoke();
            }
            finally
            {
                // RF チャートグラファーの場合は、自動保存を再開する（前の状態に戻す）
                if (Manager is IRFChartGrapherManager)
                {
                    (Manager as IRFChartGrapherManager).ResumeAutoSave();
                }
            }
        }

        #endregion
    }
}
