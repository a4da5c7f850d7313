using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QuizMe
{
    #region Input Controller
    /// <summary>
    /// A deviceless input controller for Xbox 360 gamepads.
    /// </summary>
    public class Controller : GameComponent
    {
        #region Default Variables
        // The GamePadState is the struct that holds all the data about
        // the gamepads on the device.
        // We store the current and previous states so we would know
        // when a button was tapped or released.
        private GamePadDeadZone deadZone;
        /// <summary>
        /// Pad whose motors are driven by Update; the trigger getters reassign it, and until then
        /// it holds PlayerIndex.One.
        /// </summary>
        public PlayerIndex currentPlayer;

        // Easing for the thumbsticks and triggers
        private float thumbStickEase = 1f;
        /// <summary>
        /// An ease of 1 passes values through unchanged, which keeps raw stick and trigger values
        /// until a caller sets something else.
        /// </summary>
        private float triggerEase = 1f;

        // Arrays for support of 4 controllers
        private GamePadState[] currentGamePadState = new GamePadState[4];
        /// <summary>
        /// Slot i always matches PlayerIndex i (0 = One ... 3 = Four) in every array here.
        /// </summary>
        private GamePadState[] previousGamePadState = new GamePadState[4];
        private Vector2[] currentLeftThumbStick = new Vector2[4];
        private Vector2[] previousLeftThumbStick = new Vector2[4];
        private Vector2[] currentRightThumbStick = new Vector2[4];
        private Vector2[] previousRightThumbStick = new Vector2[4];
        private float[] currentLeftTrigger = new float[4];
        private float[] previousLeftTrigger = new float[4];
        private float[] currentRightTrigger = new float[4];
        private float[] previousRightTrigger = new float[4];
        /// <summary>
        /// X feeds the left motor and Y the right; each loses 0.1 per update until it reaches 0.
        /// </summary>
        private Vector2 controllerVibration = new Vector2();
        #endregion
        #region Constructor
        /// <summary>
        /// The constructor.
        /// </summary>
        public Controller(Game game)
            : base(game)
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// On Initialize we'll get take values from the GamePad using the
        /// GetState method and put it into the arrays.
        /// </summary>
        public override void Initialize()
        {
            // We pass deadZone to GetState to make sure we discard the 
            // thumbstick values we don't want.
            currentGamePadState[0] = GamePad.GetState(PlayerIndex.One, deadZone);
            currentGamePadState[1] = GamePad.GetState(PlayerIndex.Two, deadZone);
            currentGamePadState[2] = GamePad.GetState(PlayerIndex.Three, deadZone);
            currentGamePadState[3] = GamePad.GetState(PlayerIndex.Four, deadZone);

            // Filling the current values here means the first Update copies real readings into the
            // previous arrays. Otherwise the previous state would start out disconnected with
            // every button up, and buttons already held would register as presses on the first
            // frame.
            for (int i = 0; i < 4; i++)
            {
                ApplyThumbStickEase(currentGamePadState[i].ThumbSticks.Left, ref currentLeftThumbStick[i]);
                ApplyThumbStickEase(currentGamePadState[i].ThumbSticks.Right, ref currentRightThumbStick[i]);
                currentLeftTrigger[i] = ApplyTriggerEase(currentGamePadState[i].Triggers.Left);
                currentRightTrigger[i] = ApplyTriggerEase(currentGamePadState[i].Triggers.Right);
            }
            base.Initialize();
        }
        /// <summary>
        /// OnUpdate get the current state of the controllers
        /// on the device, vibrate only the current player's controller
        /// and apply easing to the thumb sticks and triggers.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            #region Update current and previous input
            // Keep the last values as the previous input.
            for (int i = 0; i < 4; i++)
            {
                // The copy has to come before the new GetState calls. Done afterwards, previous
                // would equal current, and presses, releases, connects and deltas would never be
                // seen.
                previousGamePadState[i] = currentGamePadState[i];
                previousLeftThumbStick[i] = currentLeftThumbStick[i];
                previousRightThumbStick[i] = currentRightThumbStick[i];
                previousLeftTrigger[i] = currentLeftTrigger[i];
                previousRightTrigger[i] = currentRightTrigger[i];
            }
            #endregion
            #region Update GamePad States
            // We pass deadZone to GetState to make sure we discard the 
            // thumbstick values we don't want.
            currentGamePadState[0] = GamePad.GetState(PlayerIndex.One, deadZone);
            currentGamePadState[1] = GamePad.GetState(PlayerIndex.Two, deadZone);
            currentGamePadState[2] = GamePad.GetState(PlayerIndex.Three, deadZone);
            currentGamePadState[3] = GamePad.GetState(PlayerIndex.Four, deadZone);

            // Every pad except the current one is set to zero on each update, so a pad that stops
            // being current does not keep rumbling at its last strength.
            if (currentPlayer != PlayerIndex.One)
                GamePad.SetVibration(PlayerIndex.One, 0, 0);
            if (currentPlayer != PlayerIndex.Two)
                GamePad.SetVibration(PlayerIndex.Two, 0, 0);
            if (currentPlayer != PlayerIndex.Three)
                GamePad.SetVibration(PlayerIndex.Three, 0, 0);
            if (currentPlayer != PlayerIndex.Four)
                GamePad.SetVibration(PlayerIndex.Four, 0, 0);
            GamePad.SetVibration(currentPlayer, controllerVibration.X, controllerVibration.Y);
            // The value is sent before it decays. With X = 1 the motor runs at 1.0, 0.9, ... 0.1
            // and stops about eleven updates later. The clamp keeps it from going below zero.
            controllerVibration.X -= .1f;
            controllerVibration.X = MathHelper.Clamp(controllerVibration.X, 0, 50);

            controllerVibration.Y -= .1f;
            controllerVibration.Y = MathHelper.Clamp(controllerVibration.Y, 0, 50);

            for (int i = 0; i < 4; i++)
            {
                ApplyThumbStickEase(currentGamePadState[i].ThumbSticks.Left, ref currentLeftThumbStick[i]);
                ApplyThumbStickEase(currentGamePadState[i].ThumbSticks.Right, ref currentRightThumbStick[i]);
                currentLeftTrigger[i] = ApplyTriggerEase(currentGamePadState[i].Triggers.Left);
                currentRightTrigger[i] = ApplyTriggerEase(currentGamePadState[i].Triggers.Right);
            }
            #endregion
            base.Update(gameTime);
        }
        #endregion
        #region Bindings
        /// <summary>
        /// What it would do is discard any input value that is small (resulting numbers can be both positive or negative).
        /// Making deadZone zero will give you the raw value and any movement whatsoever will count.
        /// </summary>
        public GamePadDeadZone ThumbStickDeadZone
        {
            get { return deadZone; }
            set { deadZone = value; }
        }

        public float ThumbStickEase
        {
            get { return thumbStickEase; }
            set { thumbStickEase = value; }
        }
        public float TriggerEase
        {
            get { return triggerEase; }
            set { triggerEase = value; }
        }
        #endregion
        #region Start/Stop Vibrations
        /// <summary>
        /// Returns true if the button was pressed on any gamepad this frame.
        /// </summary>
        public bool IsAnyButtonPressed(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (IsGamePadButtonPressed(i, button))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// This is true only on the single update where the pad goes from disconnected to
        /// connected.
        /// </summary>
        public bool IsGamePadConnecting(int index)
        {
            if (currentGamePadState[index].IsConnected && !previousGamePadState[index].IsConnected)
                return true;
            else
                return false;
        }
        /// <summary>
        /// This is true only on the single update where the pad goes from connected to
        /// disconnected.
        /// </summary>
        public bool IsGamePadDisconnecting(int index)
        {
            if (!currentGamePadState[index].IsConnected && previousGamePadState[index].IsConnected)
                return true;
            else
                return false;
        }
        public bool IsGamePadConnected(int index)
        {
            if (currentGamePadState[index].IsConnected)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Sets the vibration of the current player's gamepad;
        /// it fades out on each update.
        /// </summary>
        public void SetControllerVibration(int index, Vector2 Vibration)
        {
            // The vibration is applied to currentPlayer's pad on the next Update and then fades
            // from there.
            controllerVibration = Vibration;
        }
        #endregion
        #region Get the Thumbstick, Trigger, or Button
        //----------------------------------------------------------------------------
        /// <summary>
        /// GetGamePadLeftThumbStick returns the sum of the left thumbsticks of all gamepads.
        /// </summary>
        public Vector2 GetGamePadLeftThumbStick(int index)
        {
            Vector2 leftThumbStick = new Vector2();
            leftThumbStick = currentLeftThumbStick[0] + currentLeftThumbStick[1] + currentLeftThumbStick[2] + currentLeftThumbStick[3];
            return leftThumbStick;
        }
        public Vector2 GetGamePadLeftThumbStickPrevious(int index)
        {
            return previousLeftThumbStick[index];
        }
        public Vector2 GetGamePadLeftThumbStickDelta(int index)
        {
            // Previous minus current, so with the stick moving from 0.8 to 0.3 on X the result is
            // (0.5, 0).
            return (previousLeftThumbStick[index] - currentLeftThumbStick[index]);
        }
        //----------------------------------------------------------------------------
        public Vector2 GetGamePadRightThumbStick(int index)
        {
            Vector2 rightThumbStick = new Vector2();
            rightThumbStick = currentRightThumbStick[0] + currentRightThumbStick[1] + currentRightThumbStick[2] + currentRightThumbStick[3];
            return rightThumbStick;
        }
        public Vector2 GetGamePadRightThumbStickPrevious(int index)
        {
            return previousRightThumbStick[index];
        }
        public Vector2 GetGamePadRightThumbStickDelta(int index)
        {
            return (previousRightThumbStick[index] - currentRightThumbStick[index]);
        }
        //----------------------------------------------------------------------------
        public float GetGamePadLeftTrigger(int index)
        {
            float delta = 0;
            // The checks run in pad order and each match overwrites the last, so when several
            // triggers are held the highest-numbered pad becomes currentPlayer. A trigger that is
            // fully released changes nothing.
            if (currentLeftTrigger[0] > delta)
                currentPlayer = PlayerIndex.One;
            if (currentLeftTrigger[1] > delta)
                currentPlayer = PlayerIndex.Two;
            if (currentLeftTrigger[2] > delta)
                currentPlayer = PlayerIndex.Three;
            if (currentLeftTrigger[3] > delta)
                currentPlayer = PlayerIndex.Four;
            float LeftTrigger = 0;
            LeftTrigger = currentLeftTrigger[0] + currentLeftTrigger[1] + currentLeftTrigger[2] + currentLeftTrigger[3];
            return LeftTrigger;
        }
        public float GetGamePadLeftTriggerDelta(int index)
        {
            // Previous minus current, so it is positive while the trigger eases off. For example,
            // 0.8 then 0.3 gives 0.5.
            return (previousLeftTrigger[index] - currentLeftTrigger[index]);
        }
        //----------------------------------------------------------------------------
        public float GetGamePadRightTrigger(int index)
        {
            float delta = 0;
            // The pads are checked in the same order as the left trigger, so the highest-numbered
            // pad with the trigger held wins.
            if (currentRightTrigger[0] > delta)
                currentPlayer = PlayerIndex.One;
            if (currentRightTrigger[1] > delta)
                currentPlayer = PlayerIndex.Two;
            if (currentRightTrigger[2] > delta)
                currentPlayer = PlayerIndex.Three;
            if (currentRightTrigger[3] > delta)
                currentPlayer = PlayerIndex.Four;
            float RightTrigger = 0;
            RightTrigger = currentRightTrigger[0] + currentRightTrigger[1] + currentRightTrigger[2] + currentRightTrigger[3];
            return RightTrigger;
        }
        public float GetGamePadRightTriggerDelta(int index)
        {
            return (previousRightTrigger[index] - currentRightTrigger[index]);
        }
        //----------------------------------------------------------------------------
        public bool IsGamePadButtonUp(int index, Buttons buttons)
        {
            return currentGamePadState[index].IsButtonUp(buttons);
        }
        public bool IsGamePadButtonDown(int index, Buttons buttons)
        {
            bool isDown = false;
            if (currentGamePadState[0].IsButtonDown(buttons))
                isDown = true;
            if (currentGamePadState[1].IsButtonDown(buttons))
                isDown = true;
            if (currentGamePadState[2].IsButtonDown(buttons))
                isDown = true;
            if (currentGamePadState[3].IsButtonDown(buttons))
                isDown = true;
            return isDown;
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// To register a button press we need both the previous state and the current state.
        /// If the button was up last frame (previous state)
        /// but is down this frame (current state) that's when a button press is registered.
        /// </summary>
        public bool IsGamePadButtonPressed(int index, Buttons button)
        {
            bool isPressed = false;
            if ((currentGamePadState[0].IsButtonDown(button)) && (previousGamePadState[0].IsButtonUp(button)))
                isPressed = true;
            if ((currentGamePadState[1].IsButtonDown(button)) && (previousGamePadState[1].IsButtonUp(button)))
                isPressed = true;
            if ((currentGamePadState[2].IsButtonDown(button)) && (previousGamePadState[2].IsButtonUp(button)))
                isPressed = true;
            if ((currentGamePadState[3].IsButtonDown(button)) && (previousGamePadState[3].IsButtonUp(button)))
                isPressed = true;
            return isPressed;
        }
        //----------------------------------------------------------------------------
        /// <summary>
        /// To register a button release we need both the previous state and the current state.
        /// If the button was down last frame (previous state)
        /// but is up this frame (current state) that's when a button release is registered.
        /// </summary>
        public bool IsGamePadButtonReleased(int index, Buttons button)
        {
            // This is true only on the first update after the button comes up, and it stays false
            // while the button stays up.
            return (currentGamePadState[index].IsButtonUp(button) && previousGamePadState[index].IsButtonDown(button));
        }
        #endregion
        #region Thumbstick Ease
        /// <summary>
        /// Abs is taken before Pow because a negative base with a fractional power gives NaN, and
        /// Sign then puts the direction back. With an ease of 2, 0.5 becomes 0.25 and -0.5 becomes
        /// -0.25, and 0 stays 0 because its sign is 0.
        /// </summary>
        private void ApplyThumbStickEase(Vector2 value, ref Vector2 result)
        {
            result.X = (float)(Math.Pow(Math.Abs(value.X), thumbStickEase)) * Math.Sign(value.X);
            result.Y = (float)(Math.Pow(Math.Abs(value.Y), thumbStickEase)) * Math.Sign(value.Y);
        }
        #endregion
        #region Trigger Ease
        /// <summary>
        /// Triggers use the same power curve as the sticks. With an ease of 2, 0.5 becomes 0.25,
        /// while 0 and 1 stay the same.
        /// </summary>
        private float ApplyTriggerEase(float value)
        {
            float result = (float)(Math.Pow(Math.Abs(value), triggerEase)) * Math.Sign(value);
            return result;
        }
        #endregion
    }
    #endregion
}
