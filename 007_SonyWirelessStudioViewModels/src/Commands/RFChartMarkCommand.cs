/*
 * Marks one RF chart content, chosen through the Content property, by invoking an Executer action
 * supplied from outside. Setting Content looks up the matching marker from the manager and moves
 * the CanAddMarkChanged subscription onto it. CanExecute asks the manager whether that content can
 * be marked, and it is re-queried whenever the content, its marker or the marker's state changes.
 * On a grapher manager, auto-save is suspended around the action, and Cleanup clears the marker to
 * drop its subscription.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using System;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    public class RFChartMarkCommand : RFChartCommandBase<IRFChartManager>
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region フィールド

        /// <summary>
        /// Backing fields; assign them through Content and Marker so the lookup and the
        /// subscriptions stay in step.
        /// </summary>
        private IRFChartContent content;
        private IRFChartMarker marker;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartMarkCommand(IRFChartManager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            // マーカー変更通知の登録を解除する
            Marker = null;

            // Releases the action, so a later Execute only logs.
            Executer = null;

            base.Cleanup();
        }

        #endregion

        #region プロパティ

        public Action Executer { get; set; }

        public IRFChartContent Content
        {
            get { return content; }
            set
            {
                // Assigning the same content again does no lookup and raises nothing.
                if (content != value)
                {
                    content = value;
                    OnContentChanged();
                }
            }
        }

        private void OnContentChanged()
        {
            // A null content is passed to FindMarker too, and whatever marker it returns, null
            // included, becomes the current one.
            Marker = Manager.FindMarker(Content);
        }

        private IRFChartMarker Marker
        {
            get { return marker; }
            set
            {
                if (marker != value)
                {
                    // Runs while marker still holds the old instance, so its handler is detached
                    // before the field is replaced.
                    OnMarkerChanging();
                    marker = value;
                    OnMarkerChanged();
                }
            }
        }

        private void OnMarkerChanging()
        {
            if (marker != null)
            {
                // マーカー変更通知の登録を解除する
                marker.CanAddMarkChanged -= Marker_CanAddMarkChanged;
            }
        }

        private void OnMarkerChanged()
        {
            if (marker != null)
            {
                // マーカー変更通知を登録する
                marker.CanAddMarkChanged += Marker_CanAddMarkChanged;
            }

            // Content に対応する接続元コンテントのマーカーの状態が変化したら、
            // このコマンドの実行可能状態も変化したとみなす。
            RaiseCanExecuteChanged();
        }

        #endregion

        #region マーカー・イベントのハンドラー

        // Content に対応する接続元コンテントのマーカーのマーク可能状態が変化した。
        private void Marker_CanAddMarkChanged(object sender, EventArgs e)
        {
            // Marshalled to the UI thread because the marker event may be raised from another
            // thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseCanExecuteChanged());
        }

        #endregion

        #region オーバライド

        public override bool CanExecute(object parameter)
        {
            // With no content selected there is nothing to mark.
            if (Content == null)
            {
                return false;
            }
            return Manager.CanAddMark(Content);
        }

        public override void Execute(object parameter)
        {
            LogOP.Info(@"@OPERATION RFChartMonitor/Mark");

            // The finally block resumes auto-save even if the action throws; nothing is suspended
            // for a plain chart manager.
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
