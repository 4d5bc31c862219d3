/*
 * A server's base address, which callers append paths to, and a usable flag.
 */
namespace UI.Mod
{
    public class Server
    {
        public string Host;
        public bool CanUse;
    }
}
