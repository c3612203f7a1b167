// Stand-in for Unity's Input: the keys, mouse and touches of the current frame. Whoever drives
// the frames feeds them (the player's typed commands, a test): what is fed between two frames
// holds for the next frame only, e.g. Input.PressKey(KeyCode.Escape) makes GetKeyDown and
// GetKeyUp of Escape true during one frame's Updates.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase)
        {
            this.position = position;
            this.phase = phase;
        }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Frame s_Next = new Frame();
        private static Frame s_Current = new Frame();

        private class Frame
        {
            public readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
            public readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
            public readonly HashSet<int> ButtonsDown = new HashSet<int>();
            public readonly HashSet<int> ButtonsUp = new HashSet<int>();
            public Touch[] Touches = new Touch[0];
        }

        static Input()
        {
            Engine.FrameStarted += () =>
            {
                s_Current = s_Next;
                s_Next = new Frame();
            };
            Engine.FrameEnded += () => s_Current = new Frame();
        }

        // ---- fed by the driver, for the next frame ----

        /// <summary>The key goes down and comes up again during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Next.KeysDown.Add(key);
            s_Next.KeysUp.Add(key);
        }

        // ---- read by the game ----

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Current.KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Current.KeysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Current.ButtonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Current.ButtonsUp.Contains(button);
        }

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches
        {
            get { return (Touch[])s_Current.Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Current.Touches[index];
        }
    }
}
