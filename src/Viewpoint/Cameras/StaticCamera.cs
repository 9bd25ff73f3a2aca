/*
 * A camera that keeps the base view built from its position and orientation.
 */
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    public class StaticCamera : Camera
    {
        public StaticCamera(Game game, string name) : base(game, name)
        {
        }
    }
}
