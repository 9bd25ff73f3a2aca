/*
 * Holds a rigid body's motion and mass properties and moves its collision group by them. In each
 * physics step, ApplyForces adds acceleration, gravity and queued torque to the velocities, and
 * SwapCorrectionVelocities is called before and after the overlap pass. Integrate then moves the
 * centre of mass by the real and correction velocities together, turns the orientation, and writes
 * the new pose to the collision group.
 */
using System;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    [Flags]
    public enum RigidBodyFlags
    {
        None = 0,
        IsAffectedByGravity = 1
    }

    /// <summary>
    /// A body that moves its collision group. Velocity and Rotation (the angular velocity) are
    /// fields, so that they can be changed in place; both are about the centre of mass.
    /// </summary>
    public class RigidBody
    {
        public Vector3 Velocity;
        public Vector3 Rotation;

        // Velocities that only move the body out of overlaps, for one step.
        internal Vector3 CorrectionVelocity;
        internal Vector3 CorrectionRotation;

        /// <summary>
        /// A unit mass and identity inertia hold until CalculateMassProperties runs.
        /// </summary>
        internal float InverseMass = 1.0f;
        internal Matrix InverseInertia = Matrix.Identity;
        internal Matrix InverseInertiaWorld = Matrix.Identity;

        // The centre of mass in the body's own frame.
        internal Vector3 CenterOfMass;

        /// <summary>
        /// Summed by ApplyWorldTorque, then used up and cleared by the next ApplyForces.
        /// </summary>
        private Vector3 torque;

        public RigidBody()
        {
            CollisionGroup = new CollisionGroup();
            // The group points back at its body; a group whose RigidBody is null counts as static
            // to the collision system.
            CollisionGroup.RigidBody = this;
        }

        public CollisionGroup CollisionGroup { get; private set; }

        public Vector3 Acceleration { get; set; }

        public RigidBodyFlags Flags { get; set; } = RigidBodyFlags.IsAffectedByGravity;

        public float LinearDamping { get; set; }

        public float AngularDamping { get; set; }

        public Vector3 Position => CollisionGroup.Position;

        internal Vector3 WorldCenterOfMass => CollisionGroup.Position + Vector3.TransformNormal(CenterOfMass, CollisionGroup.Orientation);

        /// <summary>
        /// The mass, centre of mass and inertia tensor of all the group's shapes at their offsets.
        /// </summary>
        public void CalculateMassProperties(float density)
        {
            // This is the mass-weighted mean of the shapes' offsets: shapes of mass 2 at (1,0,0)
            // and (3,0,0) give a centre of mass at (2,0,0).
            float mass = 0.0f;
            Vector3 moment = Vector3.Zero;
            foreach (CollisionShape shape in CollisionGroup.CollisionShapes)
            {
                float shapeMass = shape.CalculateMass(density, out _);
                mass += shapeMass;
                moment += shape.OffsetPosition * shapeMass;
            }
            CenterOfMass = moment / mass;

            // M44 is 1 so that the matrix can be inverted while the upper 3x3 block holds the
            // tensor.
            Matrix inertia = new Matrix { M44 = 1.0f };
            foreach (CollisionShape shape in CollisionGroup.CollisionShapes)
            {
                // Each shape's own inertia, moved to the centre of mass by the parallel axis theorem.
                float m = shape.CalculateMass(density, out Vector3 shapeInertia);
                // For a shape of mass 2 offset by d = (0,1,0), M11 and M33 each gain 2 and M22
                // gains nothing.
                Vector3 d = shape.OffsetPosition - CenterOfMass;
                inertia.M11 += shapeInertia.X + m * (d.Y * d.Y + d.Z * d.Z);
                inertia.M22 += shapeInertia.Y + m * (d.X * d.X + d.Z * d.Z);
                inertia.M33 += shapeInertia.Z + m * (d.X * d.X + d.Y * d.Y);
                inertia.M12 -= m * d.X * d.Y;
                inertia.M13 -= m * d.X * d.Z;
                inertia.M23 -= m * d.Y * d.Z;
            }
            // The tensor is symmetric, so the lower off-diagonal entries mirror the upper ones.
            inertia.M21 = inertia.M12;
            inertia.M31 = inertia.M13;
            inertia.M32 = inertia.M23;

            InverseMass = 1.0f / mass;
            InverseInertia = Matrix.Invert(inertia);
        }

        public void UpdateTransform(ref Vector3 position)
        {
            CollisionGroup.UpdateTransform(ref position);
        }

        public void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            CollisionGroup.UpdateTransform(ref position, ref orientation);
        }

        /// <summary>
        /// Adds a torque, in world axes, that the next step applies.
        /// </summary>
        public void ApplyWorldTorque(Vector3 torque)
        {
            this.torque += torque;
        }

        internal void ApplyForces(float elapsed)
        {
            Matrix orientation = CollisionGroup.Orientation;
            // Rebuilt at the start of each step from the body-frame inverse inertia and the
            // current orientation.
            InverseInertiaWorld = Matrix.Transpose(orientation) * InverseInertia * orientation;

            Vector3 acceleration = Acceleration;
            if ((Flags & RigidBodyFlags.IsAffectedByGravity) != 0) acceleration += PhysicsComponent.Gravity;
            Velocity += acceleration * elapsed;
            Rotation += Vector3.TransformNormal(torque, InverseInertiaWorld) * elapsed;
            torque = Vector3.Zero;

            // Scales by 1 − damping × elapsed, clamped at zero: a LinearDamping of 2 over 0.016 s
            // keeps 0.968 of the velocity. A factor that would go negative stops the body instead
            // of reversing it.
            Velocity *= Math.Max(0.0f, 1.0f - LinearDamping * elapsed);
            Rotation *= Math.Max(0.0f, 1.0f - AngularDamping * elapsed);
        }

        /// <summary>
        /// Called before and after the correction pass, so that during that pass Velocity and
        /// Rotation hold the correction velocities while the real ones wait here.
        /// </summary>
        internal void SwapCorrectionVelocities()
        {
            Vector3 velocity = Velocity, rotation = Rotation;
            Velocity = CorrectionVelocity;
            Rotation = CorrectionRotation;
            CorrectionVelocity = velocity;
            CorrectionRotation = rotation;
        }

        internal void Integrate(float elapsed)
        {
            Vector3 centre = WorldCenterOfMass + (Velocity + CorrectionVelocity) * elapsed;
            Vector3 rotation = Rotation + CorrectionRotation;
            // Correction velocities move the body in this step only, then are zeroed so they never
            // carry into the next step.
            CorrectionVelocity = CorrectionRotation = Vector3.Zero;
            Matrix orientation = CollisionGroup.Orientation;
            // Turns by |rotation| × elapsed radians about the rotation's axis: a rotation of
            // (0,2,0) over 0.5 s turns 1 radian about Y. A zero rotation skips the turn and the
            // normalisation of a zero vector.
            float angle = rotation.Length() * elapsed;
            if (angle > 0.0f)
            {
                orientation *= Matrix.CreateFromAxisAngle(Vector3.Normalize(rotation), angle);
                // The round trip through a normalised quaternion clears the drift that repeated
                // matrix products build up.
                orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(Quaternion.CreateFromRotationMatrix(orientation)));
            }
            // Worked back from the moved centre of mass, so the body turns about its centre of
            // mass, not its group's origin.
            Vector3 position = centre - Vector3.TransformNormal(CenterOfMass, orientation);
            CollisionGroup.UpdateTransform(ref position, ref orientation);
        }
    }
}
