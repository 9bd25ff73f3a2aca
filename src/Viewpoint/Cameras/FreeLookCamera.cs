/*
 * A camera that keeps the base view built from its position and orientation.
 */
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    public class FreeLookCamera : Camera
    {
        public FreeLookCamera(Game game, string name) : base(game, name)
        {
        }
    }
}
