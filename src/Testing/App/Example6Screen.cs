/*
 * Scene that joins its spheres and its boxes in pairs over a ground plane and draws a textured
 * floor quad. Spheres are joined with point-to-point constraints and boxes with hinge constraints.
 * Reset lets the base create the bodies first. It then moves the second body of each pair beside
 * the first so that the two anchor points meet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    public class Example6Screen : ExampleScreen
    {
        private Texture2D planeTexture;
        private Quadrilateral quad;

        public Example6Screen(Game game) :
            base(game, "Example6")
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
            Reset(50, 50);

            CollisionPlane plane = new CollisionPlane();
            plane.Normal = Vector3.UnitY;
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(plane);
            _physics.CollisionSystem.CollisionGroups.Add(group);

            // Pairs neighbours (0,1), (2,3) and so on; an odd count would read past the end of the
            // list on the last pass.
            for (int i = 0; i < _spheres.Count; i += 2)
            {
                PointToPointConstraint constraint = new PointToPointConstraint();
                constraint.RigidBody0 = _spheres[i].CollisionGroup.RigidBody;
                // Anchors sit 0.7 outside each surface along X: on the +X side of the first sphere
                // and the −X side of the second.
                constraint.RelativePosition0 = Vector3.Right * (_spheres[i].Radius + 0.7f);
                constraint.RigidBody1 = _spheres[i + 1].CollisionGroup.RigidBody;
                constraint.RelativePosition1 = Vector3.Left * (_spheres[i + 1].Radius + 0.7f);
                constraint.Tolerance = 1.0f;
                constraint.Timescale = 5.0f;

                // The second body is placed along +X by both radii plus 1.4, which makes the
                // anchors coincide when both bodies are unrotated. Radii 1 and 2 put anchor 0 at
                // +1.7 and body 1 at +4.4, whose anchor lies at 4.4 − 2.7 = 1.7.
                Vector3 position = constraint.RigidBody0.Position + Vector3.Right * (_spheres[i].Radius + _spheres[i + 1].Radius + 1.4f);
                constraint.RigidBody1.UpdateTransform(ref position);
                _physics.Constraints.Add(constraint);
            }

            // Boxes are paired the same way, with Extents.X in place of the radius; an odd box
            // count would also overrun.
            for (int i = 0; i < _boxes.Count; i += 2)
            {
                HingeConstraint constraint = new HingeConstraint();
                constraint.RigidBody0 = _boxes[i].CollisionGroup.RigidBody;
                constraint.RelativePosition0 = Vector3.Right * (_boxes[i].Extents.X + 0.7f);
                constraint.RigidBody1 = _boxes[i + 1].CollisionGroup.RigidBody;
                constraint.RelativePosition1 = Vector3.Left * (_boxes[i + 1].Extents.X + 0.7f);

                Vector3 position = constraint.RigidBody0.Position + Vector3.Right * (_boxes[i].Extents.X + _boxes[i + 1].Extents.X + 1.4f);
                constraint.RigidBody1.UpdateTransform(ref position);
                _physics.Constraints.Add(constraint);
            }
        }

        protected override void LoadContent()
        {
            planeTexture = Game.GetContent().Load<Texture2D>(@".\Content\Textures\plane");
            base.LoadContent();
        }
    }
}
