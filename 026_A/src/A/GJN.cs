namespace A
{
    /// <summary>
    /// A task that reports steps (YMN); AsyncTaskReadLineEventArgs and NAN.ParentTask name it.
    /// </summary>
    public interface GJN : XJN
    {
        bool WB(string stepName, IAN stepValues);
        bool WB(string stepName, IAN stepValues, string elementName);
        // Runs another task as a step of this one (005's backup connection reads the device
        // information so).
        bool NB(XJN task);
    }
}
