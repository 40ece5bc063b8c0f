namespace A
{
    /// <summary>
    /// A sync source of the task and sync family that 016's device library (JWO) is; no caller
    /// names a member.
    /// </summary>
    public interface LRN
    {
    }
}
