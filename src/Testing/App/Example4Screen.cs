using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    /// <summary>
    /// Bodies made of several shapes at offsets in one collision group, dropped onto a ground
    /// plane: bars with a sphere at each end, and corners of three bars.
    /// </summary>
    public class Example4Screen : ExampleScreen
    {
        private Texture2D planeTexture;
        private Quadrilateral quad;

        public Example4Screen(Game game)
            : base(game, "Example4")
        {
            quad = new Quadrilateral(Vector3.Zero, Vector3.Up, Vector3.Backward, 260, 260, 10, 10);
        }

        protected override void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture)
        {
            world.SetValue(Matrix.Identity);
            texture.SetValue(planeTexture);
            effect.CommitChanges();
            GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, quad.Vertices, 0, 4, quad.Indices, 0, 2);
        }

        protected override void Reset()
        {
            // Only the four player spheres come from the base reset.
            Reset(0, 4);

            Random random = new Random();
            for (int i = 0; i < 20; i++)
            {
                RigidBody rigidBody = new RigidBody();
                rigidBody.AngularDamping = 0.3f;
                if (i % 2 == 0)
                {
                    AddBox(rigidBody, new Vector3(5.0f, 2.0f, 2.0f), Vector3.Zero);
                    AddSphere(rigidBody, 2.0f, Vector3.Left * 6.0f);
                    AddSphere(rigidBody, 2.0f, Vector3.Right * 6.0f);
                }
                else
                {
                    AddBox(rigidBody, new Vector3(4.0f, 1.0f, 1.0f), Vector3.Right * 3.0f);
                    AddBox(rigidBody, new Vector3(1.0f, 4.0f, 1.0f), Vector3.Up * 3.0f);
                    AddBox(rigidBody, new Vector3(1.0f, 1.0f, 4.0f), Vector3.Backward * 3.0f);
                }
                rigidBody.CalculateMassProperties(1.0f);

                Vector3 position = random.NextVector3(-90.0f, 90.0f, 50.0f, 170.0f, -90.0f, 90.0f);
                Matrix orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f, 50.0f, 70.0f, -90.0f, 90.0f)));
                rigidBody.UpdateTransform(ref position, ref orientation);
                physics.RigidBodies.Add(rigidBody);
            }

            CollisionPlane plane = new CollisionPlane();
            plane.Normal = Vector3.UnitY;
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(plane);
            physics.CollisionSystem.CollisionGroups.Add(group);
        }

        protected override void LoadContent()
        {
            planeTexture = Game.GetContent().Load<Texture2D>(@".\Content\Textures\plane");
            base.LoadContent();
        }

        private void AddBox(RigidBody rigidBody, Vector3 extents, Vector3 offset)
        {
            CollisionBox box = new CollisionBox();
            box.Extents = extents;
            box.OffsetPosition = offset;
            rigidBody.CollisionGroup.CollisionShapes.Add(box);
            boxes.Add(box);
        }

        private void AddSphere(RigidBody rigidBody, float radius, Vector3 offset)
        {
            CollisionSphere sphere = new CollisionSphere();
            sphere.Radius = radius;
            sphere.OffsetPosition = offset;
            rigidBody.CollisionGroup.CollisionShapes.Add(sphere);
            spheres.Add(sphere);
        }
    }
}
