namespace A
{
    /// <summary>
    /// A task step (ZALRELIN.Device.AsyncTaskStepEventArgs), with its result and cancel flag.
    /// </summary>
    public interface NAN : XAN, CMN
    {
        GJN ParentTask { get; }
        string Name { get; }
        IAN Value { get; }
        string ValueName { get; }
        object UserValue { get; set; }
        bool Handled { get; set; }
    }
}
