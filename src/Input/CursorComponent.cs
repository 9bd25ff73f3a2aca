/*
 * Draws a cursor texture at a position that starts at the viewport's centre. Each frame the
 * position moves by the stick and keys at a fixed speed, adds the mouse's raw movement, and is
 * then clamped to the viewport. Input comes from the InputComponent service, which must be
 * registered before the first Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Oops.Xna.Framework.Input
{
    /// <summary>
    /// A drawn cursor, in pixels, moved by player one's left thumb stick, the W, A, S and D keys and
    /// the mouse, and kept inside the viewport.
    /// </summary>
    public class CursorComponent : DrawableGameComponent
    {
        /// <summary>
        /// Pixels per second, at full stick deflection or with one key held.
        /// </summary>
        private const float Speed = 400.0f;

        private SpriteBatch spriteBatch;
        private Texture2D texture;

        public CursorComponent(Game game) : base(game)
        {
        }

        public string TextureName { get; set; }

        public Vector2 Position { get; set; }

        public override void Initialize()
        {
            Position = new Vector2(GraphicsDevice.Viewport.Width * 0.5f, GraphicsDevice.Viewport.Height * 0.5f);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // TextureName must be set before LoadContent, which runs during Initialize.
            texture = Game.GetContent().Load<Texture2D>(TextureName);
        }

        protected override void UnloadContent()
        {
            if (spriteBatch != null) spriteBatch.Dispose();
        }

        public override void Update(GameTime gameTime)
        {
            InputComponent input = Game.GetService<InputComponent>();

            // The stick's Y points up while screen Y points down, hence the flip. Stick and keys
            // add up, so stick (0,1) with W held gives (0,-2), twice the speed.
            Vector2 direction = input.GetGamePadLeftThumbStick(0) * new Vector2(1.0f, -1.0f);
            if (input.IsKeyDown(Keys.W)) direction.Y -= 1.0f;
            if (input.IsKeyDown(Keys.S)) direction.Y += 1.0f;
            if (input.IsKeyDown(Keys.A)) direction.X -= 1.0f;
            if (input.IsKeyDown(Keys.D)) direction.X += 1.0f;

            // Pixels moved since the last input sample, added without any time scaling.
            Vector2 mouseMove = new Vector2(input.MouseState.X - input.PreviousMouseState.X, input.MouseState.Y - input.PreviousMouseState.Y);
            Vector2 position = Position + direction * (Speed * (float)gameTime.ElapsedGameTime.TotalSeconds) + mouseMove;
            Position = Vector2.Clamp(position, Vector2.Zero, new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height));
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(texture, Position, Color.White);
            spriteBatch.End();
        }
    }
}
