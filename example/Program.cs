// The example: plays the Unity host's part for the game's scripts. It boots the game, builds scenes "menu" and "game"
// from the real scripts, runs the frame loop and takes the player's typed commands, one a line:
//   screen | click NAME | slide NAME VALUE | down BUTTON | up BUTTON | move X Y Z | wait SECONDS | quit
// Each input command is followed by one frame; "wait" runs frames for that long. Usage: dotnet run --project example [SAVE_FOLDER]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VallaTra.Game;
using VallaTra.Utils;

namespace PigExample
{
    /// <summary>
    /// Reads typed commands, applies them to the objects now on screen and runs the frames after
    /// them.
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// Set by GameScene.Build and null before the game scene is built; only the move command
        /// reads it.
        /// </summary>
        internal static Transform JoystickHandle;

        public static void Main(string[] args)
        {
            // Without an argument the save goes to "save" under the current folder; the seed comes
            // from the tick count, so runs differ unless Run is called with a fixed seed.
            Run(Console.In, Console.Out, args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"),
                Environment.TickCount);
        }

        /// <summary>Boots the game with its save in dataPath, then runs the commands read from input.</summary>
        public static void Run(TextReader input, TextWriter output, string dataPath, int seed)
        {
            // Output is set first so anything written during Reset and Boot.Start lands in the
            // same stream.
            Host.Out = output;
            Host.Reset(dataPath, seed);
            Boot.Start();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without an echo or a frame.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                output.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }

