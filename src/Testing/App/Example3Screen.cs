/*
 * Scene that stacks ten randomly sized boxes one above another over a ground plane. Reset rebuilds
 * the physics bodies. DrawWorld draws only the floor quad, using the texture that LoadContent
 * loads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    public class Example3Screen : ExampleScreen
    {
        private Texture2D planeTexture;
        private Quadrilateral quad;

        public Example3Screen(Game game)
            : base(game, "Example3")
        {
            quad = new Quadrilateral(Vector3.Zero, Vector3.Up, Vector3.Backward, 260, 260, 10, 10);
        }

        protected override void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture)
        {
            world.SetValue(Matrix.Identity);
            texture.SetValue(planeTexture);
            effect.CommitChanges();
            // Draws two triangles over the first four of the quadrilateral's vertices.
            GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, quad.Vertices, 0, 4, quad.Indices, 0, 2);
        }

        protected override void Reset()
        {
            // The base reset makes no boxes, only the four player spheres; the stack is built below.
            Reset(0, 4);

            Random randomNumberGenerator = new Random();
            int boxCount = 10;

            Vector3 position = Vector3.Zero;
            Vector3 halfExtents = Vector3.Zero;
            
            for (int i = 0; i < boxCount; i++)
            {
                CollisionBox box = new CollisionBox();
                box.Extents = randomNumberGenerator.NextVector3(2.0f, 7.0f);
                box.StaticFriction = 0.5f;
                box.DynamicFriction = 0.5f;
                box.Restitution = 0.6f;

                RigidBody rigidBody = new RigidBody();
                rigidBody.CollisionGroup.CollisionShapes.Add(box);
                rigidBody.CalculateMassProperties(1.0f);

                // Each box is raised above the previous one by the sum of both boxes' Extents.Y
                // plus 2. For Extents.Y of 3 then 4, the centres land at y = 5 and y = 5 + 3 + 4 +
                // 2 = 14. The first box starts from zero position and zero extents.
                Vector3 translation = new Vector3(0.0f, position.Y + halfExtents.Y + box.Extents.Y + 2.0f, 0.0f);
                // The yaw, i × 3.5 × float.Epsilon, is so tiny that the boxes are in effect
                // unrotated.
                Matrix orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(Quaternion.CreateFromYawPitchRoll(float.Epsilon * (i * 3.5f), 0.0f, 0.0f)));
                rigidBody.UpdateTransform(ref translation, ref orientation);

                _boxes.Add(box);
                _physics.RigidBodies.Add(rigidBody);

                // The position read back after UpdateTransform sets the next box's height.
                position = rigidBody.Position;
                halfExtents = box.Extents;
            }

            // The ground plane goes into its own collision group with no rigid body attached, with
            // its normal facing up.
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
