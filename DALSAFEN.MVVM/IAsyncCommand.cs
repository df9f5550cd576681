using System.Threading.Tasks;
using System.Windows.Input;

namespace DALSAFEN.MVVM
{
    /// <summary>
    /// Contravariant in T, so a command taking a base type can stand in for one taking a derived
    /// type; the Command property adapts it for WPF binding.
    /// </summary>
    public interface IAsyncCommand<in T> : IRaiseCanExecuteChanged
    {
        Task ExecuteAsync(T parameter);
        bool CanExecute(T parameter);

        ICommand Command { get; }
    }

    /// <summary>
    /// The command taking any object as its parameter.
    /// </summary>
    public interface IAsyncCommand : IAsyncCommand<object>
    {
    }
}
