using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Keeps the anchors together and lets the two bodies turn about one shared axis only: the Z
    /// axis of the first body, as the two bodies lie when the hinge is first solved.
    /// </summary>
    public class HingeConstraint : PointToPointConstraint
    {
        private VelocityRow[] rows = { new VelocityRow(), new VelocityRow() };
        private Vector3 axis0;
        private Vector3 axis1;

        internal override void Prepare(float elapsed)
        {
            base.Prepare(elapsed);
            if (axis0 == Vector3.Zero)
            {
                axis0 = Vector3.Backward;
                axis1 = Vector3.TransformNormal(Vector3.TransformNormal(axis0, RigidBody0.CollisionGroup.Orientation), Matrix.Transpose(RigidBody1.CollisionGroup.Orientation));
            }

            // The turn that would bring the second axis back onto the first, worked off like the gap.
            Vector3 worldAxis0 = Vector3.TransformNormal(axis0, RigidBody0.CollisionGroup.Orientation);
            Vector3 worldAxis1 = Vector3.TransformNormal(axis1, RigidBody1.CollisionGroup.Orientation);
            Vector3 error = Vector3.Cross(worldAxis1, worldAxis0) / (Timescale * elapsed);
            Vector3 perpendicular = CollisionFunctions.Perpendicular(worldAxis0);
            Vector3[] directions = { perpendicular, Vector3.Cross(worldAxis0, perpendicular) };
            for (int i = 0; i < 2; i++)
                rows[i].Prepare(RigidBody0, RigidBody1, Vector3.Zero, directions[i], directions[i], -Vector3.Dot(error, directions[i]));
        }

        internal override void Solve()
        {
            base.Solve();
            foreach (VelocityRow row in rows) row.Solve(float.MinValue, float.MaxValue);
        }
    }
}
