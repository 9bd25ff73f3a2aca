using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Looks from its position at its target.
    /// </summary>
    public class ArcBallCamera : Camera
    {
        public ArcBallCamera(Game game, string name) : base(game, name)
        {
        }

        public Vector3 Target { get; set; }

        protected override Matrix CreateView()
        {
            return Matrix.CreateLookAt(Position, Target, Vector3.Up);
        }
    }
}
