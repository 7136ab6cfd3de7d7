/*
 * Stops RF chart grapher capture. It is enabled while the manager reports CanStopCapture and is
 * re-queried on the UI thread when that property changes.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using System.ComponentModel;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    class RFChartGrapherQuitCommand : RFChartCommandBase<IRFChartGrapherManager>
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartGrapherQuitCommand(IRFChartGrapherManager manager)
            : base(manager)
        {
        }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            return Manager.CanStopCapture;
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartGrapher/Quit");

            // Unlike capture and clear-all, stopping runs no save step and does not suspend
            // auto-save.
            Manager.StopCapture();
        }

        protected override void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"CanStopCapture")
            {
                // Posted to the UI dispatcher so a manager notification from another thread still
                // raises on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
            }
        }

        #endregion
    }
}
