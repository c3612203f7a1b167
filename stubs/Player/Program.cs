// Stand-in for the Unity player (not Unity's): builds scene 0 through the game's start code, runs the frames in
// real time and reads one command a line from standard input or a script: screen, click NAME|a/b/c,
// slide NAME VALUE, key escape|space|..., wait SECONDS, quit. Logs go to standard error (or --log FILE).
// Start: dotnet run --project stubs/Player -- --server http://127.0.0.1:PORT [--script FILE] [--prefs FILE] [--log FILE]
using System.Diagnostics;
using Assets.Scripts;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static double s_GameTime;

        public static int Main(string[] args)
        {
            string server = null, script = null, prefs = "PlayerPrefs.txt", log = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--script": script = args[i + 1]; break;
                    case "--prefs": prefs = args[i + 1]; break;
                    case "--log": log = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (server == null)
            {
                Console.Error.WriteLine("usage: Player --server http://127.0.0.1:PORT [--script FILE] [--prefs FILE] [--log FILE]");
                return 2;
            }
            if (log != null)
            {
                Console.SetError(new StreamWriter(log) { AutoFlush = true });
            }
            PlayerPrefs.FilePath = Path.GetFullPath(prefs);

            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = server.TrimEnd('/');
            settings.Save();

            // Every index the scene builder is given builds scene 0, unlike Unity, where each
            // build index loads its own scene.
            Engine.SceneBuilder = index => Scene0.Build();
            Scene0.Build();
            Run(Engine.FrameTime);

            var input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (script != null)
                {
                    Console.WriteLine("> " + line.Trim());
                }
                string arg = words.Length > 1 ? words[1].Trim() : "";
                switch (words[0])
                {
                    case "screen":
                        foreach (var root in Engine.GetRootGameObjects())
                        {
                            Print(root.transform, 0);
                        }
                        break;
                    case "click":
                        var target = Find(arg);
                        var button = target != null ? target.GetComponent<Button>() : null;
                        if (button == null || !button.enabled || !button.interactable)
                        {
                            Console.WriteLine("no active button " + arg);
                            break;
                        }
                        try
                        {
                            // The handler is called directly, with no raycast, so a button covered
                            // by another raycast target still responds, unlike a pointer click in
                            // Unity, which the EventSystem sends only to the topmost target.
                            button.onClick.Invoke();
                        }
                        catch (Exception e)
                        {
                            // As in Unity, an exception in a click handler is logged and the game goes on.
                            UnityEngine.Debug.LogException(e);
                        }
                        Run(Engine.FrameTime);
                        break;
                    case "slide":
                        var parts = arg.Split(' ');
                        var slider = parts.Length == 2 ? Find(parts[0])?.GetComponent<Slider>() : null;
                        if (slider == null)
                        {
                            Console.WriteLine("no active slider " + arg);
                            break;
                        }
                        slider.value = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                        Run(Engine.FrameTime);
                        break;
                    case "key":
                        KeyCode key;
                        if (!Enum.TryParse(arg, true, out key))
                        {
                            Console.WriteLine("no key " + arg);
                            break;
                        }
                        Input.PressKey(key);
                        Run(Engine.FrameTime);
                        break;
                    case "wait":
                        Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("commands: screen, click NAME, slide NAME VALUE, key KEY, wait SECONDS, quit");
                        break;
                }
            }
            PlayerPrefs.Save();
            Console.Error.Flush();
            return 0;
        }

        // Runs the frames of that much game time, no faster than the wall clock (as a player would).
        private static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                s_GameTime += Engine.FrameTime;
                var ahead = s_GameTime - Clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        // The active UI (objects with a RectTransform): name, Text, Image's sprite, Slider's value, [button].
        private static void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            if (t is RectTransform)
            {
                var line = new System.Text.StringBuilder(new string(' ', depth * 2) + t.name);
                var text = t.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    line.Append(" \"" + text.text + "\"");
                }
                var image = t.GetComponent<Image>();
                if (image != null && image.sprite != null)
                {
                    line.Append(" <" + image.sprite.name + ">");
                }
                var slider = t.GetComponent<Slider>();
                if (slider != null)
                {
                    line.Append(" =" + slider.value);
                }
                var button = t.GetComponent<Button>();
                if (button != null && button.enabled && button.interactable)
                {
                    line.Append(" [button]");
                }
                Console.WriteLine(line);
                depth++;
            }
            foreach (Transform child in t)
            {
                Print(child, depth);
            }
        }

        // The first active object, depth first, whose name (or path ending) matches.
        private static GameObject Find(string path)
        {
            var parts = path.Split('/');
            foreach (var root in Engine.GetRootGameObjects())
            {
                var found = Find(root.transform, parts);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(Transform t, string[] parts)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            var at = t;
            int i = parts.Length - 1;
            while (i >= 0 && at != null && at.name == parts[i])
            {
                at = at.parent;
                i--;
            }
            if (i < 0)
            {
                return t.gameObject;
            }
            foreach (Transform child in t)
            {
                var found = Find(child, parts);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
