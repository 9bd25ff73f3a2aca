/*
 * Screens keep their own component list and pass initialisation, update, draw and dispose on to
 * it. Disabled components are skipped on update, and components that are not drawable or not
 * visible are skipped on draw. Enter records the screen it is given, and GetTransition reports
 * true at once unless overridden. The service properties look the game's services up again on
 * every access.
 */
using Microsoft.Xna.Framework;
using Oops.Xna.Framework.Audio;
using Oops.Xna.Framework.Input;

namespace Oops.Xna.Framework.GameState
{
    /// <summary>
    /// A screen of the game state service with its own components, initialised, updated and drawn
    /// with it. A screen that keeps the previous screen on Enter has it beneath, still updated and
    /// drawn under it.
    /// </summary>
    public abstract class GameScreen : DrawableGameComponent
    {
        protected GameScreen(Game game, string name) : base(game)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public GameComponentCollection Components { get; } = new GameComponentCollection();

        public GameScreen PreviousScreen { get; private set; }

        public GameStateComponent GameStateService => Game.GetService<GameStateComponent>();

        /// <summary>
        /// InputComponent adds itself to the services in its constructor, so this lookup finds it
        /// once that component has been created.
        /// </summary>
        public InputComponent InputService => Game.GetService<InputComponent>();

        public AudioComponent AudioService => Game.GetService<AudioComponent>();

        public override void Initialize()
        {
            // Components are initialised before the screen's own base initialisation, which then
            // loads the screen's content.
            foreach (GameComponent component in Components)
                component.Initialize();
            base.Initialize();
        }

        public virtual void Enter(GameTime gameTime, ref GameScreen previousScreen)
        {
            // Because the screen arrives by ref, an override can also replace the caller's
            // variable, not only keep it.
            PreviousScreen = previousScreen;
        }

        public virtual bool GetTransition(GameTime gameTime, ref GameScreen newScreen)
        {
            return true;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
                if (component.Enabled) component.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
                if (component is DrawableGameComponent drawable && drawable.Visible) drawable.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (GameComponent component in Components) component.Dispose();
            base.Dispose(disposing);
        }
    }
}
