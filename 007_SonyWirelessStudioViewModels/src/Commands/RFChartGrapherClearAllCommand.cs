/*
 * Clears all RF chart grapher contents after the save step for unsaved ones, with auto-save
 * suspended for the whole sequence. Enablement follows the manager's CanClearAllContents and is
 * re-queried on the UI thread when that property changes.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using System.ComponentModel;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    class RFChartGrapherClearAllCommand : RFChartCommandBase<IRFChartGrapherManager>
    {
        #region ロガー

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartGrapherClearAllCommand(IRFChartGrapherManager manager)
            : base(manager)
        {
        }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            return Manager.CanClearAllContents;
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartGrapher/ClearAll");

            // The finally block resumes auto-save on every exit: after clearing, after the early
            // return when the save step reports false, and when any call throws.
            try
            {
                // RF チャートグラファーの場合は、自動保存をサスペンド（一時停止）する
                Manager.SuspendAutoSave();

                if (!RFChartGrapherActivity.SaveAllContentsIfDirty(Manager))
                {
                    return;
                }

                // Reached only when the save step returned true.
                Manager.ClearAllContents();
            }
            finally
            {
                // RF チャートグラファーの場合は、自動保存を再開する（前の状態に戻す）
                Manager.ResumeAutoSave();
            }
        }

        protected override void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"CanClearAllContents")
            {
                // Filters to CanClearAllContents, the single property CanExecute reads, and posts
                // the raise to the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
            }
        }

        #endregion
    }
}
