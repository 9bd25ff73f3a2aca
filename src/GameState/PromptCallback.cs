using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.GameState
{
    /// <summary>
    /// Called when a prompt closes with the selected option, or -1 when it was cancelled.
    /// </summary>
    public delegate bool PromptCallback(int selectedOption, GameTime gameTime, ref GameScreen newScreen);

    public enum PromptResult
    {
        None,
        Accept,
        Cancel
    }
}
