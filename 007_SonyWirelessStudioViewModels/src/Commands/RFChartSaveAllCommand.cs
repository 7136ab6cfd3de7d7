/*
 * Saves all RF chart contents through the chart activity while the manager reports
 * CanSaveAllContents. The activity title given at construction is passed to each save call. A
 * grapher manager has auto-save suspended for the duration of the save and resumed afterwards.
 */
using System.ComponentModel;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    class RFChartSaveAllCommand : RFChartCommandBase<IRFChartManager>
    {
        #region ロガー

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartSaveAllCommand(IRFChartManager manager, string activityTitle)
            : base(manager)
        {
            // Stored unchanged, null included, and passed to every SaveAllContents call.
            ActivityTitle = activityTitle;
        }

        #endregion

        #region プロパティ

        private string ActivityTitle { get; }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            return Manager.CanSaveAllContents;
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartMain/SaveAll");

            // The finally block resumes auto-save even if saving throws.
            try
            {
                // RF チャートグラファーの場合は、自動保存をサスペンド（一時停止）する
                if (Manager is IRFChartGrapherManager)
                {
                    (Manager as IRFChartGrapherManager).SuspendAutoSave();
                }

                // The last argument is a flag passed as false, and the activity decides its
                // effect.
                RFChartActivity.SaveAllContents(Manager, ActivityTitle, false);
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

        protected override void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"CanSaveAllContents")
            {
                // Only CanSaveAllContents changes raise again, and the raise is posted to the UI
                // thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
            }
        }

        #endregion
    }
}
