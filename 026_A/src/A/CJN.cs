namespace A
{
    /// <summary>
    /// The download service (TaskService).
    /// </summary>
    public interface CJN
    {
    }
}
