/*
 * ICommand that runs a parameterless action and can ask a parameterless predicate whether it may
 * run, for buttons bound to view-model commands. Both delegates are held as MvvmLight WeakAction
 * and WeakFunc, so the command does not keep their targets alive. Once an instance target is
 * collected, CanExecute turns false and Execute does nothing. The command parameter is ignored.
 * Owners call RaiseCanExecuteChanged when the predicate's inputs change, so bound controls query
 * CanExecute again.
 */
namespace CardReader.Silverlight.Controls
{
    using System;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Helpers;

    public class RelayCommand : ICommand
    {
        private readonly WeakAction execute;

        private readonly WeakFunc<bool> canExecute;

        public RelayCommand(Action executeAction)
            : this(executeAction, null)
        {
        }

        public RelayCommand(Action executeAction, Func<bool> canExecuteFunc)
        {
            if (executeAction == null)
            {
                throw new ArgumentNullException("executeAction");
            }

            this.execute = new WeakAction(executeAction);

            if (canExecuteFunc != null)
            {
                this.canExecute = new WeakFunc<bool>(canExecuteFunc);
            }
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            // True when no predicate was given. Otherwise the predicate is called only while its
            // target is static or still alive, so a collected target gives false.
            return this.canExecute == null || ((this.canExecute.IsStatic || this.canExecute.IsAlive) && this.canExecute.Execute());          
        }

        public virtual void Execute(object parameter)
        {
            // Execute checks CanExecute itself, so a direct call while disabled does nothing.
            if (this.CanExecute(parameter) && this.execute != null)
            {
                if (this.execute.IsStatic || this.execute.IsAlive)
                {
                    this.execute.Execute();
                }
            }
        }
    }
}
