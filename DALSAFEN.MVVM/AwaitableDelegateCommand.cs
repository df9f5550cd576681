using System;
using System.Threading.Tasks;
using System.Windows.Input;


namespace DALSAFEN.MVVM
{
	/// <summary>
	/// This command allows you to specify an awaitable action.
	///
	/// It provides a way to be bound to commands and have the commands executed when a button is clicked.
	///
	/// It will also automatically disable itself when the command delegate is being executed so that buttons and menus get disabled automatically.
	/// </summary>
	public class AwaitableDelegateCommand : AwaitableDelegateCommand<object>, IAsyncCommand
	{
		/// <summary>
		/// initializes a new instance of the <see cref="AwaitableDelegateCommand" /> class that can always execute
		/// </summary>
		/// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
		public AwaitableDelegateCommand(Func<Task> executeMethod) : base(o => executeMethod())
		{

		}

		/// <summary>
		/// initializes a new instance of the <see cref="AwaitableDelegateCommand" /> class
		/// </summary>
		/// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
		/// <param name="canExecuteMethod">The method called to see if the command can exeute.  This determine whether the owner object should be enabled or disabled.</param>
		public AwaitableDelegateCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod) : base(o => executeMethod(), o => canExecuteMethod())
		{

		}
	}

    /// <summary>
    /// This command allows you to specify an awaitable action.
    /// 
    /// It provides a way to be bound to commands and have the commands executed when a button is clicked.
    ///
    /// It will also automatically disable itself when the command delegate is being executed so that buttons and menus get disabled automatically.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public class AwaitableDelegateCommand<T> : IAsyncCommand<T>, IRaiseCanExecuteChanged, ICommand
    {
        #region Fields
        /// <summary>
        /// Required; the constructor throws ArgumentNullException when no execute delegate is
        /// given, so every later call can invoke it without a null check.
        /// </summary>
        private readonly Func<T, Task> m_executeMethod;
        /// <summary>
        /// May be null, which means the command is always enabled except while it is running.
        /// </summary>
        private readonly Func<T, bool> m_canExecuteMethod;
        /// <summary>
        /// Cached once because a null command parameter cannot be cast to a value type T and has to
        /// be replaced with default(T) first.
        /// </summary>
        private readonly bool m_isValueType;
        /// <summary>
        /// True only while ExecuteAsync is awaiting the delegate; while set, CanExecute returns
        /// false whatever the can-execute delegate says.
        /// </summary>
        private bool m_isExecuting;
        #endregion 

        #region Constructors

        /// <summary>
        /// initializes a new instance of the <see cref="AwaitableDelegateCommand{T}" /> class that can always execute
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        public AwaitableDelegateCommand(Func<T, Task> executeMethod) : this(executeMethod, null)
        {
        }

        /// <summary>
        /// initializes a new instance of the <see cref="AwaitableDelegateCommand{T}" /> class
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        /// <param name="canExecuteMethod">The method called to see if the command can exeute.  This determine whether the owner object should be enabled or disabled.</param>
        public AwaitableDelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
        {
            m_executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            m_canExecuteMethod = canExecuteMethod;
            m_isValueType = typeof(T).IsValueType;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// gets the ICommand version of this instance
        /// </summary>
        public ICommand Command => this;


		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute.
		/// 
		/// It hooks into the requery manager so that the WPF binding rules will be triggered
		/// when the requery suggested event is fired.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Handlers are kept by CommandManager, not by this instance, so every command
			// re-queries whenever WPF suggests a requery, not just this one.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// Raises CanExecuteChange event forcing WPF buttons and menus, etc to requery 
		/// what the current state of the command is
		/// 
		/// See <see cref="CanExecuteChanged"/> for an explanation.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			// This invalidates every command bound through CommandManager; the requery then runs
			// later on the dispatcher, not before this call returns.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Determines whether this command can execute in its current state.
		/// </summary>    
		/// <returns>
		/// this <see cref="AwaitableDelegateCommand{T}"/> object can execute.  true if this command can be executed; otherwise, false.
		/// </returns>
		public bool CanExecute(T parameter)
		{
			// Checked before the user delegate, so a second click while the first run is still
			// awaiting is refused.
			if (m_isExecuting)
			{
				return false;
			}

			return m_canExecuteMethod == null || m_canExecuteMethod(parameter);
		}

		/// <summary>
		/// Executes the command.
		/// 
		/// Sets IsExecuting to true so that the command won't allow execution again until it is finished
		/// </summary>
		public async Task ExecuteAsync(T parameter)
		{
			try
			{
				// Set before the delegate starts, so a button bound to the command is disabled
				// during the await.
				m_isExecuting = true;
				RaiseCanExecuteChanged();

				await m_executeMethod(parameter);
            }
			finally
			{
				// Cleared in finally, so a faulted or cancelled task still re-enables the command
				// instead of leaving it disabled for good.
				m_isExecuting = false;
				RaiseCanExecuteChanged();
			}
		}
        #endregion

        #region ICommand Impl
        bool ICommand.CanExecute(object parameter)
		{
            // A binding with no CommandParameter passes null; for a value type T, (T)null would
            // throw, so default(T) is used for example 0 for int.
            if (parameter == null && m_isValueType)
			{
				parameter = default(T);
			}

			// A parameter of the wrong type makes this cast throw InvalidCastException.
			return CanExecute((T)parameter);
		}

		/// <summary>
		/// ICommand.Execute must return void, so this is async void; an exception from the awaited
		/// task is raised on the captured context instead of going back to the caller.
		/// </summary>
		async void ICommand.Execute(object parameter)
		{
			// As in CanExecute, a null parameter becomes default(T) for a value type T.
			if (parameter == null && m_isValueType)
			{
				parameter = default(T);
			}

			await ExecuteAsync((T)parameter);
		}
		#endregion
	}

    /// <summary>
    /// Parameterless form; the object parameter WPF passes is ignored by both delegates.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>, ISyncCommand
    {
        /// <summary>
        /// initializes a new instance of the <see cref="DelegateCommand" /> class that can always execute
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        public DelegateCommand(Action executeMethod) : base(o => executeMethod())
        { }

        /// <summary>
        /// initializes a new instance of the <see cref="DelegateCommand" /> class
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        /// <param name="canExecuteMethod">The method called to see if the command can exeute.  This determine whether the owner object should be enabled or disabled.</param>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod) : base(o => executeMethod(), o => canExecuteMethod())
        { }
    }

    /// <summary>
    /// This is a simple command implementation that allows for simple synchronous operations to be
    /// hooked up to command events on a view.  It provides a way to be bound to commands and have the commands executed when a
    /// button is clicked.
    ///
    /// It will also automatically disable itself when the command delegate is being executed so that buttons and menus get disabled automatically.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public class DelegateCommand<T> : ISyncCommand<T>, IRaiseCanExecuteChanged, ICommand
    {
        #region Fields
        private readonly Action<T> m_executeMethod;
        private readonly Func<T, bool> m_canExecuteMethod;
        private readonly bool m_isValueType;
        /// <summary>
        /// True only while the synchronous delegate runs; the UI thread is busy then, so a bound
        /// control will seldom see the disabled state.
        /// </summary>
        private bool m_isExecuting;
        #endregion

        #region Constructors

        /// <summary>
        /// initializes a new instance of the <see cref="DelegateCommand{T}" /> class that can always execute
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null)
        {
        }

        /// <summary>
        /// initializes a new instance of the <see cref="DelegateCommand{T}" /> class
        /// </summary>
        /// <param name="executeMethod">The method you want called when the command it bound to executes.</param>
        /// <param name="canExecuteMethod">The method called to see if the command can exeute.  This determine whether the owner object should be enabled or disabled.</param>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod));
            }

            m_executeMethod = executeMethod;
            m_canExecuteMethod = canExecuteMethod;
            m_isValueType = typeof(T).IsValueType;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// gets the ICommand version of this instance
        /// </summary>
        public ICommand Command => this;

		/// <summary>
		/// Occurs when changes occur that affect whether or not the command should execute.
		/// 
		/// It hooks into the requery manager so that the WPF binding rules will be triggered
		/// when the requery suggested event is fired.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// Raises CanExecuteChange event forcing WPF buttons and menus, etc to requery
		/// what the current state of the command is.
		/// 
		/// See <see cref="CanExecuteChanged"/> for an explanation.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Determines whether this command can execute in its current state.
		/// </summary>    
		/// <returns>
		/// This <see cref="DelegateCommand{T}"/> object can execute.  true if this command can be executed; otherwise, false.
		/// </returns>
		public bool CanExecute(T parameter)
		{
			if (m_isExecuting)
			{
				return false;
			}

			// With no can-execute delegate this is always true whenever the command is not
			// running.
			return m_canExecuteMethod == null || m_canExecuteMethod(parameter);
		}

		/// <summary>
		/// Executes the command.
		/// 
		/// Sets IsExecuting to true so that the command won't allow execution again until it is finished.
		/// </summary>
		public void Execute(T parameter)
		{
			try
			{
				m_isExecuting = true;
				RaiseCanExecuteChanged();

				m_executeMethod(parameter);
			}
			finally
			{
				// Cleared in finally, so an exception thrown by the delegate does not leave the
				// command disabled.
				m_isExecuting = false;
				RaiseCanExecuteChanged();
			}
		}
        #endregion

        #region ICommand Impl
        bool ICommand.CanExecute(object parameter)
		{
			if (parameter == null && m_isValueType)
			{
				parameter = default(T);
			}

			return CanExecute((T)parameter);
		}

		void ICommand.Execute(object parameter)
		{
			// Same rule as CanExecute: a null parameter becomes default(T) for a value type T.
			if (parameter == null && m_isValueType)
			{
				parameter = default(T);
			}

			Execute((T)parameter);
		}
        #endregion
	}

    /// <summary>
    /// Extension methods that provide better support for commands
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// This method makes it easier to raise can execute.
        /// </summary>
        /// <remarks>
        /// By adding this extension method you don't have to alter the API of the ICommand interface, which would be a breaking change.
        /// To use this, just call myCommand.RaiseCanExecuteChanged() anywhere you would be able to call ICommand.RaiseCanExecuteChanged().
        /// </remarks>
        /// <param name="command">The command to raise can execute for.</param>
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            // Commands that do not implement IRaiseCanExecuteChanged are silently skipped.
            (command as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
        }
    }

}
