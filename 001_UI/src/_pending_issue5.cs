// PLACEHOLDER: replaced by the account issue's real classes.
using System.Windows.Forms;
namespace UI
{
    public class ChangePassword : Form { }
    public class MoneyManager : Form { }
}
namespace UI.BLL
{
    public class BLLRefreshTimer { public static void Go() { } }
    public class BLLGetAward { public void Go() { } }
}
