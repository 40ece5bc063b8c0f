/*
 * Event-handler shape with an OJP argument; TMP.VL takes one of these.
 */
namespace A
{
    public delegate void VJP(object sender, OJP e);
}
