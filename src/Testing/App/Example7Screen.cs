/*
 * Scene that loads a model, draws it as tilted ground, and builds a collision mesh from the same
 * model. Drawing and collision share meshPosition and meshOrientation (50 units down, rolled −10°
 * about Z), so changing either field moves both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    public class Example7Screen : ExampleScreen
    {
        private Texture2D texture;
        private Model model;
        private CollisionMesh mesh;
        private Vector3 meshPosition = Vector3.Down * 50.0f;
        private Matrix meshOrientation = Matrix.CreateRotationZ(MathHelper.ToRadians(-10));

        public Example7Screen(Game game) : base(game, "Example7")
        {
        }

        protected override void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture)
        {
            // Only the first part of the first mesh is bound and drawn.
            var mesh = model.Meshes[0];
            var part = mesh.MeshParts[0];
            GraphicsDevice.VertexDeclaration = part.VertexDeclaration;
            GraphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
            GraphicsDevice.Indices = mesh.IndexBuffer;

            // Rotation comes before translation, matching the transform given to the collision
            // group in Reset.
            world.SetValue(meshOrientation * Matrix.CreateTranslation(meshPosition));
            texture.SetValue(this.texture);
            effect.CommitChanges();
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
        }

        protected override void Reset()
        {
            Reset(25, 50);

            // Reads model, so LoadContent must have loaded it before Reset runs.
            mesh = new CollisionMesh(new ModelCollisionMeshProxy(model));
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(mesh);
            Matrix orientation = meshOrientation;
            group.UpdateTransform(ref meshPosition, ref orientation);
            _physics.CollisionSystem.CollisionGroups.Add(group);
        }

        protected override void LoadContent()
        {
            texture = Game.GetContent().Load<Texture2D>(@".\Content\Textures\plane");
            model = Game.GetContent().Load<Model>(@".\Content\Models\example7");
            base.LoadContent();
        }
    }
}
