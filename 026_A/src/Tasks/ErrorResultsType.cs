namespace Tasks {
    #region Enumerations
    /// <summary>
    /// Indicates the kind of results held.
    /// </summary>
    public enum ErrorResultsType : int {
        /// <summary>
        /// All (3) equals RunningResults and FinalResults combined, although the enum is not marked
        /// Flags.
        /// </summary>
        None = 0,

        RunningResults = 1,

        FinalResults = 2,

        All = 3
    }
    #endregion  // Enumerations
}
