// Stand-in for the XNA Framework 3.1: the gamepad of player one and the keyboard, driven by a script
// on standard input, one step a line: "[frames] control control ...". Pads two to four read
// disconnected; vibration does nothing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// GamePad.GetState for player one and Keyboard.GetState both copy InputScript.Current, which
    /// NextFrame replaces from standard input. A line's step holds for its count of frames, or one
    /// frame if no number is given. A blank line is one frame with nothing pressed, and lines
    /// starting with # are skipped. At the end of input every control reads released.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        A = 1024,
        B = 2048,
        X = 4096,
        Y = 8192,
        LeftTrigger = 16384,
        RightTrigger = 32768,
        RightThumbstickLeft = 65536,
        RightThumbstickRight = 131072
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public enum GamePadDeadZone
    {
        None,
        IndependentAxes,
        Circular
    }

    public enum Keys
    {
        Enter = 13,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        NumPad0 = 96,
        NumPad1 = 97,
        NumPad4 = 100,
        NumPad7 = 103
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
        public Vector2 Right { get; internal set; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; internal set; }
        public float Right { get; internal set; }
    }

    public struct GamePadButtons
    {
        /// <summary>
        /// Only A and Back are readable here, unlike XNA's GamePadButtons, which has a property per
        /// button.
        /// </summary>
        internal Buttons down;

        public ButtonState A { get { return (down & Buttons.A) != 0 ? ButtonState.Pressed : ButtonState.Released; } }
        public ButtonState Back { get { return (down & Buttons.Back) != 0 ? ButtonState.Pressed : ButtonState.Released; } }
    }

    public struct GamePadState
    {
        /// <summary>
        /// A trigger or a thumbstick direction counts as a pressed button past this value.
        /// </summary>
        const float ButtonThreshold = 0.5f;

        public bool IsConnected { get; internal set; }
        public GamePadButtons Buttons { get; internal set; }
        public GamePadThumbSticks ThumbSticks { get; internal set; }
        public GamePadTriggers Triggers { get; internal set; }

        Buttons AllDown()
        {
            // Only the triggers and the right stick's X turn into buttons, whereas XNA also
            // reports the left stick's directions and the right stick's vertical directions as
            // buttons.
            Buttons down = Buttons.down;
            if (Triggers.Left > ButtonThreshold) down |= Input.Buttons.LeftTrigger;
            if (Triggers.Right > ButtonThreshold) down |= Input.Buttons.RightTrigger;
            if (ThumbSticks.Right.X < -ButtonThreshold) down |= Input.Buttons.RightThumbstickLeft;
            if (ThumbSticks.Right.X > ButtonThreshold) down |= Input.Buttons.RightThumbstickRight;
            return down;
        }

        public bool IsButtonDown(Buttons button) { return (AllDown() & button) == button; }
        public bool IsButtonUp(Buttons button) { return (AllDown() & button) != button; }
    }

    public static class GamePad
    {
        /// <summary>
        /// Sticks shorter than this read zero.
        /// </summary>
        const float DeadZone = 0.24f;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return GetState(playerIndex, GamePadDeadZone.IndependentAxes);
        }

        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZone)
        {
            GamePadState state = new GamePadState();
            if (playerIndex != PlayerIndex.One)
            {
                return state;
            }
            // The state changes only when the script moves a frame, so every call within a frame
            // agrees, unlike XNA, which reads the pad on each call.
            InputScript.Step step = InputScript.Current;
            state.IsConnected = true;
            state.Buttons = new GamePadButtons { down = step.Buttons };
            state.ThumbSticks = new GamePadThumbSticks { Left = ApplyDeadZone(step.LeftStick, deadZone), Right = ApplyDeadZone(step.RightStick, deadZone) };
            state.Triggers = new GamePadTriggers { Left = step.LeftTrigger, Right = step.RightTrigger };
            return state;
        }

        static Vector2 ApplyDeadZone(Vector2 stick, GamePadDeadZone deadZone)
        {
            if (deadZone == GamePadDeadZone.Circular)
            {
                return stick.Length() < DeadZone ? Vector2.Zero : stick;
            }
            if (deadZone == GamePadDeadZone.IndependentAxes)
            {
                return new Vector2(Math.Abs(stick.X) < DeadZone ? 0 : stick.X, Math.Abs(stick.Y) < DeadZone ? 0 : stick.Y);
            }
            return stick;
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return playerIndex == PlayerIndex.One;
        }
    }

    public struct KeyboardState
    {
        internal HashSet<Keys> down;

        public bool IsKeyDown(Keys key) { return down != null && down.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState { down = InputScript.Current.Keys };
        }
    }

    /// <summary>
    /// Reads the input script from standard input, a step at a time.
    /// </summary>
    static class InputScript
    {
        internal class Step
        {
            public int Frames = 1;
            public Buttons Buttons;
            public Vector2 LeftStick, RightStick;
            public float LeftTrigger, RightTrigger;
            public HashSet<Keys> Keys = new HashSet<Keys>();
        }

        static Step current = new Step();
        static int framesLeft;

        public static Step Current { get { return current; } }

        public static void Reset()
        {
            current = new Step();
            framesLeft = 0;
        }

        /// <summary>
        /// Moves on one frame; false at the end of input.
        /// </summary>
        public static bool NextFrame()
        {
            while (framesLeft == 0)
            {
                string line = Console.In.ReadLine();
                if (line == null)
                {
                    current = new Step();
                    return false;
                }
                line = line.Trim();
                if (line.StartsWith("#"))
                {
                    continue;
                }
                current = Parse(line);
                framesLeft = current.Frames;
            }
            framesLeft--;
            return true;
        }

        static Step Parse(string line)
        {
            Step step = new Step();
            foreach (string word in line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int frames;
                if (int.TryParse(word, out frames))
                {
                    step.Frames = frames;
                    continue;
                }
                string[] parts = word.Split('=');
                string name = parts[0];
                if (name.StartsWith("Keys."))
                {
                    step.Keys.Add((Keys)Enum.Parse(typeof(Keys), name.Substring(5)));
                }
                else if (name == "LeftTrigger" || name == "RightTrigger")
                {
                    float value = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f;
                    if (name == "LeftTrigger") step.LeftTrigger = value; else step.RightTrigger = value;
                }
                else if (name == "LeftThumbstick" || name == "RightThumbstick")
                {
                    string[] xy = parts[1].Split(',');
                    Vector2 stick = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    if (name == "LeftThumbstick") step.LeftStick = stick; else step.RightStick = stick;
                }
                else
                {
                    step.Buttons |= (Buttons)Enum.Parse(typeof(Buttons), name);
                }
            }
            return step;
        }
    }
}
