/*
 * Base for RF chart commands that are bound to one manager. It rejects a null manager, observes
 * the manager's property changes through the overridable Manager_PropertyChanged, and offers
 * RaiseCanExecuteChanged so subclasses can make WPF re-query CanExecute.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// Generic over the manager, so subclasses typed with IRFChartGrapherManager can call its
    /// members without casting.
    /// </summary>
    public abstract class RFChartCommandBase<TManager> : ICommand, ICleanup
        where TManager : IRFChartManager
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal RFChartCommandBase(TManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            Manager = manager;
            PropertyChangedEventHelper.ObserveWeakly(Manager, Manager_PropertyChanged);
        }

        #endregion

        #region プロパティ

        protected TManager Manager { get; }

        #endregion

        #region Cleanup の実装

        public virtual void Cleanup()
        {
            // Overrides must call this base method so the manager subscription is removed.
            PropertyChangedEventHelper.UnobserveWeakly(Manager, Manager_PropertyChanged);
        }

        #endregion

        #region ICommand の実装

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            // Enabled by default; subclasses narrow this.
            return true;
        }

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region プロパティ変更通知のハンドラ

        /// <summary>
        /// Empty by default; overrides filter on the property name that their CanExecute reads.
        /// </summary>
        protected virtual void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion
    }
}
