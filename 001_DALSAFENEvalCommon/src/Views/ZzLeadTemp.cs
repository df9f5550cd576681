namespace DALSAFEN.Eval.Common.Views { }
