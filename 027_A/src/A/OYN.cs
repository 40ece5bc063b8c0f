namespace A
{
    /// <summary>
    /// The program facts under the name the other parts call; ApplicationHelper (OYN.uz.cs) is
    /// the readable copy and does the work. I = ExecutablePath, DL = CompanyName,
    /// LL = ProductName.
    /// </summary>
    public static class OYN
    {
        public static string I { get { return ApplicationHelper.ExecutablePath; } }

        public static string DL { get { return ApplicationHelper.CompanyName; } }

        public static string LL { get { return ApplicationHelper.ProductName; } }
    }
}
