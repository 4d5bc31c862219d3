using System.Collections.Generic;
using UI.Mod;

namespace UI.BLL
{
    public class BLLGetServer
    {
        /// <summary>
        /// The hand-over's servers, fastest first.
        /// </summary>
        public static List<Server> Servers = new List<Server>();

        /// <summary>
        /// The first server that no failed post has marked unusable; the first of all when every
        /// one has been.
        /// </summary>
        public static Server Get()
        {
            foreach (Server server in Servers)
            {
                if (server.CanUse)
                {
                    return server;
                }
            }
            return Servers[0];
        }
    }
}
