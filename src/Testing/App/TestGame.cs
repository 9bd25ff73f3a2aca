using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework.Audio;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Graphics;
using Oops.Xna.Framework.Input;

namespace Oops.Xna.Framework.Testing.App
{
    /// <summary>
    /// The test application: input first, then audio and the game state with its screens, the main
    /// menu first. The examples share the basic and shadow effects through the game's services.
    /// </summary>
    public class TestGame : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;

        public TestGame()
        {
            graphics = new GraphicsDeviceManager(this);

            this.Components.Add(new InputComponent(this));
            this.Components.Add(new AudioComponent(this, @".\Content\Audio\Testing.xgs"));

            GameStateComponent gameState = new GameStateComponent(this);
            gameState.Screens.Add(new MainMenuScreen(this));
            gameState.Screens.Add(new PromptScreen(this));
            gameState.Screens.Add(new Example1Screen(this));
            gameState.Screens.Add(new Example2Screen(this));
            gameState.Screens.Add(new Example3Screen(this));
            gameState.Screens.Add(new Example4Screen(this));
            gameState.Screens.Add(new Example5Screen(this));
            gameState.Screens.Add(new Example6Screen(this));
            gameState.Screens.Add(new Example7Screen(this));
            gameState.Screens.Add(new Example8Screen(this));
            gameState.Screens.Add(new Example9Screen(this));
            this.Components.Add(gameState);
        }

        protected override void Initialize()
        {
            // The screens take the effects in their LoadContent, which runs as the game state
            // initialises them.
            BasicEffect basicEffect = new BasicEffect(this.GraphicsDevice, null);
            basicEffect.EnableDefaultLighting();
            basicEffect.TextureEnabled = true;
            this.Services.AddService(typeof(BasicEffect), basicEffect);

            Effect effect = this.Content.Load<Effect>(@".\Content\Effects\Pssm");
            this.Services.AddService(typeof(PssmEffect), new PssmEffect(this.GraphicsDevice, effect));

            base.Initialize();
        }
    }
}
