using System.Windows.Input;

namespace DALSAFEN.MVVM
{
    /// <summary>
    /// Synchronous counterpart of IAsyncCommand; T is contravariant, and Command exposes it to WPF
    /// bindings as a plain ICommand.
    /// </summary>
    public interface ISyncCommand<in T> : IRaiseCanExecuteChanged
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
        ICommand Command { get; }
    }

    /// <summary>
    /// The command taking any object as its parameter.
    /// </summary>
    public interface ISyncCommand : ISyncCommand<object>
    {
    }
}
