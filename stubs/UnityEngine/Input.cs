// Stand-in for the old UnityEngine.Input class, read off the Input System stand-in's devices.
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static bool Held(Key k) => Keyboard.current != null && Keyboard.current.IsHeld(k);

        /// <summary>Horizontal/Vertical from the held arrow and WASD keys; Mouse X/Y from the pointer's motion.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // The axis jumps straight to -1, 0 or 1 here, while Unity's default axes ramp
                // there over frames through their sensitivity and gravity.
                case "Horizontal": return (Held(Key.RightArrow) || Held(Key.D) ? 1f : 0f) - (Held(Key.LeftArrow) || Held(Key.A) ? 1f : 0f);
                case "Vertical": return (Held(Key.UpArrow) || Held(Key.W) ? 1f : 0f) - (Held(Key.DownArrow) || Held(Key.S) ? 1f : 0f);
                case "Mouse X": return Mouse.current == null ? 0f : Mouse.current.FrameDelta.x * 0.1f;
                case "Mouse Y": return Mouse.current == null ? 0f : Mouse.current.FrameDelta.y * 0.1f;
                // An unknown axis logs an error and gives 0 in this stub, whereas Unity throws an
                // ArgumentException.
                default:
                    Debug.LogError($"Input Axis {axisName} is not setup.");
                    return 0f;
            }
        }

        private static ButtonControl Control(KeyCode code)
        {
            // Mouse1 and Mouse2 both give the right button here, whereas in Unity Mouse2 is the
            // middle button.
            if (code >= KeyCode.Mouse0) return code == KeyCode.Mouse0 ? Mouse.current?.leftButton : Mouse.current?.rightButton;
            if (Keyboard.current == null) return null;
            Key key = code switch
            {
                >= KeyCode.A and <= KeyCode.Z => Key.A + (code - KeyCode.A),
                >= KeyCode.Alpha1 and <= KeyCode.Alpha9 => Key.Digit1 + (code - KeyCode.Alpha1),
                KeyCode.Alpha0 => Key.Digit0,
                >= KeyCode.F1 and <= KeyCode.F12 => Key.F1 + (code - KeyCode.F1),
                KeyCode.Space => Key.Space, KeyCode.Return => Key.Enter, KeyCode.Escape => Key.Escape,
                KeyCode.Tab => Key.Tab, KeyCode.Backspace => Key.Backspace,
                KeyCode.UpArrow => Key.UpArrow, KeyCode.DownArrow => Key.DownArrow,
                KeyCode.LeftArrow => Key.LeftArrow, KeyCode.RightArrow => Key.RightArrow,
                KeyCode.LeftShift => Key.LeftShift, KeyCode.RightShift => Key.RightShift,
                KeyCode.LeftControl => Key.LeftCtrl, KeyCode.RightControl => Key.RightCtrl,
                KeyCode.LeftAlt => Key.LeftAlt, KeyCode.RightAlt => Key.RightAlt,
                _ => Key.None
            };
            return Keyboard.current[key];
        }

        public static bool GetKey(KeyCode key) => Control(key)?.isPressed ?? false;
        public static bool GetKeyDown(KeyCode key) => Control(key)?.wasPressedThisFrame ?? false;

        /// <summary>Fire1 is the left mouse button or left Ctrl, as in Unity's default input settings.</summary>
        public static bool GetButtonDown(string buttonName) => buttonName switch
        {
            "Fire1" => GetKeyDown(KeyCode.Mouse0) || GetKeyDown(KeyCode.LeftControl),
            "Jump" => GetKeyDown(KeyCode.Space),
            _ => false
        };
    }
}
