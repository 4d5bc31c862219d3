// PLACEHOLDER: replaced by the task-management issue's real classes.
using System.Collections;
using System.Windows.Forms;
namespace UI
{
    public class PublishTask : Form { public Button btnSubmitTask = new Button(); public CheckBox cbConnectEnshrine = new CheckBox(); public int PrepareSubmitForBatch() { return 2; } }
    public class BatchSetConfig : Form { }
    public class MySorterStr : IComparer { public int SortColumn; public SortOrder SortOrder; public int Compare(object x, object y) { return 0; } }
    public class MySorterDate : IComparer { public int SortColumn; public SortOrder SortOrder; public int Compare(object x, object y) { return 0; } }
}
namespace UI.BLL
{
    public class BLLSearchTaskConfigList { public static bool isSearching; public static void Go() { } }
    public class BLLCopyTaskConfig { public static void Go() { } public static bool Go(long id) { return false; } }
}
