/*
 * Times how long opening a TCP connection to port 80 on hostName takes, in milliseconds, or
 * returns Int32.MaxValue on a socket error.
 */
using System;
using System.Net.Sockets;

namespace LoginTORBETRO.BLL
{
    public static class BLLGetServerNetworkSpeed
    {
        public static int Go(string hostName)
        {
            TcpClient client = null;
            DateTime now = DateTime.Now;
            try
            {
                client = new TcpClient(hostName, 80);
            }
            catch (SocketException)
            {
                return Int32.MaxValue;
            }
            TimeSpan time = DateTime.Now - now;
            client.Close();
            // Hours are dropped; 1.25 s gives 1250.
            return time.Minutes * 60 * 1000 + time.Seconds * 1000 + time.Milliseconds;
        }
    }
}