                try
                {
                    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Command(words, output);
                    // "screen" only reads and "wait" runs its own frames, so only other commands
                    // get the extra frame.
                    if (words[0] != "screen" && words[0] != "wait")
                    {
                        Host.Frame();
                    }
                }
                catch (ArgumentException e)
                {
                    output.WriteLine("error: " + e.Message);
                }
            }

            // Reached on "quit" or at the end of the input.
            Host.Quit();
        }

        static void Command(string[] words, TextWriter output)
        {
            var args = words.Skip(1).ToArray();
            switch (words[0])
            {
                // The when guards send a wrong count of arguments to the default case, so "click"
                // with no name is reported as an unknown command.
                case "screen" when args.Length == 0:
                    Screen(output);
                    break;
                case "click" when args.Length == 1:
                    var button = Find<Button>(args[0]);
                    // The message is printed, but the click is still sent to the button
                    // afterwards.
                    if (!button.interactable)
                    {
                        output.WriteLine(args[0] + " can't be clicked");
                    }

                    button.OnPointerClick(new PointerEventData());
                    break;
                case "slide" when args.Length == 2:
                    Find<Slider>(args[0]).value = Number(args[1]);
                    break;
                case "down" when args.Length == 1:
                    Find<EventTriggerCallbacks>(args[0]).OnPointerDown(new PointerEventData());
                    break;
                case "up" when args.Length == 1:
                    Find<EventTriggerCallbacks>(args[0]).OnPointerUp(new PointerEventData());
                    break;
                case "move" when args.Length == 3:
                    var player = Find<Player>("Player").transform;
                    var to = new Vector3(Number(args[0]), Number(args[1]), Number(args[2]));
                    // The handle moves by the same vector as the player, and the velocity is
                    // cleared so the body stays where it was placed.
                    JoystickHandle.position += to - player.position;
                    player.position = to;
                    player.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    break;
                case "wait" when args.Length == 1:
                    // Seconds become a rounded count of frames; zero or a negative time runs none.
                    for (var frames = (int)Math.Round(Number(args[0]) / Host.FrameTime); frames > 0; frames--)
                    {
                        Host.Frame();
                    }

                    break;
                default:
                    throw new ArgumentException("unknown command '" + string.Join(" ", words) +
                                                "' (screen, click NAME, slide NAME VALUE, down BUTTON, up BUTTON, move X Y Z, wait SECONDS, quit)");
            }
        }

        /// <summary>
        /// Parsed with the invariant culture, so "1.5" is accepted and "1,5" throws.
        /// </summary>
        static float Number(string text) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)
            ? n
            : throw new ArgumentException("'" + text + "' is not a number");

        // ---- the screen ----

        // Every active object in screen order, named as the screen shows it: NAME, or NAME#2 for the second of a name.
        static List<(GameObject go, string name, int depth)> Shown()
        {
            // seen counts every name over the whole screen, not per parent.
            var list = new List<(GameObject, string, int)>();
            var seen = new Dictionary<string, int>();

            void Walk(GameObject go, int depth)
            {
                // An inactive object hides its whole subtree, and its name isn't counted.
                if (!go.activeSelf)
                {
                    return;
                }

                seen[go.name] = seen.TryGetValue(go.name, out var n) ? n + 1 : 1;
                // The first object of a name keeps it, later ones get "#" and their count: in the
                // menu the level labels become Label, Label#2 and so on up to Label#8.
                list.Add((go, seen[go.name] == 1 ? go.name : go.name + "#" + seen[go.name], depth));
                for (var i = 0; i < go.transform.childCount; i++)
                {
                    Walk(go.transform.GetChild(i).gameObject, depth + 1);
                }
            }

            foreach (var root in Host.SceneRoots())
            {
                Walk(root, 0);
            }

            return list;
        }

        static T Find<T>(string name)
        {
            // The first shown object with that name is used; if it lacks a T the call throws, even
            // when a later object of that name has one.
            var found = Shown().FirstOrDefault(s => s.name == name).go;
            var part = found == null ? default : found.GetComponent<T>();
            return part != null ? part : throw new ArgumentException("no '" + name + "' on the screen");
        }

        static void Screen(TextWriter output)
        {
            output.WriteLine("screen: " + (Time.timeScale == 0 ? "paused" : "running") +
                             FormattableString.Invariant($", level time {Time.timeSinceLevelLoad:0.00} s"));
            var shown = Shown();
            var lines = shown.Select(s => Describe(s.go)).ToList();
            for (var i = 0; i < shown.Count; i++)
            {
                // An object is listed when it shows something, or holds something shown.
                var holds = Enumerable.Range(i, shown.Count - i).TakeWhile(j => j == i || shown[j].depth > shown[i].depth)
                    .Any(j => lines[j] != null);
                if (holds)
                {
                    output.WriteLine(new string(' ', 2 * shown[i].depth) + shown[i].name + lines[i]);
                }
            }
        }

        static string Describe(GameObject go)
        {
            var parts = new List<string>();
            var text = go.GetComponent<Text>();
            if (text != null)
            {
                // The alpha is added only when it's below 1, clamped to 0 to 1.
                parts.Add("\"" + text.text + "\"" + (text.color.a < 1 ? F(" (alpha {0:0.00})", Mathf.Clamp01(text.color.a)) : ""));
            }

            var mesh = go.GetComponent<TextMesh>();
            if (mesh != null)
            {
                parts.Add("\"" + mesh.text + "\"");
            }

            var button = go.GetComponent<Button>();
            if (button != null)
            {
                parts.Add(button.interactable ? "[button]" : "[button, can't be clicked]");
            }

            var image = go.GetComponent<Image>();
            // A Button object also carries an Image, so the fill is shown only for plain images.
            if (image != null && button == null)
            {
                parts.Add(F("fill {0:0.00}", Mathf.Clamp01(image.fillAmount)));
            }

            var slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                parts.Add(F("= {0}", slider.value));
            }

            var skin = go.GetComponent<SkinnedMeshRenderer>();
            if (skin != null)
            {
                // Nine weights, one for each customization slider in MenuScene.
                var shapes = Enumerable.Range(0, 9).Select(i => skin.GetBlendShapeWeight(i).ToString(CultureInfo.InvariantCulture));
                parts.Add("skin " + skin.material.GetTexture("_MainTex")?.name + ", blend shapes " + string.Join(" ", shapes));
            }

            var meshRenderer = go.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                parts.Add("material " + meshRenderer.material.name);
            }

            var camera = go.GetComponent<Camera>();
            if (camera != null)
            {
                // Only layers with a distance above 0 are listed, such as "layer 9 culled past
                // 150".
                var cull = camera.layerCullDistances.Select((d, layer) => (d, layer)).Where(c => c.d > 0);
                parts.Add("camera " + (camera.enabled ? "on" : "off") + string.Concat(cull.Select(c => F(", layer {0} culled past {1}", c.layer, c.d))));
            }

            if (go.GetComponent<ParticleSystem>()?.isPlaying == true)
            {
                parts.Add("particles");
            }

            // Positions are shown for colliders and map markers, such as the player, the path-free
            // destructibles and PlayerMarker.
            if (go.GetComponent<Collider>() != null || go.GetComponent<MapObject>() != null)
            {
                parts.Add("at " + go.transform.position);
            }

            // Null means nothing to show, which the screen listing uses to decide whether an
            // object holds anything shown.
            return parts.Count == 0 ? null : " " + string.Join(" ", parts);
        }

        /// <summary>
        /// Formats with the invariant culture so numbers always print with a dot.
        /// </summary>
        static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
    }
}
