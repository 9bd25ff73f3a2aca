/*
 * Keeps the game's screens by name and decides which one is current. Initialize enters the first
 * screen added. Each Update asks the current screen for a transition, enters any new screen with
 * the old one passed as its previous screen, then updates the chain of screens reached through
 * PreviousScreen. Draw draws that same chain, from the bottom screen up to the current one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.GameState
{
    /// <summary>
    /// Screens are looked up by their Name, so two screens with the same name cannot both be added.
    /// </summary>
    public class GameScreenCollection : KeyedCollection<string, GameScreen>
    {
        protected override string GetKeyForItem(GameScreen item)
        {
            return item.Name;
        }
    }

    /// <summary>
    /// The game state service: initialises every screen, enters the first one added, and each
    /// frame asks the current screen for the next, then updates it with the screens beneath it.
    /// </summary>
    public class GameStateComponent : DrawableGameComponent
    {
        public GameStateComponent(Game game) : base(game)
        {
            game.Services.AddService(typeof(GameStateComponent), this);
        }

        public GameScreenCollection Screens { get; } = new GameScreenCollection();

        public GameScreen CurrentScreen { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            foreach (GameScreen screen in Screens)
                screen.Initialize();

            // Every screen has run Initialize before the first one is entered. Screens[0] is the
            // first screen added, so at least one must be in the collection by now, and it is
            // entered with a null previous screen.
            GameScreen previousScreen = null;
            CurrentScreen = Screens[0];
            CurrentScreen.Enter(new GameTime(), ref previousScreen);
        }

        public override void Update(GameTime gameTime)
        {
            // The transition comes first, so that a screen is updated before it is first drawn.
            GameScreen newScreen = CurrentScreen;
            // newScreen starts as the current screen, so a GetTransition that returns false, or
            // returns true without changing it, leaves the current screen as it is.
            if (CurrentScreen.GetTransition(gameTime, ref newScreen) && newScreen != CurrentScreen)
            {
                GameScreen previousScreen = CurrentScreen;
                newScreen.Enter(gameTime, ref previousScreen);
                // CurrentScreen changes only after the new screen's Enter has returned.
                CurrentScreen = newScreen;
            }

            foreach (GameScreen screen in GetStack())
                if (screen.Enabled) screen.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetStack())
                if (screen.Visible) screen.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes every screen added, not only those in the current stack.
            if (disposing)
                foreach (GameScreen screen in Screens) screen.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Follows PreviousScreen down from the current screen and inserts each one at the front.
        /// With C over B over A, it returns A, B, C, so Update and Draw handle the current screen
        /// last.
        /// </summary>
        private List<GameScreen> GetStack()
        {
            List<GameScreen> stack = new List<GameScreen>();
            for (GameScreen screen = CurrentScreen; screen != null; screen = screen.PreviousScreen)
                stack.Insert(0, screen);
            return stack;
        }
    }
}
