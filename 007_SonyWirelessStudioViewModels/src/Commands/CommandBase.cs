using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// コマンドの基本クラスです。
    /// </summary>
    public abstract class CommandBase : ICommand, ICleanup
    {
        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="parameter"></param>
        public abstract void Execute(object parameter);

        /// <summary>
        /// コンストラクター
        /// </summary>
        public CommandBase()
        {
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public virtual void Cleanup()
        {
        }

        /// <summary>
        /// CanExecuteChanged イベント
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// コマンドの実行可否を返します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>コマンドが実行可能なら true、実行不可なら false。</returns>
        public virtual bool CanExecute(object parameter)
        {
            // By default the command is always enabled; derived classes narrow this.
            return true;
        }

        /// <summary>
        /// CanExecuteChanged イベントを呼ぶ
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
