/*
 * Contract with a single parameterless method, KW.
 */
namespace A {
	internal interface RBO {
        void KW();
	}
}
