/*
 * Starts RF chart grapher capture while the manager reports CanStartCapture. It first runs the
 * save step for unsaved contents, and a false result from that step cancels the capture.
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
    class RFChartGrapherCaptureCommand : RFChartCommandBase<IRFChartGrapherManager>
    {
        #region ロガー

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartGrapherCaptureCommand(IRFChartGrapherManager manager)
            : base(manager)
        {
        }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            return Manager.CanStartCapture;
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartGrapher/Capture");

            // Runs before StartCapture so unsaved contents are handled before capture begins; when
            // it returns false, StartCapture is skipped.
            if (!RFChartGrapherActivity.SaveAllContentsIfDirty(Manager))
            {
                return;
            }

            Manager.StartCapture();
        }

        protected override void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"CanStartCapture")
            {
                // Only CanStartCapture changes, the single property CanExecute reads, raise again,
                // and the raise is posted to the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
            }
        }

        #endregion
    }
}
