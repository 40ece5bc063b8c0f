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
        // The waits 014's iOS connection makes on the task it is given: sleep, run another
        // task with a time limit, run another task as a step with its share of the progress.
        void TB(int timeout);
        bool BB(XJN task, int waitMaxTime, double progressPercent);
        bool NB(XJN task, double percentAtEnd);
        // Runs another task as a named step of this one (003's hub runs its join so, on the task
        // that a connection's status change hands it).
        bool NB(XJN task, string workName, IAN button, double percentAtEnd);
    }
}
