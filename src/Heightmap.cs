/*
 * Builds a terrain grid of width × depth vertices with random heights, an index list that splits
 * each grid cell into two triangles, and smoothed per-vertex normals. The first pass places
 * vertices and writes indices. The second pass must come after it, because each normal reads
 * neighbour positions that all have to exist already.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework
{
    public class Heightmap
    {
        private int width;
        private int depth;
        private VertexPositionNormalTexture[] vertices;
        private int[] indices;

        public Heightmap(int width, int depth)
        {
            this.width = width;
            this.depth = depth;

            // The seed is only the millisecond part of the clock, 0–999, so heightmaps built
            // within the same millisecond get the same heights.
            Random randomNumberGenerator = new Random(DateTime.Now.Millisecond);

            vertices = new VertexPositionNormalTexture[width * depth];
            // One cell per pair of adjacent rows and columns, six indices per cell; a width or
            // depth of 1 yields no triangles.
            indices = new int[(width - 1) * (depth - 1) * 6];

            int index = 0;
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    float y = (float)randomNumberGenerator.NextDouble();

                    // Centring subtracts half the size rounded down: width 5 gives x from −2 to 2,
                    // width 4 gives −2 to 1.
                    vertices[x + z * width].Position = new Vector3(x - (width >> 1), y, z - (depth >> 1));
                    // u runs from −1 at the first column to −1/width at the last, e.g. −1, −0.75,
                    // −0.5, −0.25 for width 4; v does the same with depth.
                    vertices[x + z * width].TextureCoordinate = new Vector2((float)x / width - 1, (float)z / depth - 1);

                    if (x < width - 1 && z < depth - 1)
                    {
                        // Cell (x,z) gives triangles (x,z)-(x+1,z)-(x,z+1) and
                        // (x,z+1)-(x+1,z)-(x+1,z+1), both clockwise seen from above, sharing the
                        // diagonal from (x+1,z) to (x,z+1).
                        indices[index++] = x + (z * width);
                        indices[index++] = (x + 1) + (z * width);
                        indices[index++] = x + ((z + 1) * width);
                        indices[index++] = x + ((z + 1) * width);
                        indices[index++] = (x + 1) + (z * width);
                        indices[index++] = (x + 1) + ((z + 1) * width);
                    }
                }
            }

            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    index = (z * width) + x;

                    // At the border, clamping makes a missing neighbour equal the vertex itself or
                    // another neighbour, so the affected cross products are zero and only real
                    // triangles count; corner (0,0) keeps just the forward-right triangle.
                    int xLeft = MathExtension.Clamp(x - 1, 0, width - 1);
                    int xRight = MathExtension.Clamp(x + 1, 0, width - 1);
                    int zBack = MathExtension.Clamp(z - 1, 0, depth - 1);
                    int zForward = MathExtension.Clamp(z + 1, 0, depth - 1);

                    // These six are exactly the vertices the index pattern joins to (x,z), since
                    // every cell diagonal links a left-forward and right-back pair.
                    Vector3 vertexBack = vertices[zBack * width + x].Position;
                    Vector3 vertexLeft = vertices[z * width + xLeft].Position;
                    Vector3 vertexLeftForward = vertices[zForward * width + xLeft].Position;
                    Vector3 vertexForward = vertices[zForward * width + x].Position;
                    Vector3 vertexRight = vertices[z * width + xRight].Position;
                    Vector3 vertexRightBack = vertices[zBack * width + xRight].Position;
                    Vector3 edge1, edge2, normal;

                    // Consecutive edges around the fan give normals pointing up on flat ground
                    // (back (0,0,−1) × left (−1,0,0) = (0,1,0)), each with length twice its
                    // triangle's area, so larger triangles weigh more in the sum.
                    edge1 = vertexBack - vertices[index].Position;
                    edge2 = vertexLeft - vertices[index].Position;
                    // The neighbour variables are reused to hold each triangle's normal, so the
                    // last triangle reads the back neighbour again from the array.
                    Vector3.Cross(ref edge1, ref edge2, out vertexBack);

                    edge1 = vertexLeft - vertices[index].Position;
                    edge2 = vertexLeftForward - vertices[index].Position;
                    Vector3.Cross(ref edge1, ref edge2, out vertexLeft);

                    edge1 = vertexLeftForward - vertices[index].Position;
                    edge2 = vertexForward - vertices[index].Position;
                    Vector3.Cross(ref edge1, ref edge2, out vertexLeftForward);

                    edge1 = vertexForward - vertices[index].Position;
                    edge2 = vertexRight - vertices[index].Position;
                    Vector3.Cross(ref edge1, ref edge2, out vertexForward);

                    edge1 = vertexRight - vertices[index].Position;
                    edge2 = vertexRightBack - vertices[index].Position;
                    Vector3.Cross(ref edge1, ref edge2, out vertexRight);

                    edge1 = vertexRightBack - vertices[index].Position;
                    edge2 = vertices[zBack * width + x].Position - vertices[index].Position;
                    Vector3.Cross(ref edge1, ref edge2, out vertexRightBack);

                    normal = Vector3.Zero;
                    normal += vertexBack;
                    normal += vertexLeft;
                    normal += vertexLeftForward;
                    normal += vertexForward;
                    normal += vertexRight;
                    normal += vertexRightBack;

                    vertices[index].Normal = normal;
                    // Normalize works in place because an array element's field is a variable, not
                    // a copy.
                    vertices[index].Normal.Normalize();
                }
            }
        }

        public VertexPositionNormalTexture[] Vertices => vertices;
        public int[] Indices => indices;

        public int Width => width;
        public int Depth => depth;
    }
}
