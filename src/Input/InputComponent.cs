/*
 * Samples the keyboard, four gamepads and the mouse once per Update, moving the current samples
 * into the previous slots first. Every query between two updates therefore sees the same frame.
 * Down queries read only the current sample, while pressed queries also check the previous one, so
 * a held key reports pressed only on its first frame. The component registers itself as a service
 * when it is constructed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Oops.Xna.Framework.Input
{
    /// <summary>
    /// The input service: keeps this frame's and the last frame's keyboard, four gamepads and
    /// mouse, so that a press is a key or button down now and up the frame before.
    /// </summary>
    public class InputComponent : GameComponent
    {
        private KeyboardState keyboardState;
        private KeyboardState previousKeyboardState;
        /// <summary>
        /// Indexed by PlayerIndex values 0 to 3; the playerIndex arguments below index these arrays
        /// directly, so any other value throws.
        /// </summary>
        private GamePadState[] gamePadStates = new GamePadState[4];
        private GamePadState[] previousGamePadStates = new GamePadState[4];

        public InputComponent(Game game) : base(game)
        {
            game.Services.AddService(typeof(InputComponent), this);
        }

        /// <summary>
        /// Applied when each pad is read, so a change takes effect on the next Update.
        /// </summary>
        public GamePadDeadZone ThumbStickDeadZone { get; set; } = GamePadDeadZone.IndependentAxes;

        public MouseState MouseState { get; private set; }

        public MouseState PreviousMouseState { get; private set; }

        public override void Update(GameTime gameTime)
        {
            // The shift must come before the new read; otherwise both slots would hold the same
            // state and no press would register.
            previousKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();
            for (int i = 0; i < gamePadStates.Length; i++)
            {
                previousGamePadStates[i] = gamePadStates[i];
                gamePadStates[i] = GamePad.GetState((PlayerIndex)i, ThumbStickDeadZone);
            }
            PreviousMouseState = MouseState;
            MouseState = Mouse.GetState();
        }

        public bool IsKeyDown(Keys key) => keyboardState.IsKeyDown(key);

        public bool IsKeyPressed(Keys key) => keyboardState.IsKeyDown(key) && !previousKeyboardState.IsKeyDown(key);

        public bool IsGamePadConnected(int playerIndex) => gamePadStates[playerIndex].IsConnected;

        public bool IsGamePadButtonDown(int playerIndex, Buttons button) => gamePadStates[playerIndex].IsButtonDown(button);

        public bool IsGamePadButtonPressed(int playerIndex, Buttons button) =>
            gamePadStates[playerIndex].IsButtonDown(button) && !previousGamePadStates[playerIndex].IsButtonDown(button);

        public Vector2 GetGamePadLeftThumbStick(int playerIndex) => gamePadStates[playerIndex].ThumbSticks.Left;

        public Vector2 GetGamePadLeftThumbStickPrevious(int playerIndex) => previousGamePadStates[playerIndex].ThumbSticks.Left;

        public float GetGamePadLeftTrigger(int playerIndex) => gamePadStates[playerIndex].Triggers.Left;

        public float GetGamePadRightTrigger(int playerIndex) => gamePadStates[playerIndex].Triggers.Right;
    }
}
