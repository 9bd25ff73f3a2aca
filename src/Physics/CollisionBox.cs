/*
 * Gives the physics a box's world bounding box, its mass and inertia for a density, and ray hits.
 * The ray test works in the box's own frame and uses the orientation's transpose as its inverse,
 * so the orientation must be a pure rotation.
 */
using System;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// A box of half sizes Extents along its orientation's axes.
    /// </summary>
    public class CollisionBox : CollisionShape
    {
        public Vector3 Extents { get; set; } = Vector3.One;

        internal override void UpdateBoundingBox()
        {
            Matrix o = Orientation;
            Vector3 e = Extents;
            // Each world axis gets the extents projected onto it. For a box turned 45 degrees
            // about Y with extents (1,1,1), the X and Z half sizes become 1.414 and the Y half
            // size stays 1.
            Vector3 half = new Vector3(
                e.X * Math.Abs(o.M11) + e.Y * Math.Abs(o.M21) + e.Z * Math.Abs(o.M31),
                e.X * Math.Abs(o.M12) + e.Y * Math.Abs(o.M22) + e.Z * Math.Abs(o.M32),
                e.X * Math.Abs(o.M13) + e.Y * Math.Abs(o.M23) + e.Z * Math.Abs(o.M33));
            BoundingBox = new BoundingBox(Position - half, Position + half);
        }

        internal override float CalculateMass(float density, out Vector3 inertia)
        {
            Vector3 e = Extents;
            // Full edges are twice the extents, hence the factor 8. The inertia is the solid box
            // formula m(b²+c²)/12 with full edges, which equals m(e²+e²)/3 in extents.
            float mass = density * 8.0f * e.X * e.Y * e.Z;
            inertia = new Vector3(e.Y * e.Y + e.Z * e.Z, e.X * e.X + e.Z * e.Z, e.X * e.X + e.Y * e.Y) * (mass / 3.0f);
            return mass;
        }

        internal override bool Intersects(ref CollisionRay ray, out float fraction, out Vector3 normal)
        {
            // Slabs of the box, in its own frame.
            Matrix inverse = Matrix.Transpose(Orientation);
            Vector3 origin = Vector3.TransformNormal(ray.Position - Position, inverse);
            Vector3 direction = Vector3.TransformNormal(ray.Vector, inverse);
            float exit = 1.0f;
            int axis = -1;
            fraction = 0.0f;
            normal = Vector3.Zero;
            for (int i = 0; i < 3; i++)
            {
                float o = CollisionFunctions.Get(origin, i), d = CollisionFunctions.Get(direction, i), e = CollisionFunctions.Get(Extents, i);
                if (Math.Abs(d) < CollisionFunctions.Epsilon)
                {
                    if (Math.Abs(o) > e) return false;
                    continue;
                }
                // Entry and exit distances through this axis's slab, as fractions of the ray
                // vector. For o=-3, d=4, e=1 this gives near 0.5 and far 1.
                float near = (-Math.Sign(d) * e - o) / d, far = (Math.Sign(d) * e - o) / d;
                if (near > fraction)
                {
                    fraction = near;
                    axis = i;
                }
                exit = Math.Min(exit, far);
                if (fraction > exit) return false;
            }
            // A ray that starts inside the box reports no hit, because no entry distance rises
            // above zero and axis stays -1.
            if (axis < 0) return false;
            normal = Vector3.TransformNormal(CollisionFunctions.Unit(axis) * -Math.Sign(CollisionFunctions.Get(direction, axis)), Orientation);
            return true;
        }
    }
}
