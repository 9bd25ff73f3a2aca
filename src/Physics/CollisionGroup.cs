/*
 * Keeps a set of shapes in one frame. Adding a shape links it to this group and places it at the
 * group's current pose, and removing or clearing shapes unlinks them. UpdateTransform stores the
 * new pose, passes it to each shape, which adds its own offset, and unites the shapes' boxes into
 * the group's box. The one-argument overload keeps the current orientation.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Shapes that move together. A group without a rigid body is static.
    /// </summary>
    public class CollisionGroup
    {
        public CollisionGroup()
        {
            CollisionShapes = new PhysicsCollection<CollisionShape>(
                shape =>
                {
                    shape.CollisionGroup = this;
                    // Position is a property and cannot be passed by ref, so it is copied to a
                    // local. The new shape is already in the collection here, so every shape and
                    // the group box are recomputed.
                    Vector3 position = Position;
                    UpdateTransform(ref position);
                },
                shape => shape.CollisionGroup = null);
        }

        public Collection<CollisionShape> CollisionShapes { get; private set; }

        public RigidBody RigidBody { get; internal set; }

        public Vector3 Position { get; private set; }

        public Matrix Orientation { get; private set; } = Matrix.Identity;

        public BoundingBox BoundingBox { get; private set; }

        public void UpdateTransform(ref Vector3 position)
        {
            Matrix orientation = Orientation;
            UpdateTransform(ref position, ref orientation);
        }

        public void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            Position = position;
            Orientation = orientation;

            // Starts inverted so that the first shape's box replaces both corners. With no shapes
            // the box stays inverted and intersects no other box.
            BoundingBox bounds = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            foreach (CollisionShape shape in CollisionShapes)
            {
                shape.UpdateTransform(ref position, ref orientation);
                bounds.Min = Vector3.Min(bounds.Min, shape.BoundingBox.Min);
                bounds.Max = Vector3.Max(bounds.Max, shape.BoundingBox.Max);
            }
            BoundingBox = bounds;
        }
    }

    /// <summary>
    /// A collection that tells its owner of each item added and removed, clearing included.
    /// </summary>
    internal class PhysicsCollection<T> : Collection<T>
    {
        private Action<T> added;
        private Action<T> removed;

        public PhysicsCollection(Action<T> added, Action<T> removed)
        {
            this.added = added;
            this.removed = removed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added(item);
        }

        protected override void RemoveItem(int index)
        {
            // Reported before removal, while this[index] still holds the item.
            removed(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this) removed(item);
            base.ClearItems();
        }
    }
}
