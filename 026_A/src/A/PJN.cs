namespace A
{
    /// <summary>
    /// Wait mode of OJN and OAN: DL waits for the process (or handle) to finish, Z waits briefly
    /// only, I does not wait.
    /// </summary>
    public enum PJN : int
    {
        I = 0,
        Z = 1,
        DL = 2
    }
}
