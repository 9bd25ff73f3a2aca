using System.Linq;

namespace Oops.Xna.Framework.Physics.CollisionSystems
{
    /// <summary>
    /// Sorts the groups' bounding boxes along the X axis and tries only the pairs whose spans
    /// along it overlap.
    /// </summary>
    public class SweepAndPruneCollisionSystem : CollisionSystem
    {
        internal override void DetectCollisions(CollisionHandler handler)
        {
            CollisionGroup[] sorted = CollisionGroups.OrderBy(group => group.BoundingBox.Min.X).ToArray();
            for (int i = 0; i < sorted.Length; i++)
                for (int j = i + 1; j < sorted.Length && sorted[j].BoundingBox.Min.X <= sorted[i].BoundingBox.Max.X; j++)
                    DetectCollisions(sorted[i], sorted[j], handler);
        }
    }
}
