/*
 * Two-value enum, so the default is I (0).
 */
namespace A {
    public enum OTP {
        I = 0,
        Z = 1
    }
}
