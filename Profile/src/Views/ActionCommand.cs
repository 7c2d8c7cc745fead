/*
 * Wraps a parameterless delegate as a command that runs it on execution and always reports itself
 * executable.
 */
using System;
using System.Windows.Input;

namespace Profile.Views
{
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        public void Execute(object parameter)
        {
            _action();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
