// Stand-in for XNA 3.1: input. The keyboard is read from standard input by a background reader,
// one line a frame: the Keys names on it are held down for that frame. No gamepad is connected and
// the mouse does not move.
using System.Collections.Concurrent;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The members take their declared order as values, not the key codes XNA gives them (Keys.A is
    /// 65 there), so any cast between Keys and int differs.
    /// </summary>
    public enum Keys
    {
        None, Enter, Escape, Space, Tab, Up, Down, Left, Right, PageUp, PageDown, LeftControl, LeftAlt,
        A, D, H, R, S, W, F1, F2, F3
    }

    public enum Buttons { A, B, Y, Back, Start, DPadUp, DPadDown, DPadLeft, DPadRight }

    public enum GamePadDeadZone { None, IndependentAxes }

    public struct KeyboardState
    {
        private readonly Keys[] keys;

        public KeyboardState(params Keys[] keys) { this.keys = keys; }

        public bool IsKeyDown(Keys key) => keys != null && Array.IndexOf(keys, key) >= 0;
    }

    public static class Keyboard
    {
        private static BlockingCollection<string> lines = new BlockingCollection<string>();
        private static KeyboardState state;

        internal static void Start(TextReader reader)
        {
            BlockingCollection<string> queue = lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = reader.ReadLine()) != null;) queue.Add(line);
                queue.CompleteAdding();
            }) { IsBackground = true }.Start();
        }

        internal static void NextFrame(bool wait)
        {
            lines.TryTake(out string line, wait ? Timeout.Infinite : 0);
            state = new KeyboardState((line ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(name => Enum.TryParse(name, true, out Keys key) ? key : Keys.None).ToArray());
        }

        public static KeyboardState GetState() => state;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; }
        public float Right { get; }
    }

    public struct GamePadState
    {
        public bool IsConnected { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }

        public bool IsButtonDown(Buttons button) => false;
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZone) => new GamePadState();
    }

    public struct MouseState
    {
        public int X { get; }
        public int Y { get; }
    }

    public static class Mouse
    {
        public static MouseState GetState() => new MouseState();
    }
}
