// Stand-in for the XNA Framework 3.1, not the library: the keyboard holds the keys named on the
// current script line (see Game.Run); no game pad is ever connected.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Only the keys the game reads, numbered 0 to 27 in this stub, unlike XNA's Keys, which covers
    /// the whole keyboard with virtual-key values (A is 65, Up is 38).
    /// </summary>
    public enum Keys
    {
        A,
        D,
        F,
        Q,
        R,
        S,
        W,
        Up,
        Down,
        Left,
        Right,
        Space,
        Enter,
        Insert,
        Delete,
        Add,
        Subtract,
        F1,
        F2,
        F5,
        NumPad1,
        NumPad2,
        NumPad3,
        NumPad4,
        NumPad6,
        NumPad7,
        NumPad8,
        NumPad9
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        // One bit per Keys value.
        ulong mHeld;

        internal KeyboardState(ulong held)
        {
            mHeld = held;
        }

        public bool IsKeyDown(Keys key)
        {
            return (mHeld & (1UL << (int)key)) != 0;
        }
    }

    public static class Keyboard
    {
        static ulong mHeld;

        public static KeyboardState GetState()
        {
            return new KeyboardState(mHeld);
        }

        internal static void SetHeldKeys(List<Keys> keys)
        {
            ulong mBits = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                mBits |= 1UL << (int)keys[i];
            }
            mHeld = mBits;
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }

        /// <summary>
        /// No pad, so no motor: reports false, as XNA does for a pad that is not connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return false;
        }
    }

    /// <summary>
    /// Always the state of a pad that is not connected: every button released, triggers and sticks
    /// at rest.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected
        {
            get { return false; }
        }

        public GamePadDPad DPad
        {
            get { return new GamePadDPad(); }
        }

        public GamePadButtons Buttons
        {
            get { return new GamePadButtons(); }
        }

        public GamePadTriggers Triggers
        {
            get { return new GamePadTriggers(); }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return new GamePadThumbSticks(); }
        }
    }

    public struct GamePadDPad
    {
        public ButtonState Up
        {
            get { return ButtonState.Released; }
        }

        public ButtonState Down
        {
            get { return ButtonState.Released; }
        }

        public ButtonState Left
        {
            get { return ButtonState.Released; }
        }

        public ButtonState Right
        {
            get { return ButtonState.Released; }
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Start
        {
            get { return ButtonState.Released; }
        }

        public ButtonState Back
        {
            get { return ButtonState.Released; }
        }

        public ButtonState A
        {
            get { return ButtonState.Released; }
        }

        public ButtonState B
        {
            get { return ButtonState.Released; }
        }

        public ButtonState X
        {
            get { return ButtonState.Released; }
        }

        public ButtonState Y
        {
            get { return ButtonState.Released; }
        }
    }

    /// <summary>
    /// Only the right trigger here; XNA's GamePadTriggers also has Left.
    /// </summary>
    public struct GamePadTriggers
    {
        public float Right
        {
            get { return 0f; }
        }
    }

    /// <summary>
    /// Only the left stick here; XNA's GamePadThumbSticks also has Right.
    /// </summary>
    public struct GamePadThumbSticks
    {
        public Vector2 Left
        {
            get { return Vector2.Zero; }
        }
    }
}
