/*
 * Lists the profile kinds; zero, the enum's default value, is Undefined.
 */
using System;

namespace DALSAFEN.Eval.Data
{
    public enum ProfileType
    {
        Undefined = 0,
        Sine,
        Random,
        Shock,
        SoR
    }

}
