/*
 * Builds twenty compound bodies on each reset, alternating between two layouts, then adds the
 * ground plane from Example 1. Every shape is added to its body's collision group and also to the
 * screen's shared _boxes or _spheres list. Mass properties are worked out only after all of a
 * body's shapes are attached. The body is then placed at a random position and tilt before it
 * joins the physics system.
 */
using System;
using Microsoft.Xna.Framework;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    /// <summary>
    /// Bodies made of several shapes at offsets in one collision group, dropped onto the ground of
    /// Example 1: bars with a sphere at each end, and corners of three bars.
    /// </summary>
    public class Example4Screen : Example1Screen
    {
        public Example4Screen(Game game)
            : base(game, "Example4")
        {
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
                // Even values of i give a bar: a box with extents 5, 2, 2 and a radius 2 sphere
                // six units to each side of it. Odd values give three thin boxes, each offset 3
                // units along the axis it is long on.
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
                // This must come after the shapes are added so that the mass properties cover
                // every shape of the body.
                rigidBody.CalculateMassProperties(1.0f);

                // X and Z span -90 to 90, and the height runs from 50 up to 170, so bodies start
                // well above the plane.
                Vector3 position = random.NextVector3(-90.0f, 90.0f, 50.0f, 170.0f, -90.0f, 90.0f);
                // Angles are in degrees: pitch and roll lie between -90 and 90 and yaw between 50
                // and 70. The quaternion is normalized before it becomes a rotation matrix.
                Matrix orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f, 50.0f, 70.0f, -90.0f, 90.0f)));
                rigidBody.UpdateTransform(ref position, ref orientation);
                _physics.RigidBodies.Add(rigidBody);
            }

            AddPlane();
        }

        private void AddBox(RigidBody rigidBody, Vector3 extents, Vector3 offset)
        {
            CollisionBox box = new CollisionBox();
            box.Extents = extents;
            box.OffsetPosition = offset;
            rigidBody.CollisionGroup.CollisionShapes.Add(box);
            _boxes.Add(box);
        }

        private void AddSphere(RigidBody rigidBody, float radius, Vector3 offset)
        {
            CollisionSphere sphere = new CollisionSphere();
            sphere.Radius = radius;
            sphere.OffsetPosition = offset;
            rigidBody.CollisionGroup.CollisionShapes.Add(sphere);
            _spheres.Add(sphere);
        }
    }
}
