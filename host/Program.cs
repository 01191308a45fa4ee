// The start: does the engine's part and no more. It builds the scene FE_BootUp on the engine
// stand-in, as the device would load it, builds each scene that Application.LoadLevel then names,
// and runs the frame loop, with the game-server stand-in on this machine unless GAME_SERVER_URL
// names another.
//   dotnet run --project host -- [--seconds S | --frames N] [--fast]
// Standard input takes one command a line, as the device would give input:
//   press <button object name> | key <KeyCode> | touch <x> <y> | drag <x1> <y1> <x2> <y2> [seconds]
//   | type <input object name> <text> | look | wait <seconds> | quit
// Waits and --seconds count the engine's unscaled time, which goes on while the game is paused.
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
            while (Time.frameCount < frames && Time.realtimeSinceStartup < seconds && !Engine.QuitRequested)
            {
                while (Time.realtimeSinceStartup >= waitUntil && commands.TryPeek(out command))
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
                    float[] xy = Numbers(word);
                    if (xy.Length == 2)
                    {
                        Engine.SetTouch(0, new Vector2(xy[0], xy[1]), TouchPhase.Began);
                        Engine.Step();
                        Engine.SetTouch(0, new Vector2(xy[0], xy[1]), TouchPhase.Ended);
                    }
                    else Console.WriteLine("[host] touch needs x and y");
                    break;
                case "drag":
                    // The finger goes down at the first point, moves a frame at a time through the points between and lifts at the last.
                    float[] line = Numbers(word);
                    if (line.Length == 4 || line.Length == 5)
                    {
                        Vector2 from = new Vector2(line[0], line[1]), to = new Vector2(line[2], line[3]);
                        int steps = Math.Max(1, (int)Math.Round((line.Length == 5 ? line[4] : 0.5f) / Engine.DeltaTime));
                        Engine.SetTouch(0, from, TouchPhase.Began);
                        for (int i = 1; i <= steps; i++)
                        {
                            Engine.Step();
                            Engine.SetTouch(0, from + (to - from) * ((float)i / steps), i < steps ? TouchPhase.Moved : TouchPhase.Ended);
                        }
                    }
                    else Console.WriteLine("[host] drag needs x1 y1 x2 y2 and may take seconds");
                    break;
                case "type":
                    string[] field = word.Length > 1 ? word[1].Split(new[] { ' ' }, 2) : new string[0];
                    GameObject input = field.Length > 0 ? GameObject.Find(field[0]) : null;
                    if (input == null || input.GetComponent<UIInput>() == null) Console.WriteLine("[host] no active text input named " + (field.Length > 0 ? field[0] : ""));
                    else input.GetComponent<UIInput>().text = field.Length > 1 ? field[1] : "";
                    break;
                case "look":
                    // What the device's screen shows and plays: the sounds and each music source on or muted, the map's
                    // nodes with stars lit, the talk or message up (with its buttons' labels), the buttons that take a tap and, in a night, its
                    // page, Fang, the combo bar's fill, each enemy, each torch, each vase not yet broken, the chest not yet opened and each
                    // coin, gem or garlic on screen at its point.
                    Console.WriteLine("[screen] sound " + (AudioListener.volume > 0f ? "on" : "off"));
                    foreach (AudioBgmSwitch music in UnityEngine.Object.FindObjectsOfType(typeof(AudioBgmSwitch)))
                        Console.WriteLine("[screen] music " + music.name + (music.GetComponent<AudioSource>().mute ? " muted" : " on"));
                    foreach (MainMap_PopupStar node in UnityEngine.Object.FindObjectsOfType(typeof(MainMap_PopupStar)))
                    {
                        int lit = 0;
                        foreach (UISprite star in node.spriteStars) if (star.color == Color.white) lit++;
                        if (lit > 0 && node.gameObject.activeInHierarchy) Console.WriteLine("[screen] stars " + node.transform.parent.parent.name + " " + lit);
                    }
                    // The name of each night's best player on its node.
                    foreach (MainMap_SingleScene node in UnityEngine.Object.FindObjectsOfType(typeof(MainMap_SingleScene)))
                        if (node.Top1Info.Base != null && node.Top1Info.Base.gameObject.activeInHierarchy) Console.WriteLine("[screen] best player " + node.transform.parent.name + " " + node.Top1Info.Name.text);
                    // The map's news ticker: the messages its labels show on the screen.
                    foreach (var label in GUILayout.Labels)
                        if (label.Value.Length > 0 && label.Key.x < Screen.width && label.Key.xMax > 0f) Console.WriteLine("[screen] ticker " + label.Value);
                    foreach (MainMap_TalkBox talk in UnityEngine.Object.FindObjectsOfType(typeof(MainMap_TalkBox)))
                        if (talk.objBox != null && talk.objBox.activeInHierarchy) Console.WriteLine("[screen] talk " + talk.labelTalk.text);
                    foreach (MessageBox box in UnityEngine.Object.FindObjectsOfType(typeof(MessageBox)))
                        if (box.MainUI.Target != null && box.MainUI.Target.activeInHierarchy)
                            Console.WriteLine("[screen] message " + box.MainUI.Description.text + Label(box.MainUI.Button01.Target, box.MainUI.Button01.Text) + Label(box.MainUI.Button02.Target, box.MainUI.Button02.Text));
                    foreach (FacebooklLogin login in UnityEngine.Object.FindObjectsOfType(typeof(FacebooklLogin)))
                        if (login.PopBox.Target.activeInHierarchy) Console.WriteLine("[screen] message " + login.PopBox.Description.text + Label(login.PopBox.Button, login.PopBox.ButtonLabel));
                    foreach (UIButtonMessage tap in UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
                        if (tap.gameObject.activeInHierarchy && tap.GetComponent<Collider>() != null && tap.GetComponent<Collider>().enabled && Shown(tap.transform))
                            Console.WriteLine("[screen] button " + (tap.transform.parent != null ? tap.transform.parent.name + "/" : "") + tap.name);
                    // The check boxes that take a tap, the mail button's count of unanswered mail and the map's debris count.
                    foreach (UICheckbox box in UnityEngine.Object.FindObjectsOfType(typeof(UICheckbox)))
                        if (box.gameObject.activeInHierarchy && box.GetComponent<Collider>() != null && box.GetComponent<Collider>().enabled && Shown(box.transform))
                            Console.WriteLine("[screen] check box " + box.transform.parent.name + "/" + box.name + (box.isChecked ? " checked" : " unchecked"));
                    foreach (CheckMail mail in UnityEngine.Object.FindObjectsOfType(typeof(CheckMail)))
                        if (mail.MailInfoHint.Target.activeInHierarchy) Console.WriteLine("[screen] mail count " + mail.MailInfoHint.Count.text);
                    foreach (Assets.Scripts.DebrisUIScript debris in UnityEngine.Object.FindObjectsOfType(typeof(Assets.Scripts.DebrisUIScript)))
                        if (debris.gameObject.activeInHierarchy) Console.WriteLine("[screen] debris " + debris.CurrentCount.text + "/" + debris.MaxCount.text);
                    // The preparation's item picker moved in by a slot's tap.
                    foreach (Preparation_EquipItemUI picker in UnityEngine.Object.FindObjectsOfType(typeof(Preparation_EquipItemUI)))
                        if (picker.gameObject.activeInHierarchy && picker.animation.IsPlaying(picker.clipIn.name)) Console.WriteLine("[screen] item picker");
                    // The result page's popup of a rank risen: the text of the players passed, once its digits have rolled.
                    foreach (RankingScript ranking in UnityEngine.Object.FindObjectsOfType(typeof(RankingScript)))
                        if (ranking.CoreUI.Base.activeInHierarchy) Console.WriteLine("[screen] ranking " + ranking.CoreUI.ExLabel.text);
                    if (Camera.main == null || GameService.FangTransform == null) break;
                    Console.WriteLine("[screen] page " + GameService.CurrentUIManager.CurrentPage);
                    Look("Fang", GameService.FangTransform);
                    foreach (ComboVisual bar in UnityEngine.Object.FindObjectsOfType(typeof(ComboVisual)))
                        Console.WriteLine("[screen] combo bar " + bar.GetComponent<UISlider>().sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
                    foreach (var list in GameService.Spawner.ActiveEnemyList)
                        foreach (GameObject enemy in list) Look(enemy.name, enemy.transform);
                    foreach (LighteningAttacker torch in UnityEngine.Object.FindObjectsOfType(typeof(LighteningAttacker)))
                        Look(torch.name, torch.transform);
                    foreach (Breakablela vase in UnityEngine.Object.FindObjectsOfType(typeof(Breakablela)))
                        if (vase.GetComponent<Renderer>().enabled) Look(vase.name, vase.transform);
                    // The bonus stage's chest not yet opened.
                    foreach (Chest chest in UnityEngine.Object.FindObjectsOfType(typeof(Chest)))
                        if (!chest.HasEated()) Look(chest.name, chest.transform);
                    foreach (GameObject coin in GameService.CurrentCoinSpawner.GetActiveCoinList())
                        if (coin.activeSelf) Look(coin.name, coin.transform);
                    foreach (DropItem item in UnityEngine.Object.FindObjectsOfType(typeof(DropItem))) Look(item.name, item.transform);
                    break;
                case "wait":
                    float s;
                    if (word.Length > 1 && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return Time.realtimeSinceStartup + s;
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

        // Whether every panel that holds the object is shown (a page hides its panel by disabling it).
        static bool Shown(Transform what)
        {
            for (; what != null; what = what.parent)
                if (what.GetComponent<UIPanel>() != null && !what.GetComponent<UIPanel>().enabled) return false;
            return true;
        }

        // A message's button, as its line tells it: its label while it is shown.
        static string Label(GameObject button, UILabel label)
        {
            return button.activeSelf ? " / button " + label.text : "";
        }

        static void Look(string name, Transform what)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(what.position);
            if (p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height)
                Console.WriteLine("[screen] " + name + " " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
        }

        // The numbers after a command's name; none if one of them is not a number.
        static float[] Numbers(string[] word)
        {
            var numbers = new System.Collections.Generic.List<float>();
            foreach (string text in word.Length > 1 ? word[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
            {
                float n;
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) return new float[0];
                numbers.Add(n);
            }
            return numbers.ToArray();
        }
    }
}
