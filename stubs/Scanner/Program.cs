// Stand-in for the browsing program (Scanner) that UI's ProcessMessageHelper.Post talks to: listens
// on the loopback port of UI's ScannerPort setting, takes one line per connection, prints it, and
// answers one line. "Visible=true"/"Visible=false" set the browsing view's visibility (answer 1);
// "1" asks whether it is browsing (answer 1 or 0, as its command line set); anything else gets 0.
// mono Scanner.exe [1 = browsing, 0 = not (default)] [port, default 8600]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Scanner
{
    static class Program
    {
        static void Main(string[] args)
        {
            bool browsing = args.Length > 0 && args[0] == "1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 8600;
            bool visible = false;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Scanner on port " + port + ", browsing: " + browsing);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    string message = new StreamReader(stream, Encoding.UTF8).ReadLine();
                    string answer = "0";
                    if (message == "Visible=true" || message == "Visible=false")
                    {
                        visible = message == "Visible=true";
                        answer = "1";
                    }
                    else if (message == "1")
                    {
                        answer = browsing ? "1" : "0";
                    }
                    Console.WriteLine(message + " -> " + answer + " (view visible: " + visible + ")");
                    StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                    writer.WriteLine(answer);
                    writer.Flush();
                }
            }
        }
    }
}
