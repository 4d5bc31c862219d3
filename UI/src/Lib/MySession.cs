namespace UI.Lib
{
    /// <summary>
    /// The logged-in account, filled from the login program's hand-over.
    /// </summary>
    public static class MySession
    {
        public static long CustomerID;
        public static long LoginID;
        public static string QQNumber = "";
        public static string LoginPassword = "";
    }
}
