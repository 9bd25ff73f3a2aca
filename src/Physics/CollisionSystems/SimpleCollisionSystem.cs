/*
 * Sends each unordered pair of groups, once, to the shared pair test.
 */
namespace Oops.Xna.Framework.Physics.CollisionSystems
{
    /// <summary>
    /// Tries every pair of collision groups.
    /// </summary>
    public class SimpleCollisionSystem : CollisionSystem
    {
        internal override void DetectCollisions(CollisionHandler handler)
        {
            // j starts past i, so n groups give n(n-1)/2 pairs.
            for (int i = 0; i < CollisionGroups.Count; i++)
                for (int j = i + 1; j < CollisionGroups.Count; j++)
                    DetectCollisions(CollisionGroups[i], CollisionGroups[j], handler);
        }
    }
}
