namespace A
{
    /// <summary>
    /// Run state of a task (KMN.CB): I not started, Z scheduled on a TJN, DL starting,
    /// LL running, WL completing, QL finished.
    /// </summary>
    public enum MJN : int
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        /// <summary>Running, as 003's JN names it when it marks its task as running.</summary>
        P = LL,
        WL = 4,
        QL = 5
    }
}
