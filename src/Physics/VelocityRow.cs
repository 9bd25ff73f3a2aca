using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// One row of the velocity solver: Linear . (v0 - v1) + Angular0 . w0 - Angular1 . w1 is
    /// driven to Bias with an impulse kept within the bounds given to Solve. A null body is static.
    /// </summary>
    internal sealed class VelocityRow
    {
        private RigidBody body0;
        private RigidBody body1;
        private Vector3 linear;
        private Vector3 angular0;
        private Vector3 angular1;
        private float mass;
        private float bias;

        internal float Impulse { get; private set; }

        /// <summary>
        /// Sets the row up to start from an impulse, such as the last step's, which WarmStart
        /// applies.
        /// </summary>
        internal void Prepare(RigidBody body0, RigidBody body1, Vector3 linear, Vector3 angular0, Vector3 angular1, float bias, float impulse)
        {
            this.body0 = body0;
            this.body1 = body1;
            this.linear = linear;
            this.angular0 = angular0;
            this.angular1 = angular1;
            this.bias = bias;
            Impulse = impulse;

            float inverseMass = 0.0f;
            if (body0 != null) inverseMass += linear.LengthSquared() * body0.InverseMass + Vector3.Dot(angular0, Vector3.TransformNormal(angular0, body0.InverseInertiaWorld));
            if (body1 != null) inverseMass += linear.LengthSquared() * body1.InverseMass + Vector3.Dot(angular1, Vector3.TransformNormal(angular1, body1.InverseInertiaWorld));
            mass = inverseMass > 0.0f ? 1.0f / inverseMass : 0.0f;
        }

        internal void WarmStart()
        {
            Apply(Impulse);
        }

        /// <summary>
        /// A row for the velocity, along a direction, of a point of each body.
        /// </summary>
        internal void Prepare(RigidBody body0, Vector3 arm0, RigidBody body1, Vector3 arm1, Vector3 direction, float bias, float impulse)
        {
            Prepare(body0, body1, direction, Vector3.Cross(arm0, direction), Vector3.Cross(arm1, direction), bias, impulse);
        }

        internal void Solve(float min, float max)
        {
            float velocity = 0.0f;
            if (body0 != null) velocity += Vector3.Dot(linear, body0.Velocity) + Vector3.Dot(angular0, body0.Rotation);
            if (body1 != null) velocity -= Vector3.Dot(linear, body1.Velocity) + Vector3.Dot(angular1, body1.Rotation);

            float previous = Impulse;
            Impulse = MathHelper.Clamp(previous + (bias - velocity) * mass, min, max);
            Apply(Impulse - previous);
        }

        private void Apply(float delta)
        {
            if (body0 != null)
            {
                body0.Velocity += linear * (delta * body0.InverseMass);
                body0.Rotation += Vector3.TransformNormal(angular0 * delta, body0.InverseInertiaWorld);
            }
            if (body1 != null)
            {
                body1.Velocity -= linear * (delta * body1.InverseMass);
                body1.Rotation -= Vector3.TransformNormal(angular1 * delta, body1.InverseInertiaWorld);
            }
        }
    }

    /// <summary>
    /// A contact point between two bodies: a normal row that only pushes, with a bias that brings
    /// back the restitution of a hit, two friction rows, and a row that works off the overlap with
    /// the bodies' correction velocities.
    /// </summary>
    internal sealed class Contact
    {
        private const float RestitutionSpeed = 1.0f;
        private const float StaticSpeed = 0.1f;
        private const float Slop = 0.05f;
        private const float CorrectionRate = 0.2f;
        private const float MaximumCorrectionSpeed = 0.5f;

        private VelocityRow normalRow = new VelocityRow();
        private VelocityRow tangentRow0 = new VelocityRow();
        private VelocityRow tangentRow1 = new VelocityRow();
        private VelocityRow correctionRow = new VelocityRow();
        private float friction;

        /// <summary>
        /// A contact that starts from the impulses of the last step's contact at the same place.
        /// </summary>
        internal Contact(CollisionShape shape0, CollisionShape shape1, Vector3 normal, CollisionPoint point, float elapsed, Contact previous)
        {
            Position = point.Position;
            RigidBody body0 = shape0.CollisionGroup.RigidBody, body1 = shape1.CollisionGroup.RigidBody;
            Vector3 arm0 = body0 == null ? Vector3.Zero : point.Position - body0.WorldCenterOfMass;
            Vector3 arm1 = body1 == null ? Vector3.Zero : point.Position - body1.WorldCenterOfMass;
            Vector3 velocity = Vector3.Zero;
            if (body0 != null) velocity += body0.Velocity + Vector3.Cross(body0.Rotation, arm0);
            if (body1 != null) velocity -= body1.Velocity + Vector3.Cross(body1.Rotation, arm1);

            float approach = Vector3.Dot(velocity, normal);
            float bounce = approach < -RestitutionSpeed ? -approach * shape0.Restitution * shape1.Restitution : 0.0f;
            float correction = System.Math.Min(CorrectionRate * System.Math.Max(point.Depth - Slop, 0.0f) / elapsed, MaximumCorrectionSpeed);
            normalRow.Prepare(body0, arm0, body1, arm1, normal, bounce, previous == null ? 0.0f : previous.normalRow.Impulse);
            correctionRow.Prepare(body0, arm0, body1, arm1, normal, correction, 0.0f);

            bool isSliding = (velocity - normal * approach).Length() > StaticSpeed;
            friction = (float)System.Math.Sqrt(isSliding ? shape0.DynamicFriction * shape1.DynamicFriction : shape0.StaticFriction * shape1.StaticFriction);
            Vector3 tangent = CollisionFunctions.Perpendicular(normal);
            tangentRow0.Prepare(body0, arm0, body1, arm1, tangent, 0.0f, previous == null ? 0.0f : previous.tangentRow0.Impulse);
            tangentRow1.Prepare(body0, arm0, body1, arm1, Vector3.Cross(normal, tangent), 0.0f, previous == null ? 0.0f : previous.tangentRow1.Impulse);
        }

        internal Vector3 Position { get; private set; }

        internal void Solve()
        {
            normalRow.Solve(0.0f, float.MaxValue);
            float limit = friction * normalRow.Impulse;
            tangentRow0.Solve(-limit, limit);
            tangentRow1.Solve(-limit, limit);
        }

        internal void WarmStart()
        {
            normalRow.WarmStart();
            tangentRow0.WarmStart();
            tangentRow1.WarmStart();
        }

        internal void SolveCorrection()
        {
            correctionRow.Solve(0.0f, float.MaxValue);
        }
    }
}
