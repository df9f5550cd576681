using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Sine.ViewModels;

namespace DALSAFEN.Eval.Sine.Views
{
	/// <summary>
	///     Gives XAML a non-generic type to declare, so grid headers and menus reach the profile view
	///     model.
	/// </summary>
	public class SineBindingProxy : BindingProxy<SineProfileViewModel>
	{
	}
}
