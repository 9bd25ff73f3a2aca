using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Steps the rigid bodies: forces, then contacts and constraints solved together, then the
    /// new positions. BeginUpdate starts a step for the frame's elapsed time, scaled by Speed, on a
    /// worker; EndUpdate waits for it, so bodies may only be touched between the two.
    /// </summary>
    public class PhysicsComponent : GameComponent
    {
        internal static readonly Vector3 Gravity = new Vector3(0.0f, -9.81f, 0.0f);

        private const int Iterations = 10;

        private ICollisionCallback callback;
        private List<Contact> contacts = new List<Contact>();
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

            contacts.Clear();
            CollisionSystem.DetectCollisions((shape0, shape1, normal, points) =>
            {
                if (callback != null && !callback.OnCollided(shape0, shape1, ref normal, points)) return;
                foreach (CollisionPoint point in points)
                    contacts.Add(new Contact(shape0, shape1, normal, point, elapsed));
            });

            foreach (Constraint constraint in Constraints)
                constraint.Prepare(elapsed);
            for (int i = 0; i < Iterations; i++)
            {
                foreach (Constraint constraint in Constraints)
                    constraint.Solve();
                foreach (Contact contact in contacts)
                    contact.Solve();
            }

            foreach (RigidBody body in RigidBodies)
                body.Integrate(elapsed);
        }
    }
}
