using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Steps the rigid bodies: forces, then contacts and constraints solved together, then the
    /// new positions. BeginUpdate starts a step for the frame's elapsed time, scaled by Speed, on a
    /// worker; EndUpdate waits for it, so bodies may only be touched between the two. Two bodies
    /// joined by a constraint do not collide with each other.
    /// </summary>
    public class PhysicsComponent : GameComponent
    {
        internal static readonly Vector3 Gravity = new Vector3(0.0f, -9.81f, 0.0f);

        private const int Iterations = 20;
        private const float WarmStartDistance = 0.5f;

        private ICollisionCallback callback;
        private Dictionary<(CollisionShape, CollisionShape), List<Contact>> contacts = new Dictionary<(CollisionShape, CollisionShape), List<Contact>>();
        private Task step;

        public PhysicsComponent(Game game, CollisionSystem collisionSystem) : this(game, collisionSystem, null)
        {
        }

        public PhysicsComponent(Game game, CollisionSystem collisionSystem, ICollisionCallback callback) : base(game)
        {
            CollisionSystem = collisionSystem;
            this.callback = callback;
            RigidBodies = new PhysicsCollection<RigidBody>(
                body => CollisionSystem.CollisionGroups.Add(body.CollisionGroup),
                body =>
                {
                    CollisionSystem.CollisionGroups.Remove(body.CollisionGroup);
                    Constraints.RemoveAll(constraint => constraint.RigidBody0 == body || constraint.RigidBody1 == body);
                });
        }

        public Collection<RigidBody> RigidBodies { get; private set; }

        public CollisionSystem CollisionSystem { get; private set; }

        public List<Constraint> Constraints { get; } = new List<Constraint>();

        public float Speed { get; set; } = 1.0f;

        public void BeginUpdate(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds * Speed;
            step = Task.Run(() => Step(elapsed));
        }

        public void EndUpdate()
        {
            if (step != null) step.Wait();
        }

        internal void Step(float elapsed)
        {
            if (elapsed <= 0.0f) return;

            foreach (RigidBody body in RigidBodies)
                body.ApplyForces(elapsed);

            // Each contact starts from the last step's impulses at the same place between the
            // same two shapes.
            Dictionary<(CollisionShape, CollisionShape), List<Contact>> previousContacts = contacts;
            contacts = new Dictionary<(CollisionShape, CollisionShape), List<Contact>>();
            CollisionSystem.DetectCollisions((shape0, shape1, normal, points) =>
            {
                RigidBody body0 = shape0.CollisionGroup.RigidBody, body1 = shape1.CollisionGroup.RigidBody;
                if (Constraints.Exists(constraint => (constraint.RigidBody0 == body0 && constraint.RigidBody1 == body1) || (constraint.RigidBody0 == body1 && constraint.RigidBody1 == body0))) return;
                if (callback != null && !callback.OnCollided(shape0, shape1, ref normal, points)) return;
                previousContacts.TryGetValue((shape0, shape1), out List<Contact> previous);
                if (!contacts.TryGetValue((shape0, shape1), out List<Contact> pairContacts))
                    contacts.Add((shape0, shape1), pairContacts = new List<Contact>());
                foreach (CollisionPoint point in points)
                {
                    // A last contact starts one new contact at most, as a mesh's neighbouring
                    // triangles can touch at the same place.
                    Contact match = previous?.Find(contact => (contact.Position - point.Position).LengthSquared() < WarmStartDistance * WarmStartDistance);
                    previous?.Remove(match);
                    pairContacts.Add(new Contact(shape0, shape1, normal, point, elapsed, match));
                }
            });

            foreach (List<Contact> pairContacts in contacts.Values)
                foreach (Contact contact in pairContacts) contact.WarmStart();
            foreach (Constraint constraint in Constraints)
                constraint.Prepare(elapsed);
            for (int i = 0; i < Iterations; i++)
            {
                foreach (Constraint constraint in Constraints)
                    constraint.Solve();
                foreach (List<Contact> pairContacts in contacts.Values)
                    foreach (Contact contact in pairContacts) contact.Solve();
            }

            // The overlaps are worked off with velocities of their own, which move the bodies in
            // this step only and so add no energy.
            foreach (RigidBody body in RigidBodies)
                body.SwapCorrectionVelocities();
            for (int i = 0; i < Iterations; i++)
                foreach (List<Contact> pairContacts in contacts.Values)
                    foreach (Contact contact in pairContacts) contact.SolveCorrection();
            foreach (RigidBody body in RigidBodies)
                body.SwapCorrectionVelocities();

            foreach (RigidBody body in RigidBodies)
                body.Integrate(elapsed);
        }
    }
}
