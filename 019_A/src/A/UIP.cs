/*
 * Event-handler shape with a DRP argument.
 */
namespace A
{
    public delegate void UIP(object sender, DRP e);
}
