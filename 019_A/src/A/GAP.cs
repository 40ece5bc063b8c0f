/*
 * Defines the event-handler shape, which passes a sender object and a YAP argument.
 */
namespace A
{
    public delegate void GAP(object sender, YAP e);
}
