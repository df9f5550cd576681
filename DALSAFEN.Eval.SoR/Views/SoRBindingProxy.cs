/*
 * Closes the generic binding proxy over the SoR profile view model.
 */
namespace DALSAFEN.Eval.SoR.Views
{
    using global::DALSAFEN.Eval.Common;
    using global::DALSAFEN.Eval.SoR.ViewModels;

    public class SoRBindingProxy : BindingProxy<SoRProfileViewModel>
    {
    }
}
