/*
 * Wraps a parameterless action and an optional availability check as an ICommand, ignoring any
 * command parameter. CanExecuteChanged forwards handlers to CommandManager.RequerySuggested, so
 * availability is checked again whenever WPF requeries commands.
 */
using System;
using System.Windows.Input;

namespace WindowPositionRestore
{
    public class DelegateCommand : ICommand
    {
        private Action execute;
        private Func<bool> canExecute;

        /// <summary>
        /// Without a check, the command always reports that it can execute.
        /// </summary>
        public DelegateCommand(Action execute) : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            // Both delegates are checked at construction, so a null fails here and not on the
            // first Execute or CanExecute.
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

        public void Execute()
        {
            this.execute();
        }

        public bool CanExecute()
        {
            return this.canExecute();
        }

        #region ICommand

        bool ICommand.CanExecute(object parameter)
        {
            return this.CanExecute();
        }

        /// <summary>
        /// No event is stored here; each subscription goes straight to the global RequerySuggested
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        void ICommand.Execute(object parameter)
        {
            this.Execute();
        }
        #endregion ICommand
    }
}
