/*
 * Parameterless delegate type that returns nothing.
 */
namespace A {
	internal delegate void JBO();
}
