/*
 * Static task fields shared program-wide, starting at zero or empty.
 */
namespace UI.Hib
{
    public class NowTask
    {
        public static long TaskID = 0L;
        public static string WangAccountID = "";
        public static long WorkHistoryID = 0L;
    }
}
