/*
 * Sends a message to the browsing program (Scanner) over a loopback socket at the port of the
 * ScannerPort setting: one line out, one line back. The browsing program answers "1" when it took
 * the message and, for "1", when it is browsing; anything else, or no program listening, is false.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UI.Lib
{
    public class ProcessMessageHelper
    {
        public static bool Post(string message)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, Properties.Settings.Default.ScannerPort);
                    NetworkStream stream = client.GetStream();
                    StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                    writer.WriteLine(message);
                    writer.Flush();
                    return new StreamReader(stream, Encoding.UTF8).ReadLine() == "1";
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
