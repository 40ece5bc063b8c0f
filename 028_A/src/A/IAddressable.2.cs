/*
 * Contract for objects with a readable and writable address string, which WmRapiConnection
 * implements.
 */
namespace A
{
    public interface IAddressable
    {
        string Address { get; set; }
    }
}
