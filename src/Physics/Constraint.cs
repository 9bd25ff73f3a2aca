namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// A joint between bodies, solved by the physics step with the contacts.
    /// </summary>
    public abstract class Constraint
    {
        public RigidBody RigidBody0 { get; set; }

        public RigidBody RigidBody1 { get; set; }

        internal abstract void Prepare(float elapsed);

        internal abstract void Solve();
    }
}
