using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Finds the contacts between the shapes of its collision groups; subclasses choose which
    /// pairs of groups to try.
    /// </summary>
    public abstract class CollisionSystem
    {
        public Collection<CollisionGroup> CollisionGroups { get; } = new Collection<CollisionGroup>();

        internal abstract void DetectCollisions(CollisionHandler handler);

        /// <summary>
        /// Every contact between the shapes of two groups whose bounds overlap, unless both groups
        /// are static.
        /// </summary>
        internal static void DetectCollisions(CollisionGroup group0, CollisionGroup group1, CollisionHandler handler)
        {
            if ((group0.RigidBody == null && group1.RigidBody == null) || !group0.BoundingBox.Intersects(group1.BoundingBox)) return;
            foreach (CollisionShape shape0 in group0.CollisionShapes)
                foreach (CollisionShape shape1 in group1.CollisionShapes)
                    if (shape0.BoundingBox.Intersects(shape1.BoundingBox)) CollisionFunctions.Collide(shape0, shape1, handler);
        }

        /// <summary>
        /// The nearest shape along the ray among all groups but the one to skip.
        /// </summary>
        public bool IntersectsWith(ref CollisionRay ray, CollisionGroup collisionGroupToSkip, out CollisionGroup collisionGroup, out Vector3 position, out Vector3 normal, out float distance)
        {
            float nearest = float.MaxValue;
            collisionGroup = null;
            normal = Vector3.Zero;
            foreach (CollisionGroup group in CollisionGroups)
            {
                if (group == collisionGroupToSkip) continue;
                foreach (CollisionShape shape in group.CollisionShapes)
                {
                    if (shape.Intersects(ref ray, out float fraction, out Vector3 shapeNormal) && fraction < nearest)
                    {
                        nearest = fraction;
                        collisionGroup = group;
                        normal = shapeNormal;
                    }
                }
            }
            position = ray.Position + ray.Vector * nearest;
            distance = nearest * ray.Vector.Length();
            return collisionGroup != null;
        }
    }

    internal delegate void CollisionHandler(CollisionShape shape0, CollisionShape shape1, Vector3 normal, List<CollisionPoint> points);
}
