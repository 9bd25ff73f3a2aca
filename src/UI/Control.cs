/*
 * A UI control that holds a name, location, size, text and text alignment, with a plain
 * width-and-height struct and the nine ways text can sit in a box. The game argument is not kept.
 */
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.UI
{
    public class Control
    {
        public Control(Game game, string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public ContentAlignment TextAlign { get; set; }

        /// <summary>
        /// Text starts empty rather than null.
        /// </summary>
        public string Text { get; set; } = "";
    }

    public struct Size
    {
        public int Width;
        public int Height;

        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
