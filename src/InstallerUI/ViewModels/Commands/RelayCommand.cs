using System;
using System.Windows.Input;

// Compiled into InstallerUI and into DiagSuite (DIAGSUITE), where the view models use it under their own namespace.
#if DIAGSUITE
namespace Nordevia.DiagSuite.ViewModels.Commands
#else
namespace InstallerUI.ViewModels.Commands
#endif
{
    /// <summary>
    ///     A simple method for creating relay commands for button presses etc.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _methodToExecute;
        private readonly Func<object, bool> _canExecuteEvaluator;

        public RelayCommand(Action<object> methodToExecute, Func<object, bool> canExecuteEvaluator = null)
        {
            _methodToExecute = methodToExecute;
            _canExecuteEvaluator = canExecuteEvaluator;
        }

        /// <summary>
        ///     Forwards to CommandManager.RequerySuggested so that bound controls re-evaluate
        ///     whether the command can execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers join the WPF-wide requery event, so they fire whenever WPF re-evaluates
            // commands, not only for this instance.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            // Without an evaluator the command can always execute.
            return (_canExecuteEvaluator == null) || _canExecuteEvaluator.Invoke(parameter);
        }

        public void Execute(object parameter)
        {
            _methodToExecute.Invoke(parameter);
        }

        public void RaiseCanExecuteChangedEvent()
        {
            // Triggers a requery for every command, not just this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
