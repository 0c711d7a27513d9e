/*
 * Wraps an Action as a WPF ICommand. Execute runs it and ignores the parameter, CanExecute is
 * always true, and CanExecuteChanged keeps no handlers, so that event never fires.
 */
using System;
using System.Windows.Input;

namespace RiskSurvPlugin
{
    public class RelayCommand : ICommand
    {
        readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public Boolean CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
