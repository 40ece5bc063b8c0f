/*
 * Event-handler shape with an IXP argument; OXP's NH event uses it.
 */
using ZALRELIN.Device;
namespace A
{
    public delegate void NXP(object sender, IXP e);
}
