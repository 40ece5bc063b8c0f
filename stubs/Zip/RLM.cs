// Stands in for the interface of the renamed zip library (031_A family) that 005's segmented
// archive stream GRL implements; no file calls a member through it.
namespace A
{
    public interface RLM
    {
    }
}
