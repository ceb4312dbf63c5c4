// Stand-in for the merchant server: serves 127.0.0.1 on the given port until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace g1Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int intPort = 5080;
            string strData = Path.Combine(AppContext.BaseDirectory, "merchants.json");
            string strOutbox = "g1server-outbox";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        intPort = int.Parse(args[i + 1]);
                        break;
                    case "--data":
                        strData = args[i + 1];
                        break;
                    case "--outbox":
                        strOutbox = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("usage: g1Server [--port 5080] [--data merchants.json] [--outbox DIR]");
                        return 2;
                }
            }
            MerchantServer server = new MerchantServer(intPort, strData, strOutbox);
            server.Start();
            Console.WriteLine("[g1Server] listening on " + server.BaseUrl + "/cgi-bin/oneCore69.cgi");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
