using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Follows the position its callback gives from behind and above, along the orientation it
    /// gives, and looks at it.
    /// </summary>
    public class ChaseCamera : LookAtCamera
    {
        private const float Distance = 60.0f;
        private const float Height = 30.0f;

        public ChaseCamera(Game game, string name, ICameraCallback callback) : base(game, name, callback)
        {
        }

        protected override void Follow(Vector3 target, Matrix orientation)
        {
            Position = target + orientation.Backward * Distance + Vector3.Up * Height;
        }
    }
}
