// PLACEHOLDER: replaced by the desktop issue's real classes.
namespace UI.Lib
{
    public class StartupHelper { public void SetStart() { } public void DelStart() { } public static bool IsExist() { return false; } }
    public class ProcessMessageHelper { public static bool Post(string message) { return false; } }
}
namespace UI.BLL
{
    public class BLLCCleanerHelper { public static bool IsUseCc; public static void Load() { } public static void Change(bool use) { } }
}
