// PLACEHOLDER: replaced by the config/version issue's real classes.
namespace UI
{
    public class ConfigFile { public static void Download() { } public static void MyRead() { } }
}
namespace UI.BLL
{
    public class BLLVersion { public void Initial() { } public void InitialLocalVersion() { } }
}
