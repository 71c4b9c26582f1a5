/*
 * The ICommand behind DelegateCommand and DelegateCommand<T>: it holds the handler, plain or
 * Task-returning, and the predicate, both taking the command parameter as an object. The
 * constructors below are the ones DelegateCommand.cs chains to.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ValvoLio
{
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>
        /// Plain handlers are stored here too, wrapped as Task-returning functions, so Execute has
        /// a single path for both kinds.
        /// </summary>
        private readonly Func<object, Task> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;

        /// <summary>
        /// The wrapper runs the action and then returns an already-completed Task.FromResult(true),
        /// so awaiting it finishes at once.
        /// </summary>
        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
            : this(o => { executeMethod(o); return Task.FromResult(true); }, canExecuteMethod)
        {
        }

        protected DelegateCommandBase(Func<object, Task> executeMethod, Func<object, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The generic wrappers cast the object to T before calling the predicate, so a parameter
        /// of another type throws InvalidCastException here.
        /// </summary>
        protected bool CanExecute(object parameter)
        {
            return _canExecuteMethod(parameter);
        }

        protected async Task Execute(object parameter)
        {
            await _executeMethod(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        /// <summary>
        /// Because this is async void, an exception from the handler is raised on the captured
        /// synchronization context and is not returned to the caller.
        /// </summary>
        async void ICommand.Execute(object parameter)
        {
            await Execute(parameter);
        }
    }

    public partial class DelegateCommand<T>
    {
        /// <summary>
        /// The (T)o cast throws NullReferenceException when T is a value type and the parameter is
        /// null.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), o => canExecuteMethod((T)o))
        {
        }

        public DelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), o => canExecuteMethod((T)o))
        {
        }
    }

    public partial class DelegateCommand
    {
        /// <summary>
        /// These wrappers drop the command parameter, and both the handler and the predicate are
        /// called with no arguments.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
        }

        public DelegateCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
        }
    }
}
