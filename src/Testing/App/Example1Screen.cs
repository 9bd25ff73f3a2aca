/*
 * A physics example screen that adds an upward-facing collision plane after the base reset and
 * draws one textured floor quad at the origin. The quad is built once in the constructor. Its
 * texture is loaded in LoadContent and set on the effect each time the world is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    /// <summary>
    /// Boxes and spheres dropped from a random height onto a ground plane.
    /// </summary>
    public class Example1Screen : ExampleScreen
    {
        private Texture2D planeTexture;
        private Quadrilateral quad;

        public Example1Screen(Game game)
            : this(game, "Example1")
        {
        }

        protected Example1Screen(Game game, string name)
            : base(game, name)
        {
            quad = new Quadrilateral(Vector3.Zero, Vector3.Up, Vector3.Backward, 260, 260, 10, 10);
        }

        protected override void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture)
        {
            world.SetValue(Matrix.Identity);
            texture.SetValue(planeTexture);
            // In XNA, parameter values changed inside an effect pass reach the device only after
            // CommitChanges, so the world matrix and texture set above need it before the draw.
            effect.CommitChanges();
            GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, quad.Vertices, 0, 4, quad.Indices, 0, 2);
        }

        protected override void Reset()
        {
            Reset(25, 50);
            AddPlane();
        }

        /// <summary>
        /// The ground plane under the floor quad.
        /// </summary>
        protected void AddPlane()
        {
            // The plane's shape sits in a collision group of its own, added straight to the
            // collision system rather than through a rigid body; subclasses call this after their
            // own bodies are made.
            CollisionPlane plane = new CollisionPlane();
            plane.Normal = Vector3.UnitY;
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(plane);
            _physics.CollisionSystem.CollisionGroups.Add(group);
        }

        protected override void LoadContent()
        {
            planeTexture = Game.GetContent().Load<Texture2D>(@".\Content\Textures\plane");
            base.LoadContent();
        }
    }
}
