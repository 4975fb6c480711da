// The host program: builds the scene, points Parameters at this machine and runs ~30 frames a second
// until Ctrl+C or Application.Quit.
//   dotnet run --project player -- [--ip 127.0.0.1] [--port 9999] [--root http://127.0.0.1:9999/] [--version 1.0.0]
//                                  [--resources DIR] [--data DIR (run/PersistentData)] [--no-cache]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Application.persistentDataPath (profile, PlayerPrefs, bundle cache): run/ in the current folder.
            var options = new SceneOptions { PersistentDataPath = Path.Combine("run", "PersistentData") };
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--ip": options.Ip = value; i++; break;
                    case "--port": options.Port = int.Parse(value); i++; break;
                    case "--root": options.MainJsonRoot = value; i++; break;
                    case "--version": options.Version = value; i++; break;
                    case "--resources": options.ResourcesFolder = value; i++; break;
                    case "--data": options.PersistentDataPath = value; i++; break;
                    case "--no-cache": options.CustomCaching = false; break;
                    default:
                        Console.WriteLine("usage: Player [--ip IP] [--port N] [--root URL] [--version M.m.b] [--resources DIR] [--data DIR] [--no-cache]");
                        return args[i] == "--help" || args[i] == "-h" ? 0 : 1;
                }
            }
            bool stop = false;
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
            Scene.Build(options);
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!stop && !Host.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Host.RunFrame((float)(now - last));
                last = now;
                Thread.Sleep(Math.Max(0, 33 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
            }
            Host.Quit();
            return 0;
        }
    }
}
