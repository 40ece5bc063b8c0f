/*
 * Two named connection kinds, Primary and Secondary, with default values 0 and 1.
 */
namespace A
{
    public enum ConnectionKind
    {
        Primary,
        Secondary
    }
}
