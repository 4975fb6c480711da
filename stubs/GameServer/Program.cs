// Stand-in for the game server: the command line.
//   dotnet run --project stubs/GameServer -- [state.json] [--port N] [--data DIR] [--quiet]
using System;
using System.IO;
using System.Threading;

namespace ServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string state = null, data = null;
            int port = 9999;
            bool quiet = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--quiet") quiet = true;
                else if (args[i] == "--help" || args[i] == "-h")
                {
                    Console.WriteLine("usage: GameServer [state.json] [--port N (9999; 0: a free one)] [--data DIR] [--quiet]");
                    return 0;
                }
                else state = args[i];
            }
            if (state == null)
                state = Path.Combine(AppContext.BaseDirectory, "sample-state.json");
            if (!File.Exists(state))
            {
                Console.Error.WriteLine("state file not found: " + state);
                return 1;
            }
            var server = new GameServer(state, port, data);
            if (!quiet) server.Log += Console.WriteLine;
            server.Start();
            Console.WriteLine("game server stand-in on {0}:{1}, http {2}, data {3}", GameServer.Host, server.Port, server.HttpRoot, server.DataDir);
            Console.WriteLine("main.json: {0}versions/M.m.b/and_<TextureCompression>/main.json", server.HttpRoot);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
