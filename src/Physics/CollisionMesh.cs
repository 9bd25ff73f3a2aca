using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Supplies the triangles of a collision mesh, three vertices a triangle, in the mesh's frame.
    /// </summary>
    public interface ICollisionMeshProxy
    {
        Vector3[] GetTriangles();
    }

    /// <summary>
    /// A static shape of triangles, solid on the side that a triangle faces: the side from which
    /// its vertices run clockwise, as the graphics device culls.
    /// </summary>
    public class CollisionMesh : CollisionShape
    {
        private Vector3[] localVertices;

        public CollisionMesh(ICollisionMeshProxy proxy)
        {
            localVertices = proxy.GetTriangles();
            Vertices = new Vector3[localVertices.Length];
            Normals = new Vector3[localVertices.Length / 3];
        }

        internal Vector3[] Vertices { get; private set; }

        internal Vector3[] Normals { get; private set; }

        internal override void UpdateBoundingBox()
        {
            Matrix world = Orientation * Matrix.CreateTranslation(Position);
            BoundingBox bounds = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i] = Vector3.Transform(localVertices[i], world);
                bounds.Min = Vector3.Min(bounds.Min, Vertices[i]);
                bounds.Max = Vector3.Max(bounds.Max, Vertices[i]);
            }
            for (int i = 0; i < Normals.Length; i++)
                Normals[i] = Vector3.Normalize(Vector3.Cross(Vertices[i * 3 + 2] - Vertices[i * 3], Vertices[i * 3 + 1] - Vertices[i * 3]));
            BoundingBox = bounds;
        }

        internal override float CalculateMass(float density, out Vector3 inertia)
        {
            inertia = Vector3.Zero;
            return 0.0f;
        }

        internal override bool Intersects(ref CollisionRay ray, out float fraction, out Vector3 normal)
        {
            fraction = float.MaxValue;
            normal = Vector3.Zero;
            for (int i = 0; i < Normals.Length; i++)
            {
                // Moller-Trumbore: the hit's barycentric coordinates and its fraction of the ray.
                Vector3 a = Vertices[i * 3], edge1 = Vertices[i * 3 + 1] - a, edge2 = Vertices[i * 3 + 2] - a;
                Vector3 p = Vector3.Cross(ray.Vector, edge2);
                float determinant = Vector3.Dot(edge1, p);
                if (determinant > -CollisionFunctions.Epsilon && determinant < CollisionFunctions.Epsilon) continue;
                Vector3 s = ray.Position - a, q = Vector3.Cross(s, edge1);
                float u = Vector3.Dot(s, p) / determinant, v = Vector3.Dot(ray.Vector, q) / determinant, t = Vector3.Dot(edge2, q) / determinant;
                if (u >= 0.0f && v >= 0.0f && u + v <= 1.0f && t >= 0.0f && t <= 1.0f && t < fraction)
                {
                    fraction = t;
                    normal = Normals[i];
                }
            }
            return fraction <= 1.0f;
        }
    }
}
