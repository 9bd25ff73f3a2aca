/*
 * Keeps a list of controls and, once LoadContent has created the sprite batch and font that Draw
 * depends on, draws each control's text in white within a single sprite batch per frame.
 */
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework.UI
{
    /// <summary>
    /// Draws each control's text with the default font inside the control's bounds, placed by its
    /// text alignment.
    /// </summary>
    public class UIComponent : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private SpriteFont font;

        public UIComponent(Game game) : base(game)
        {
        }

        public Collection<Control> Controls { get; } = new Collection<Control>();

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.GetContent().Load<SpriteFont>(@".\Content\Fonts\default");
        }

        protected override void UnloadContent()
        {
            // The check covers unloading when LoadContent never ran.
            if (spriteBatch != null) spriteBatch.Dispose();
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            foreach (Control control in Controls)
            {
                // The alignment's column and row each step through near, middle and far.
                int column = (int)control.TextAlign % 3;
                // For an alignment whose value is 5, column is 2 and row is 1, so the text's right
                // edge meets the control's and the text is centred vertically.
                int row = (int)control.TextAlign / 3;
                Vector2 measurement = font.MeasureString(control.Text);
                // Text larger than the control gives a negative offset for a middle or far
                // placement, so it overflows the control's bounds.
                Vector2 position = new Vector2(
                    control.Location.X + (control.Size.Width - measurement.X) * column * 0.5f,
                    control.Location.Y + (control.Size.Height - measurement.Y) * row * 0.5f);
                spriteBatch.DrawString(font, control.Text, position, Color.White);
            }
            spriteBatch.End();
        }
    }
}
