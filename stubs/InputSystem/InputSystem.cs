// Stand-in for the Input System package (UnityEngine.InputSystem): keyboard, mouse and pointer devices whose
// state comes from example/'s commands or a test (Press, Hold, Release, WarpCursorPosition).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket,
        Minus, Equals, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock,
        NumLock, PrintScreen, ScrollLock, Pause, NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus,
        NumpadPeriod, NumpadEquals, Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8,
        Numpad9, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class InputSystem
    {
        internal static readonly List<Action> Pending = new();

        public static T AddDevice<T>() where T : InputDevice, new()
        {
            var d = new T();
            d.MakeCurrent();
            return d;
        }

        /// <summary>Applies the input queued since the last frame; run by the frame loop.</summary>
        internal static void BeginFrame()
        {
            var now = Pending.ToArray();
            Pending.Clear();
            foreach (var a in now) a();
            Mouse.current?.EndDelta();
        }

        internal static void ResetDevices()
        {
            Pending.Clear();
            Keyboard.current = null;
            Mouse.current = null;
            Pointer.current = null;
        }
    }

    public abstract class InputDevice
    {
        public abstract void MakeCurrent();
    }

    public class InputControl<T> where T : struct
    {
        internal T value;
        public T ReadValue() => value;
    }

    public class ButtonControl : InputControl<float>
    {
        internal bool pressed;
        internal int pressFrame = -1, releaseFrame = -1;
        public bool isPressed => pressed;
        public bool wasPressedThisFrame => pressFrame == Time.frameCount;
        public bool wasReleasedThisFrame => releaseFrame == Time.frameCount;
        internal void Set(bool down)
        {
            if (down && !pressed) pressFrame = Time.frameCount;
            if (!down && pressed) releaseFrame = Time.frameCount;
            pressed = down;
            value = down ? 1f : 0f;
        }
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }

    public class Vector2Control : InputControl<Vector2>
    {
    }

    public class Keyboard : InputDevice
    {
        private readonly Dictionary<Key, KeyControl> _keys = new();
        public static Keyboard current { get; internal set; }

        public override void MakeCurrent() => current = this;

        public KeyControl this[Key key]
        {
            get
            {
                // Each key's control is made the first time it is asked for, so any Key, Key.None
                // included, yields a control here; the Input System's keyboard indexer throws
                // ArgumentOutOfRangeException for Key.None.
                if (!_keys.TryGetValue(key, out var k)) _keys[key] = k = new KeyControl { keyCode = key };
                return k;
            }
        }
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl vKey => this[Key.V];

        /// <summary>Pressed and released in the next frame: wasReleasedThisFrame is true for that one frame.</summary>
        public void Press(Key key) => InputSystem.Pending.Add(() =>
        {
            var k = this[key];
            k.Set(true);
            k.Set(false);
        });
        public void Hold(Key key) => InputSystem.Pending.Add(() => this[key].Set(true));
        public void Release(Key key) => InputSystem.Pending.Add(() => this[key].Set(false));
        public bool IsHeld(Key key) => _keys.TryGetValue(key, out var k) && k.pressed;
    }

    public class Pointer : InputDevice
    {
        public static Pointer current { get; internal set; }
        public Vector2Control position { get; } = new();
        public Vector2Control delta { get; } = new();
        public override void MakeCurrent() => current = this;
    }

    public class Mouse : Pointer
    {
        public static new Mouse current { get; internal set; }
        public ButtonControl leftButton { get; } = new();
        public ButtonControl rightButton { get; } = new();
        /// <summary>A new mouse's pointer sits at the screen's centre, where the system cursor starts.</summary>
        public Mouse() => position.value = new Vector2(Screen.width / 2f, Screen.height / 2f);
        public override void MakeCurrent() { current = this; Pointer.current = this; }

        /// <summary>Moves the pointer at once, as the system cursor would be moved.</summary>
        public void WarpCursorPosition(Vector2 p)
        {
            delta.value += p - position.value;
            position.value = p;
        }

        private Vector2 _frameDelta;
        internal Vector2 FrameDelta => _frameDelta;
        internal void EndDelta() { _frameDelta = delta.value; delta.value = Vector2.zero; }
    }
}
