/*
 * Event-style delegate taking a sender and an XBO argument.
 */
namespace A {
	internal delegate void SBO(object sender, XBO args);
}
