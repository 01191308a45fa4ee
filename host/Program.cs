// The start: does the engine's part and no more. It builds the scene FE_BootUp on the engine
// stand-in, as the device would load it, builds each scene that Application.LoadLevel then names,
// and runs the frame loop, with the game-server stand-in on this machine unless GAME_SERVER_URL
// names another.
//   dotnet run --project host -- [--seconds S | --frames N] [--fast]
// Standard input takes one command a line, as the device would give input:
//   press <button object name> | key <KeyCode> | touch <x> <y> | type <input object name> <text>
//   | wait <seconds> | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = float.PositiveInfinity;
            int frames = int.MaxValue;
            bool fast = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--frames": frames = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--fast": fast = true; break;
                    default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
                }
            }

            GameServer.Server server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
                server = new GameServer.Server(30002, Path.Combine(Application.persistentDataPath, "server-state.json")).Start();

            var commands = new ConcurrentQueue<string>();
            var reader = new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) commands.Enqueue(line); }) { IsBackground = true };
            reader.Start();

            Scenes.Register();
            Application.LoadLevel("FE_BootUp");
            var clock = Stopwatch.StartNew();
            float waitUntil = 0f;
            string command;
            while (Time.frameCount < frames && Time.time < seconds && !Engine.QuitRequested)
            {
                while (Time.time >= waitUntil && commands.TryPeek(out command))
                {
                    commands.TryDequeue(out command);
                    waitUntil = Run(command.Trim());
                }
                Engine.Step();
                if (!fast)
                {
                    int ahead = (int)(Time.realtimeSinceStartup * 1000f - clock.ElapsedMilliseconds);
                    if (ahead > 0) Thread.Sleep(ahead);
                }
            }

            Console.WriteLine("[host] stopped at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s, level " + Application.loadedLevelName + ", " + Engine.ExceptionCount + " exception(s)");
            if (server != null) server.Stop();
            return Engine.ExceptionCount == 0 ? 0 : 1;
        }

        // Runs one typed command; returns the game time before which no further command runs.
        static float Run(string command)
        {
            string[] word = command.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) return 0f;
            switch (word[0])
            {
                case "press":
                    GameObject button = word.Length > 1 ? GameObject.Find(word[1]) : null;
                    if (button == null) Console.WriteLine("[host] no active object named " + (word.Length > 1 ? word[1] : ""));
                    else UICamera.Click(button);
                    break;
                case "key":
                    KeyCode key;
                    if (word.Length > 1 && Enum.TryParse(word[1], true, out key))
                    {
                        Engine.PressKey(key);
                        Engine.Step();
                        Engine.ReleaseKey(key);
                    }
                    else Console.WriteLine("[host] unknown key");
                    break;
                case "touch":
                    string[] xy = word.Length > 1 ? word[1].Split(' ') : new string[0];
                    float x, y;
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        Engine.SetTouch(0, new Vector2(x, y), TouchPhase.Began);
                        Engine.Step();
                        Engine.SetTouch(0, new Vector2(x, y), TouchPhase.Ended);
                    }
                    else Console.WriteLine("[host] touch needs x and y");
                    break;
                case "type":
                    string[] field = word.Length > 1 ? word[1].Split(new[] { ' ' }, 2) : new string[0];
                    GameObject input = field.Length > 0 ? GameObject.Find(field[0]) : null;
                    if (input == null || input.GetComponent<UIInput>() == null) Console.WriteLine("[host] no active text input named " + (field.Length > 0 ? field[0] : ""));
                    else input.GetComponent<UIInput>().text = field.Length > 1 ? field[1] : "";
                    break;
                case "wait":
                    float s;
                    if (word.Length > 1 && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return Time.time + s;
                    break;
                case "quit":
                    Engine.QuitRequested = true;
                    break;
                default:
                    Console.WriteLine("[host] unknown command " + word[0]);
                    break;
            }
            return 0f;
        }
    }
}
