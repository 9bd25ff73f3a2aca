using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Follows the position its callback gives from behind and above, along the orientation it
    /// gives, and looks at it.
    /// </summary>
    public class ChaseCamera : Camera
    {
        private const float Distance = 60.0f;
        private const float Height = 30.0f;

        private ICameraCallback callback;
        private Vector3 target;

        public ChaseCamera(Game game, string name, ICameraCallback callback) : base(game, name)
        {
            this.callback = callback;
        }

        protected override Matrix CreateView()
        {
            Matrix orientation = Orientation;
            callback.GetTransform(ref target, ref orientation);
            Position = target + orientation.Backward * Distance + Vector3.Up * Height;
            return Matrix.CreateLookAt(Position, target, Vector3.Up);
        }
    }
}
