/*
 * Pairs a method that maps two strings to one string with a char property Z; TMP.KL returns it.
 */
namespace A {
    public interface HMP {
        string I(string I, string Z);
        char Z {
            get;
        }
    }
}
