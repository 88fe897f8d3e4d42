// The example host: does what Unity does for the game's scripts. It registers the scenes, starts at "menu" and
// reads the player's actions from standard input, one a line:
//   tap NAME              tap the active button (tk2dUIItem) named NAME (the newest if several share the name:
//                         it lies on top, e.g. a shop tile over the map point of the same number)
//   press NAME DX DY      put a finger on the joystick NAME and move it by (DX, DY) of its radius
//   release NAME          lift the finger from NAME
//   wait SECONDS          let the game run
//   show                  print the active windows and every active text mesh with its text
// When the input ends, the player quits: the engine calls OnApplicationQuit and writes PlayerPrefs.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        static readonly Vector2 Center = new Vector2(400, 240);

        public static void Main()
        {
            Scenes.Register();
            Engine.LoadLevel("menu");
            Engine.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Run(words);
            }
            Engine.Quit();
        }

        public static void Run(string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    Item(words[1], item => item.SimulateClick());
                    Engine.Frame();
                    break;
                case "press":
                    Item(words[1], item =>
                    {
                        var radius = item.GetComponent<TKUIJoystick>() != null ? item.GetComponent<TKUIJoystick>().Radius : 100;
                        item.SimulateDown(Center);
                        Engine.Frame();
                        item.SimulateMove(Center + new Vector2(Number(words[2]), Number(words[3])) * radius);
                    });
                    Engine.Frame();
                    break;
                case "release":
                    Item(words[1], item => item.SimulateUp());
                    Engine.Frame();
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown action: " + words[0]);
                    break;
            }
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        static void Item(string name, Action<tk2dUIItem> action)
        {
            var item = Object.FindObjectsOfType(typeof(tk2dUIItem)).Cast<tk2dUIItem>().LastOrDefault(i => i.name == name);
            if (item == null)
            {
                Console.WriteLine("no active button named " + name);
                return;
            }
            action(item);
        }

        public static void Show()
        {
            Console.WriteLine("scene: " + Application.loadedLevelName);
            var all = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>();
            var windows = all.Where(t => t.name.EndsWith("Window")).Select(t => t.name);
            Console.WriteLine("windows: " + string.Join(", ", windows));
            foreach (tk2dTextMesh mesh in Object.FindObjectsOfType(typeof(tk2dTextMesh)))
            {
                if (mesh.text != "")
                {
                    Console.WriteLine("  " + mesh.name + ": " + mesh.text.Replace("\r\n", " ").Replace("\n", " "));
                }
            }
        }
    }
}
