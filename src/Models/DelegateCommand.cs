/*
 * Wraps a parameterless action as an ICommand that can always execute; the command parameter is
 * ignored and CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace Cymetec.Support.Applications.ZendeDex.Models {
  public class DelegateCommand : ICommand {
    private readonly Action _action;

    public event EventHandler CanExecuteChanged;

    public DelegateCommand(Action execute) {
      this._action = execute;
    }

    public bool CanExecute(object parameter) {
      return true;
    }


    public void Execute(object parameter) {
      this._action();
    }
  }
}
