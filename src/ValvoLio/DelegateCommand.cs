/*
 * Commands that wrap either a synchronous handler or a Task-returning handler, with or without a
 * typed parameter, and forward CanExecute and Execute to DelegateCommandBase. The single-argument
 * constructors and FromAsyncHandler overloads chain to the two-argument constructors with a
 * predicate that always returns true, so such commands are always executable. Execute returns a
 * Task that completes when the awaited base Execute completes.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ValvoLio
{
    public partial class DelegateCommand<T>
      : DelegateCommandBase
    {
      /// <summary>
      /// Constructs a delegate command for the given <paramref name="executeMethod"/>.
      /// </summary>
      /// <param name="executeMethod">The <see cref="Action{T}"/> to invoke when
      /// <see cref="Execute"/> is called.</param>
      public DelegateCommand(Action<T> executeMethod)
        : this(executeMethod, o => true)
      {
      }

      /// <summary>
      /// Routes the Task-returning handler to the private constructor below, so the resulting
      /// command's predicate always returns true.
      /// </summary>
      public static DelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod)
      {
        return new DelegateCommand<T>(executeMethod);
      }

      /// <summary>
      /// Passes both delegates to the two-argument constructor, so the given predicate decides
      /// CanExecute for every parameter.
      /// </summary>
      public static DelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod,
        Func<T, bool> canExecuteMethod)
      {
        return new DelegateCommand<T>(executeMethod, canExecuteMethod);
      }

      /// <summary>
      /// Returns <see langword="true"/> if this command can be executed with
      /// the given <paramref name="parameter"/>.
      /// </summary>
      /// <param name="parameter">The object parameter passed to the command.
      /// This parameter may be <see langword="null"/>.</param>
      ///
      /// <returns><see langword="true"/> if the command can be executed with
      /// the given <paramref name="parameter"/>.</returns>
      public virtual bool CanExecute(T parameter)
      {
        return base.CanExecute(parameter);
      }

      /// <summary>
      /// Executes the command logic.
      /// </summary>
      /// <param name="parameter">The object parameter passed to the command.
      /// This parameter may be <see langword="null"/>.</param>
      public virtual async Task Execute(T parameter)
      {
        // The returned Task completes only when the base Execute it awaits has completed.
        await base.Execute(parameter);
      }

      /// <summary>
      /// Private so that Task-returning handlers are wrapped only through FromAsyncHandler; the
      /// predicate ignores its argument and always returns true.
      /// </summary>
      private DelegateCommand(Func<T, Task> executeMethod)
        : this(executeMethod, o => true)
      { }
    }            
}

namespace ValvoLio
{
    /// <summary>
    /// An <see cref="ICommand"/> whose delegates do not take any parameters.
    /// </summary>
    /// <see cref="DelegateCommand{T}"/>
    public partial class DelegateCommand
      : DelegateCommandBase
    {
      /// <summary>
      /// A command built here has a predicate that always returns true.
      /// </summary>
      public DelegateCommand(Action executeMethod)
        : this(executeMethod, () => true)
      { }

      /// <summary>
      /// Constructs a delegate command for the given <paramref name="executeMethod"/>.
      /// </summary>
      /// <param name="executeMethod">The <see cref="Func{Task}"/> to invoke when
      /// <see cref="Execute()"/> is called.</param>
      public static DelegateCommand FromAsyncHandler(Func<Task> executeMethod)
      {
        // Resolves to the private Func<Task> constructor, giving an always-true predicate.
        return new DelegateCommand(executeMethod);
      }

      public static DelegateCommand FromAsyncHandler(Func<Task> executeMethod,
        Func<bool> canExecuteMethod)
      {
        return new DelegateCommand(executeMethod, canExecuteMethod);
      }

      /// <summary>
      /// Executes the command logic.
      /// </summary>
      public virtual async Task  Execute()
      {
        // Passes null because this command's delegates take no parameter.
        await base.Execute(null);
      }

      /// <summary>
      /// Returns <see langword="true"/> if this command can be executed.
      /// Otherwise, returns <see langword="false"/>.
      /// </summary>
      ///
      /// <returns><see langword="true"/> if it command can be executed.</returns>
      public virtual bool CanExecute()
      {
        // Uses null as the parameter, matching what Execute() passes.
        return this.CanExecute(null);
      }

      private DelegateCommand(Func<Task> executeMethod)
        : this(executeMethod, () => true)
      { }
    }                
}
