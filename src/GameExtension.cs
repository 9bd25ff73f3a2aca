/*
 * Shortcuts on Game: its content manager, and a service looked up by its type and cast to that
 * type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Oops.Xna.Framework
{
    public static class GameExtension
    {
        public static ContentManager GetContent(this Game game)
        {
            return game.Content;
        }

        public static T GetService<T>(this Game game)
        {
            return (T)game.Services.GetService(typeof(T));
        }
    }
}
