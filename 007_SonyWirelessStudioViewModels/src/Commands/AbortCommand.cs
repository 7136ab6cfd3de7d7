/*
 * Wraps an abort target as a WPF command. Execute writes an operation log line, calls Abort on the
 * current Aborter and records IsAborted. CanExecute is false without an Aborter, follows CanAbort
 * when the Aborter also implements the ViewCommon IAbortable, and is true otherwise. Setting
 * Aborter moves the CanAbort subscription from the old target to the new one, resets IsAborted and
 * raises CanExecuteChanged, so the button state is rebuilt for each new target. Cleanup clears
 * Aborter through the same setter, which removes the subscription.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using log4net.Appender;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// アボート処理を実行するコマンドです。
    /// </summary>
    public class AbortCommand : ICommand, ICleanup
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region フィールド

        /// <summary>
        /// Backing field for Aborter; write it only through the property so the subscription swap
        /// and the IsAborted reset run.
        /// </summary>
        private IAbortable aborter;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクター
        /// </summary>
        internal AbortCommand()
        {
            IsAborted = false;
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public void Cleanup()
        {
            // Going through the setter runs OnAborterChanging, which unsubscribes from the current
            // target; when Aborter is already null the setter does nothing.
            Aborter = null;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// アボートする対象を取得・設定します。
        /// </summary>
        public IAbortable Aborter
        {
            get { return aborter; }
            set
            {
                // Assigning the same target again is ignored, so IsAborted is not reset and no
                // CanExecuteChanged is raised.
                if (aborter != value)
                {
                    // Runs while aborter still holds the old target, so its handler can be removed
                    // before the field is overwritten.
                    OnAborterChanging();
                    aborter = value;
                    OnAborterChanged();
                }
            }
        }

        private void OnAborterChanging()
        {
            // Only targets that also implement the ViewCommon IAbortable were subscribed in
            // OnAborterChanged, so only those are unsubscribed here.
            if (Aborter is Sony.WirelessStudio.ViewCommon.IAbortable)
            {
                PropertyChangedEventHelper.UnobserveWeakly(Aborter, Aborter_PropertyChanged);
            }
        }

        private void OnAborterChanged()
        {
            if (Aborter is Sony.WirelessStudio.ViewCommon.IAbortable)
            {
                PropertyChangedEventHelper.ObserveWeakly(Aborter, Aborter_PropertyChanged);
            }

            // A new target has not been aborted yet, even if the previous one was.
            IsAborted = false;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// CanExecuteChanged イベントを呼ぶ
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// アボートされる処理のタイトル文字列を取得・設定します。
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// アボートされる処理の操作ログ用文字列を取得・設定します。
        /// </summary>
        public string LogMessage { get; set; }

        /// <summary>
        /// アボート済みの場合 true を返す。
        /// </summary>
        public bool IsAborted { get; private set; }

        #endregion

        #region ICommand の実装

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (Aborter == null)
            {
                return false;
            }
            else if (Aborter is Sony.WirelessStudio.ViewCommon.IAbortable)
            {
                // This kind of target reports its own abortability, and Aborter_PropertyChanged
                // raises CanExecuteChanged again when CanAbort changes.
                return (Aborter as Sony.WirelessStudio.ViewCommon.IAbortable).CanAbort;
            }
            else
            {
                // A target without CanAbort is treated as always abortable.
                return true;
            }
        }

        public void Execute(object parameter)
        {
            // The operation log line is written even when Aborter is null and nothing is aborted.
            LogOP.InfoFormat("@OPERATION {0}", LogMessage);

            if (Aborter != null)
            {
                Aborter.Abort();
                // Set only after Abort returns; if Abort throws, IsAborted stays false.
                IsAborted = true;
            }
        }

        #endregion

        #region イベントハンドラ

        private void Aborter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"CanAbort")
            {
                // CheckBeginInvokeOnUI runs the raise at once on the UI thread or posts it there
                // from any other thread, so WPF re-queries CanExecute on its dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() => { RaiseCanExecuteChanged(); });
            }
        }

        #endregion
    }
}
