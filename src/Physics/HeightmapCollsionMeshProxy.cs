using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    /// <summary>
    /// Gives a heightmap's width and depth, as X and Y, and its height at each sample.
    /// </summary>
    public interface IHeightmapCollisionMeshCallback
    {
        Point Size { get; }

        float GetSample(int x, int y);
    }

    /// <summary>
    /// The triangles of a heightmap where Heightmap draws them: samples one unit apart, centred on
    /// the origin, two triangles a cell, all scaled.
    /// </summary>
    public class HeightmapCollsionMeshProxy : ICollisionMeshProxy
    {
        private IHeightmapCollisionMeshCallback callback;
        private Vector3 scale;

        public HeightmapCollsionMeshProxy(IHeightmapCollisionMeshCallback callback, Vector3 scale)
        {
            this.callback = callback;
            this.scale = scale;
        }

        public Vector3[] GetTriangles()
        {
            Point size = callback.Size;
            List<Vector3> triangles = new List<Vector3>();
            for (int y = 0; y < size.Y - 1; y++)
            {
                for (int x = 0; x < size.X - 1; x++)
                {
                    Vector3 vertex = GetVertex(x, y, size), right = GetVertex(x + 1, y, size);
                    Vector3 forward = GetVertex(x, y + 1, size), rightForward = GetVertex(x + 1, y + 1, size);
                    triangles.AddRange(new[] { vertex, right, forward, forward, right, rightForward });
                }
            }
            return triangles.ToArray();
        }

        private Vector3 GetVertex(int x, int y, Point size)
        {
            return new Vector3(x - (size.X >> 1), callback.GetSample(x, y), y - (size.Y >> 1)) * scale;
        }
    }
}
