/*
 * A massless plane with unbounded extent, hit by a ray wherever the ray's segment crosses it.
 */
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// The static plane of the points whose distance along Normal is Distance.
    /// </summary>
    public class CollisionPlane : CollisionShape
    {
        public Vector3 Normal { get; set; } = Vector3.Up;

        public float Distance { get; set; }

        internal override void UpdateBoundingBox()
        {
            // An infinite box lets every bounds test pass, so the plane is tried against every
            // shape it is paired with.
            BoundingBox = new BoundingBox(new Vector3(float.NegativeInfinity), new Vector3(float.PositiveInfinity));
        }

        internal override float CalculateMass(float density, out Vector3 inertia)
        {
            inertia = Vector3.Zero;
            return 0.0f;
        }

        internal override bool Intersects(ref CollisionRay ray, out float fraction, out Vector3 normal)
        {
            float along = Vector3.Dot(Normal, ray.Vector);
            // Worked example: Normal Up, Distance 0, ray from (0,2,0) to (0,-2,0) gives along -4
            // and fraction (0-2)/-4 = 0.5.
            fraction = (Distance - Vector3.Dot(Normal, ray.Position)) / along;
            normal = Normal;
            // Zero along means the ray runs parallel to the plane.
            return along != 0.0f && fraction >= 0.0f && fraction <= 1.0f;
        }
    }
}
