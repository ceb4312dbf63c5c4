// Stand-in for the phone: starts the real solleLix.App and reads the user's commands, one a line,
// from standard input.
using System;
using System.IO;

namespace DeviceHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            HostSettings settings = new HostSettings();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        settings.DataDir = args[i + 1];
                        break;
                    case "--server":
                        settings.ServerUrl = args[i + 1];
                        break;
                    case "--map":
                        string[] pair = args[i + 1].Split('=', 2);
                        settings.HostMap[pair[0]] = pair[1];
                        break;
                    case "--page":
                        settings.RootPage = args[i + 1];
                        break;
                    case "--permissions":
                        settings.IsPermissionRefused = args[i + 1] == "refuse";
                        break;
                    default:
                        Console.Error.WriteLine("usage: DeviceHost [--data DIR] [--server URL] [--map HOST=ADDRESS:PORT]... [--page trTestPage] [--permissions refuse|grant]");
                        return 2;
                }
            }

            Phone phone = new Phone();
            phone.Start(settings);
            string strLine;
            while (!phone.IsClosed && (strLine = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + strLine);
                }
                string strAnswer = phone.Run(strLine);
                if (!string.IsNullOrEmpty(strAnswer))
                {
                    Console.WriteLine(strAnswer);
                }
            }
            phone.trClose("end of input");
            return 0;
        }
    }
}
