using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Keeps the anchors together and lets the two bodies turn about one shared axis only: the Z
    /// axis of each body, kept parallel.
    /// </summary>
    public class HingeConstraint : PointToPointConstraint
    {
        private VelocityRow[] rows = { new VelocityRow(), new VelocityRow() };

        internal override void Prepare(float elapsed)
        {
            base.Prepare(elapsed);

            // The turn that would bring the second axis back onto the first, worked off like the gap.
            Vector3 worldAxis0 = RigidBody0.CollisionGroup.Orientation.Backward;
            Vector3 worldAxis1 = RigidBody1.CollisionGroup.Orientation.Backward;
            Vector3 error = Vector3.Cross(worldAxis1, worldAxis0) / (Timescale * elapsed);
            Vector3 perpendicular = CollisionFunctions.Perpendicular(worldAxis0);
            Vector3[] directions = { perpendicular, Vector3.Cross(worldAxis0, perpendicular) };
            for (int i = 0; i < 2; i++)
                rows[i].Prepare(RigidBody0, RigidBody1, Vector3.Zero, directions[i], directions[i], -Vector3.Dot(error, directions[i]), 0.0f);
        }

        internal override void Solve()
        {
            base.Solve();
            foreach (VelocityRow row in rows) row.Solve(float.MinValue, float.MaxValue);
        }
    }
}
