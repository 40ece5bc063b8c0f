namespace A
{
    /// <summary>
    /// Handler of a connection's status change (RUQ.GQ).
    /// </summary>
    public delegate void WDB(object sender, QDB e);
}
