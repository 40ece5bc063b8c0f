/*
 * Contract with one method that maps a string to an int.
 */
namespace A {
	internal interface HCV {
        int I(string I);
	}
}
