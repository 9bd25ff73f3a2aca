using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework
{
    /// <summary>
    /// Unit UV sphere of radius 1. Each ring has one extra seam vertex so U can reach 1 without
    /// wrapping back to 0.
    /// </summary>
    public class Sphere
    {
        private VertexPositionNormalTexture[] vertices;
        private int[] indices;

        public Sphere(int ringCount, int segmentCount)
        {
            // Example: with 8 rings and 16 segments there are 9 × 17 = 153 vertices.
            vertices = new VertexPositionNormalTexture[(ringCount + 1) * (segmentCount + 1)];
            // Six indices per slot on every ring except the last; the last ring only closes the
            // one above it.
            indices = new int[6 * ringCount * (segmentCount + 1)];

            float ringPhi = MathHelper.Pi / ringCount;
            float segmentTheta = MathHelper.TwoPi / segmentCount;

            int vertex = 0;
            int index = 0;
            for (int ring = 0; ring <= ringCount; ring++)
            {
                float r0 = (float)Math.Sin(ring * ringPhi);
                float y0 = (float)Math.Cos(ring * ringPhi);

                for (int segment = 0; segment <= segmentCount; segment++)
                {
                    float x0 = r0 * (float)Math.Sin(segment * segmentTheta);
                    float z0 = r0 * (float)Math.Cos(segment * segmentTheta);

                    Vector3 position = new Vector3(x0, y0, z0);
                    Vector3 normal = Vector3.Normalize(position);
                    Vector2 textureCoordinate = new Vector2((float)segment / segmentCount, (float)ring / ringCount);
                    vertices[vertex] = new VertexPositionNormalTexture(position, normal, textureCoordinate);

                    if (ring != ringCount)
                    {
                        // The vertex below is vertex + segmentCount + 1, since each row holds
                        // segmentCount + 1 vertices. Using vertex + segmentCount points one column
                        // to the left, so the first triangle is the lower half of the quad on the left;
                        // every quad is covered once, and the seam's extra triangles have no area.
                        indices[index++] = vertex + segmentCount;
                        indices[index++] = vertex;
                        indices[index++] = vertex + segmentCount + 1;
                        indices[index++] = vertex;
                        indices[index++] = vertex + 1;
                        indices[index++] = vertex + segmentCount + 1;
                    }

                    vertex++;
                }
            }
        }

        public VertexPositionNormalTexture[] Vertices => vertices;
        public int[] Indices => indices;
    }
}
