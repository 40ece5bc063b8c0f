namespace A
{
    /// <summary>
    /// A task that reports steps (YMN); AsyncTaskReadLineEventArgs and NAN.ParentTask name it.
    /// </summary>
    public interface GJN : XJN
    {
        bool WB(string stepName, IAN stepValues);
        bool WB(string stepName, IAN stepValues, string elementName);
    }
}
