using System.Windows;

namespace DALSAFEN.Eval.Common
{
    /// <summary>
    /// Freezable class to allow the View to access the ViewModel
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BindingProxy<T> : Freezable
    {
        #region ViewModel
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(T),
                typeof(BindingProxy<T>));

        /// <summary>
        /// View's datacontext
        /// </summary>
        public T ViewModel
        {
            // Being a Freezable, the proxy can be declared as a resource and still pick up binding
            // data, so elements outside the visual tree can reach the view model.
            get { return (T)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        #endregion

        /// <summary>
        /// clone in this case always return new instance
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // WPF calls this when cloning or freezing a Freezable, so it must return a fresh
            // instance of this exact generic type.
            return new BindingProxy<T>();
        }

    }
}
