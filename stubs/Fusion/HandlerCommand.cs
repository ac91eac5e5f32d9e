// Stand-in for the Fusion framework's command: runs a [CommandHandler] method (void, async void or async Task).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;

namespace Fusion
{
    internal sealed class HandlerCommand : ICommand
    {
        private readonly object target;
        private readonly MethodInfo method;

        public HandlerCommand(object target, MethodInfo method)
        {
            this.target = target;
            this.method = method;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            object[] arguments = this.method.GetParameters().Length == 0 ? new object[0] : new[] { parameter };
            try
            {
                this.method.Invoke(this.target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }
}
