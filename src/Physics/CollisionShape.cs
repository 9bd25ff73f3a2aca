using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// A shape of a collision group, placed at an offset in the group's frame.
    /// </summary>
    public abstract class CollisionShape
    {
        public CollisionGroup CollisionGroup { get; internal set; }

        public float StaticFriction { get; set; } = 0.5f;

        public float DynamicFriction { get; set; } = 0.5f;

        public float Restitution { get; set; }

        public Vector3 OffsetPosition { get; set; }

        public Vector3 Position { get; private set; }

        public Matrix Orientation { get; private set; } = Matrix.Identity;

        internal BoundingBox BoundingBox { get; set; }

        internal void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            Position = position + Vector3.TransformNormal(OffsetPosition, orientation);
            Orientation = orientation;
            UpdateBoundingBox();
        }

        internal abstract void UpdateBoundingBox();

        /// <summary>
        /// The shape's mass and its inertia about its own centre, along the group's axes.
        /// </summary>
        internal abstract float CalculateMass(float density, out Vector3 inertia);

        /// <summary>
        /// The nearest hit along the ray, as a fraction of the ray's length.
        /// </summary>
        internal abstract bool Intersects(ref CollisionRay ray, out float fraction, out Vector3 normal);
    }
}
