/*
 * Puts both anchors in world space, turns any gap beyond Tolerance into a target velocity, and
 * hands it to three unbounded velocity rows, one for each axis.
 */
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Keeps an anchor point of each body together; the anchors are in each body's own frame.
    /// A gap beyond Tolerance is closed over Timescale steps.
    /// </summary>
    public class PointToPointConstraint : Constraint
    {
        private VelocityRow[] rows = { new VelocityRow(), new VelocityRow(), new VelocityRow() };

        public Vector3 RelativePosition0 { get; set; }

        public Vector3 RelativePosition1 { get; set; }

        public float Tolerance { get; set; }

        public float Timescale { get; set; } = 5.0f;

        internal override void Prepare(float elapsed)
        {
            // The anchor is the body's position plus its relative offset, rotated by the group's
            // orientation.
            Vector3 anchor0 = RigidBody0.Position + Vector3.TransformNormal(RelativePosition0, RigidBody0.CollisionGroup.Orientation);
            Vector3 anchor1 = RigidBody1.Position + Vector3.TransformNormal(RelativePosition1, RigidBody1.CollisionGroup.Orientation);
            Vector3 gap = anchor1 - anchor0;
            float length = gap.Length();
            // Only the excess over Tolerance is closed, a Timescale-th of it each step. For
            // example, gap 2, Tolerance 0.5, Timescale 5 and elapsed 0.02 give gap·7.5, a speed of
            // 15 that closes 0.3 of the 1.5 excess in this step.
            Vector3 correction = length > Tolerance ? gap * ((length - Tolerance) / (length * Timescale * elapsed)) : Vector3.Zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = CollisionFunctions.Unit(i);
                rows[i].Prepare(RigidBody0, anchor0 - RigidBody0.WorldCenterOfMass, RigidBody1, anchor1 - RigidBody1.WorldCenterOfMass, axis, Vector3.Dot(correction, axis), 0.0f);
            }
        }

        internal override void Solve()
        {
            // No limit on either side, so each row may push or pull.
            foreach (VelocityRow row in rows) row.Solve(float.MinValue, float.MaxValue);
        }
    }
}
