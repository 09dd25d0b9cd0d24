using System;
using System.Windows.Input;

namespace WindowPositionRestore
{
    /// <summary>
    /// ICommand を実装したクラス
    /// </summary>
    public class DelegateCommandWithView : ICommand
    {
        /// <summary>
        /// 実行する処理
        /// </summary>
        private Action<object> execute;

        /// <summary>
        /// コマンドの発行可否が変更された時に発生するイベント
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Ties the event to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
            // its own and there is no manual raise.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// コマンドが実行可能かどうか判定する
        /// </summary>
        private Func<bool> canExecute;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">実行する処理</param>
        /// <param name="canExecute">コマンドが実行可能かどうか判定する</param>
        public DelegateCommandWithView(Action<object> execute, Func<bool> canExecute)
        {
            // Both delegates are required so Execute and CanExecute can call them without null
            // checks.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException("canExecute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            this.execute.Invoke(parameter);
        }

        /// <summary>
        /// コマンドが実行可能かどうか判定する
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            return this.canExecute.Invoke();
        }

        /// <summary>
        /// コマンドが実行可能かどうか判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool ICommand.CanExecute(object parameter)
        {
            // The parameter is ignored; whether the command can run depends only on the supplied
            // function.
            return CanExecute();
        }

        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <param name="parameter"></param>
        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }
    }
}
