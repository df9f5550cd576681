/*
 * Defines the three segment kinds, numbered implicitly 0, 1 and 2.
 */
namespace DALSAFEN.Eval.Sine.Data {
    public enum SegmentType {
        Const_Ampl,
        Slope_log_log,
        Slope_lin_lin
    };
}
