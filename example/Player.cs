using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Starts the stand-in engine as the Unity player would and carries out the typed commands. Every command
    /// but wait, screen and quit runs one frame after acting, so that its effect is seen.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Until Start runs, output goes to a null writer and nothing is printed.
        /// </summary>
        private static TextWriter _out = TextWriter.Null;

        public static bool Quit => Engine.QuitRequested;

        /// <summary>Resets the engine, installs keyboard and pointer, boots the persistent objects and loads the scene.</summary>
        public static void Start(string scene, TextWriter output)
        {
            // A null output is taken as "discard everything".
            _out = output ?? TextWriter.Null;
            Engine.Reset();
            // Removing before adding keeps a repeated Start from printing each log twice. Removing
            // an absent handler does nothing.
            Engine.Logged -= Print;
            Engine.Logged += Print;
            Scenes.Register();
            // Keyboard.current and Mouse.current, which the commands use, come from these devices.
            InputSystem.AddDevice<Keyboard>();
            InputSystem.AddDevice<Mouse>();
            Boot.Run();
            // Added after Boot.Run, so handlers subscribed during boot (such as the language
            // panel) run before this line prints.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => _out.WriteLine($"scene {s.name}");
            Engine.LoadSceneNow(scene);
            // One frame after the load, as every acting command has.
            Engine.Frame();
        }

        private static void Print(string message, LogType type)
        {
            switch (type)
            {
                case LogType.Log: _out.WriteLine(message); break;
                case LogType.Warning: _out.WriteLine("warning: " + message); break;
                // Only the first line of an exception is kept, so the stack trace is dropped.
                case LogType.Exception: _out.WriteLine("exception: " + message.Split('\n')[0]); break;
                default: _out.WriteLine("error: " + message); break;
            }
        }

        /// <summary>Carries out one command line; a bad command prints why and changes nothing.</summary>
        public static void Execute(string line)
        {
            // At most three parts, and the last keeps its spaces. "type NameField John Smith"
            // gives ["type", "NameField", "John Smith"].
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            var error = Run(parts[0], parts.Skip(1).ToArray());
            if (error != null) _out.WriteLine(error);
        }

        private static string Run(string command, string[] a)
        {
            switch (command)
            {
                case "wait":
                    // Parsed with the invariant culture, so "0.5" works and "0,5" fails. Negative
                    // times are rejected.
                    if (a.Length != 1 || !TryFloat(a[0], out var seconds) || seconds < 0) return "usage: wait SECONDS";
                    Engine.Run(seconds);
                    return null;
                case "screen":
                    Screen();
                    return null;
                case "quit":
                    Application.Quit();
                    return null;
            }
            var error = Act(command, a);
            // The frame runs only when the action succeeded, so a rejected command leaves the
            // state as it was.
            if (error == null) Engine.Frame();
            return error;
        }

        private static string Act(string command, string[] a)
        {
            switch (command)
            {
                case "click":
                {
                    if (a.Length != 1) return "usage: click BUTTON";
                    // Of all objects on the path, the first whose Button is active and
                    // interactable.
                    var button = Engine.FindByPath(a[0], false).Select(g => g.GetComponent<Button>())
                        .FirstOrDefault(b => b != null && b.IsActive() && b.IsInteractable());
                    if (button == null) return $"no active, interactable button '{a[0]}'";
                    button.onClick.Invoke();
                    return null;
                }
                case "key":
                case "hold":
                case "release":
                {
                    // Case is ignored ("f1" is F1). A numeric string also parses, as the Key with
                    // that value. Key.None is refused.
                    if (a.Length != 1 || !Enum.TryParse<Key>(a[0], true, out var key) || key == Key.None)
                        return $"usage: {command} KEY (an Input System Key name, e.g. Space, Enter, F1, LeftArrow, A)";
                    if (command == "key") Keyboard.current.Press(key);
                    else if (command == "hold") Keyboard.current.Hold(key);
                    else Keyboard.current.Release(key);
                    return null;
                }
                case "point":
                case "gaze":
                {
                    if (a.Length != 2 || !TryFloat(a[0], out var x) || !TryFloat(a[1], out var y)) return $"usage: {command} X Y";
                    if (command == "point") Mouse.current.WarpCursorPosition(new Vector2(x, y));
                    else Tobii.Gaming.TobiiAPI.SetGaze(new Vector2(x, y));
                    return null;
                }
                case "resize":
                {
                    if (a.Length != 2 || !int.TryParse(a[0], out var w) || !int.TryParse(a[1], out var h) || w <= 0 || h <= 0)
                        return "usage: resize W H";
                    UnityEngine.Screen.Resize(w, h);
                    return null;
                }
                case "type":
                {
                    if (a.Length < 1) return "usage: type FIELD TEXT";
                    var field = Find<TMP_InputField>(a[0]);
                    if (field == null) return $"no active input field '{a[0]}'";
                    // With no text, the field is cleared and the empty text is still submitted.
                    var text = a.Length > 1 ? a[1] : "";
                    field.text = text;
                    // onSubmit fires before onEndEdit.
                    field.onSubmit.Invoke(field.text);
                    field.onEndEdit.Invoke(field.text);
                    return null;
                }
                case "toggle":
                {
                    if (a.Length != 2 || a[1] != "on" && a[1] != "off") return "usage: toggle NAME on|off";
                    var toggle = Find<Toggle>(a[0]);
                    if (toggle == null) return $"no active toggle '{a[0]}'";
                    // Toggle.isOn fires onValueChanged only when the value actually changes.
                    toggle.isOn = a[1] == "on";
                    return null;
                }
                case "select":
                {
                    if (a.Length != 2 || !int.TryParse(a[1], out var index)) return "usage: select DROPDOWN INDEX";
                    var dropdown = Find<TMP_Dropdown>(a[0]);
                    if (dropdown == null) return $"no active dropdown '{a[0]}'";
                    // For the two-option language dropdown, the valid range is 0..1.
                    if (index < 0 || index >= dropdown.options.Count) return $"index out of range 0..{dropdown.options.Count - 1}";
                    dropdown.value = index;
                    return null;
                }
                case "collide":
                case "touch":
                {
                    if (a.Length != 2) return $"usage: {command} A B";
                    var (x, y) = (Object(a[0]), Object(a[1]));
                    // The first missing name is the one reported.
                    if (x == null || y == null) return $"no active object '{(x == null ? a[0] : a[1])}'";
                    if (command == "collide") Physics.Collide(x, y); else Physics.Touch(x, y);
                    return null;
                }
                case "send":
                {
                    if (a.Length < 2) return "usage: send OBJECT METHOD [ARG]";
                    var target = Object(a[0]);
                    if (target == null) return $"no active object '{a[0]}'";
                    var rest = a[1].Split(' ', 2);
                    object arg = null;
                    // If an object by that name exists it is passed as the argument; otherwise the
                    // raw text is.
                    if (rest.Length > 1) arg = (object)Object(rest[1]) ?? rest[1];
                    // RequireReceiver logs an error when no component on the target has the
                    // method.
                    target.SendMessage(rest[0], arg, SendMessageOptions.RequireReceiver);
                    return null;
                }
                default:
                    return $"unknown command '{command}' (wait, click, key, hold, release, point, gaze, resize, type, toggle, select, collide, touch, send, screen, quit)";
            }
        }

        /// <summary>
        /// With several matches, the first is taken.
        /// </summary>
        private static GameObject Object(string path) => Engine.FindByPath(path, false).FirstOrDefault();

        private static T Find<T>(string path) where T : Component =>
            Engine.FindByPath(path, false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        private static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

        /// <summary>The renderer's stand-in: the active scene, then every active, non-empty text in hierarchy order.</summary>
        public static void Screen()
        {
            _out.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (var line in ScreenTexts()) _out.WriteLine(line);
        }

        public static string[] ScreenTexts() =>
            Engine.AllObjects(false)
                .SelectMany(g => g.GetComponents<Component>())
                .Select(c => c switch
                {
                    TMP_Text t when t.enabled => (c.name, t.text),
                    Text t when t.enabled => (c.name, t.text),
                    _ => (c.name, (string)null)
                })
                .Where(p => !string.IsNullOrEmpty(p.Item2))
                .Select(p => $"  {p.Item1}: {p.Item2.Replace("\r\n", "\\n").Replace("\n", "\\n")}")
                .ToArray();
    }
}
