using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Gives a camera the transform of what it looks at or follows; what is left as passed in stays.
    /// </summary>
    public interface ICameraCallback
    {
        void GetTransform(ref Vector3 position, ref Matrix orientation);
    }
}
