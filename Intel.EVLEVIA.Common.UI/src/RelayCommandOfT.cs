/*
 * The typed RelayCommand: the command parameter (typically the window a button sits in) reaches
 * the delegates as T. A parameter of another type reaches them as T's default value.
 */
using System;
using System.Windows.Input;

namespace Intel.EVLEVIA.Common.UI
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayCommand(Action<T> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(ToParameter(parameter));
        }

        public void Execute(object parameter)
        {
            _execute(ToParameter(parameter));
        }

        private static T ToParameter(object parameter)
        {
            return parameter is T ? (T)parameter : default(T);
        }
    }
}
