using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Looks from its position at the position its callback gives.
    /// </summary>
    public class LookAtCamera : Camera
    {
        private ICameraCallback callback;
        private Vector3 target;

        public LookAtCamera(Game game, string name, ICameraCallback callback) : base(game, name)
        {
            this.callback = callback;
        }

        protected override Matrix CreateView()
        {
            Matrix orientation = Orientation;
            callback.GetTransform(ref target, ref orientation);
            Follow(target, orientation);
            return Matrix.CreateLookAt(Position, target, Vector3.Up);
        }

        /// <summary>
        /// Moves the camera with what it looks at; this camera stays where it is.
        /// </summary>
        protected virtual void Follow(Vector3 target, Matrix orientation)
        {
        }
    }
}
