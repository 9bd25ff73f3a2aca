/*
 * Copies the first part of the model's first mesh out as a flat triangle list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// The triangles of a model's first mesh part, read from its vertex and index buffers.
    /// </summary>
    public class ModelCollisionMeshProxy : ICollisionMeshProxy
    {
        private Model model;

        public ModelCollisionMeshProxy(Model model)
        {
            this.model = model;
        }

        public Vector3[] GetTriangles()
        {
            ModelMesh mesh = model.Meshes[0];
            ModelMeshPart part = mesh.MeshParts[0];
            // The vertex count is the buffer's byte size over the size of a
            // VertexPositionNormalTexture, so the buffer is read as that layout.
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[mesh.VertexBuffer.SizeInBytes / VertexPositionNormalTexture.SizeInBytes];
            // The indices are read as 16-bit values.
            short[] indices = new short[mesh.IndexBuffer.SizeInBytes / sizeof(short)];
            mesh.VertexBuffer.GetData(vertices);
            mesh.IndexBuffer.GetData(indices);

            Vector3[] triangles = new Vector3[part.PrimitiveCount * 3];
            for (int i = 0; i < triangles.Length; i++)
                triangles[i] = vertices[part.BaseVertex + indices[part.StartIndex + i]].Position;
            return triangles;
        }
    }
}
