using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// A named camera. Its view is worked out from its position and orientation each time it is
    /// read, unless IsViewUpdated is false, which keeps a view set by hand.
    /// </summary>
    public abstract class Camera
    {
        private Matrix view = Matrix.Identity;

        protected Camera(Game game, string name)
        {
            Game = game;
            Name = name;
        }

        public Game Game { get; private set; }

        public string Name { get; private set; }

        public Vector3 Position { get; set; }

        public Matrix Orientation { get; set; } = Matrix.Identity;

        public bool IsViewUpdated { get; set; } = true;

        public float NearPlaneDistance { get; set; } = 1.0f;

        public float FarPlaneDistance { get; set; } = 1000.0f;

        public Matrix View
        {
            get { return IsViewUpdated ? CreateView() : view; }
            set { view = value; }
        }

        public Matrix Projection =>
            Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Game.GraphicsDevice.Viewport.AspectRatio, NearPlaneDistance, FarPlaneDistance);

        /// <summary>
        /// The ends of the pick ray through a pixel of the viewport, on the near and far planes.
        /// </summary>
        public void Project(Vector2 screenPoint, out Vector3 nearPoint, out Vector3 farPoint)
        {
            Viewport viewport = Game.GraphicsDevice.Viewport;
            Matrix view = View, projection = Projection;
            nearPoint = viewport.Unproject(new Vector3(screenPoint, 0.0f), projection, view, Matrix.Identity);
            farPoint = viewport.Unproject(new Vector3(screenPoint, 1.0f), projection, view, Matrix.Identity);
        }

        protected virtual Matrix CreateView()
        {
            return Matrix.CreateLookAt(Position, Position + Orientation.Forward, Orientation.Up);
        }
    }
}
