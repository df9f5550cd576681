/*
 * A Units subtype that calls SetToGeneral whenever it is constructed.
 */
using DALSAFEN.Eval.Common;

namespace DALSAFEN.Eval.Shock.Data
{
    internal sealed class ShockUnits : Units
    {
        public ShockUnits()
        {
            SetToGeneral();
        }
    }
}
