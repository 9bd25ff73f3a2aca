using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Oops.Xna.Framework.Viewpoint.Cameras;

namespace Oops.Xna.Framework.Viewpoint
{
    /// <summary>
    /// Holds a screen's cameras; the active camera is the first added until another is made active.
    /// </summary>
    public class ViewpointComponent : GameComponent
    {
        private Camera activeCamera;

        public ViewpointComponent(Game game) : base(game)
        {
        }

        public List<Camera> Cameras { get; } = new List<Camera>();

        public Camera ActiveCamera
        {
            get { return activeCamera ?? (Cameras.Count > 0 ? Cameras[0] : null); }
            set { activeCamera = value; }
        }
    }
}
