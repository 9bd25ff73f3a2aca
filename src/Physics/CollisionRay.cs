using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// The segment from one point to another, for picking.
    /// </summary>
    public struct CollisionRay
    {
        internal Vector3 Position;
        internal Vector3 Vector;

        public CollisionRay(Vector3 from, Vector3 to)
        {
            Position = from;
            Vector = to - from;
        }
    }

    /// <summary>
    /// A point of a contact, and how deep the two shapes overlap there.
    /// </summary>
    public struct CollisionPoint
    {
        public Vector3 Position;
        public float Depth;

        public CollisionPoint(Vector3 position, float depth)
        {
            Position = position;
            Depth = depth;
        }
    }

    /// <summary>
    /// Asked before a contact is resolved; the normal points from the second shape to the first.
    /// Returning false refuses the contact.
    /// </summary>
    public interface ICollisionCallback
    {
        bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, IList<CollisionPoint> points);
    }
}
