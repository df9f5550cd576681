/*
 * Shared base of the sync and async command interfaces, declaring one parameterless method.
 */
namespace DALSAFEN.MVVM {

    public interface IRaiseCanExecuteChanged {
        void RaiseCanExecuteChanged();
    }
}
