// Stand-in for the game's server: the console program.
//   GameServer [--port 30002] [--state FILE.json] [--app-version V --app-url URL [--app-enforce]]
//              [--data FILE --data-fingerprint FINGERPRINT] [--golden-enemy] [--new-year]
// It serves http://127.0.0.1:PORT/fangs/ (the client's default GAME_SERVER_URL) until it is stopped.
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 30002;
            string statePath = null, appVersion = null, appUrl = null, dataFile = null, dataFingerprint = null;
            bool appEnforce = false, goldenEnemy = false, newYear = false;
            for (var i = 0; i < args.Length; i++)
            {
                Func<string> value = () => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--port": port = int.Parse(value(), CultureInfo.InvariantCulture); break;
                    case "--state": statePath = value(); break;
                    case "--app-version": appVersion = value(); break;
                    case "--app-url": appUrl = value(); break;
                    case "--app-enforce": appEnforce = true; break;
                    case "--data": dataFile = value(); break;
                    case "--data-fingerprint": dataFingerprint = value(); break;
                    case "--golden-enemy": goldenEnemy = true; break;
                    case "--new-year": newYear = true; break;
                    default:
                        Console.Error.WriteLine("unknown argument " + args[i]);
                        return 2;
                }
            }
            var server = new Server(port, statePath)
            {
                AppVersion = appVersion, AppUrl = appUrl, AppEnforce = appEnforce,
                DataFile = dataFile, DataFingerprint = dataFingerprint, GoldenEnemy = goldenEnemy, NewYear = newYear,
            }.Start();
            Console.WriteLine("game server stand-in at " + server.Url);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
