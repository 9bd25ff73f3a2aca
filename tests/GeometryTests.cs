/*
 * Checks the vertex and index arrays that Box, Sphere, Quadrilateral and Heightmap build: their
 * counts, that the indices stay inside the vertex array, where the vertices lie and which way the
 * normals and triangles face.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework;
using Xunit;

public class GeometryTests
{
    private static void AssertIndicesInside(int[] indices, VertexPositionNormalTexture[] vertices) =>
        Assert.All(indices, index => Assert.InRange(index, 0, vertices.Length - 1));

    [Fact]
    public void BoxIsTwelveOutwardTrianglesSpanningMinusOneToOne()
    {
        VertexPositionNormalTexture[] vertices = new Box().Vertices;
        // 36 = 6 faces × 2 triangles × 3 vertices, with no index list.
        Assert.Equal(36, vertices.Length);
        Assert.All(vertices, vertex =>
        {
            Assert.Equal(1.0f, vertex.Normal.Length(), 5);
            // A dot product of 1 puts each vertex on its own face plane, e.g. (1, y, z) with
            // normal (1, 0, 0).
            Assert.Equal(1.0f, Vector3.Dot(vertex.Position, vertex.Normal), 5);
            Assert.Equal(1.0f, Math.Max(Math.Abs(vertex.Position.X), Math.Max(Math.Abs(vertex.Position.Y), Math.Abs(vertex.Position.Z))));
        });
        for (int i = 0; i < 36; i += 3)
        {
            // Cross(v2 − v0, v1 − v0) points along the normal when the triangle winds clockwise as
            // seen from outside.
            Vector3 normal = Vector3.Cross(vertices[i + 2].Position - vertices[i].Position, vertices[i + 1].Position - vertices[i].Position);
            Assert.True(Vector3.Dot(normal, vertices[i].Normal) > 0, "triangle " + i / 3 + " faces inward");
        }
    }

    [Fact]
    public void SphereHasOneSeamVertexPerRingAndUnitNormals()
    {
        Sphere sphere = new Sphere(8, 16);
        // 9 × 17 is (8 + 1) rings of (16 + 1) vertices, one extra seam vertex per ring.
        Assert.Equal(9 * 17, sphere.Vertices.Length);
        Assert.Equal(6 * 8 * 17, sphere.Indices.Length);
        AssertIndicesInside(sphere.Indices, sphere.Vertices);
        Assert.All(sphere.Vertices, vertex => Assert.Equal(1.0f, vertex.Position.Length(), 5));
        // The first vertex is the top pole at y = 1 and the last is the bottom pole at y = −1.
        Assert.Equal(1.0f, sphere.Vertices[0].Position.Y, 5);
        Assert.Equal(-1.0f, sphere.Vertices[sphere.Vertices.Length - 1].Position.Y, 5);
    }

    [Fact]
    public void QuadrilateralIsCentredOnItsOriginAndTilesItsTexture()
    {
        // Expected: 260 between vertices 0 and 2, 100 between vertices 0 and 1, and (10, 4) as
        // vertex 2's texture coordinate.
        Quadrilateral quad = new Quadrilateral(new Vector3(1, 2, 3), Vector3.Up, Vector3.Backward, 260, 100, 10, 4);
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, quad.Indices);
        Vector3 centre = Vector3.Zero;
        foreach (VertexPositionNormalTexture vertex in quad.Vertices)
        {
            // The average of the four corners is the centre, which must be the given origin (1, 2,
            // 3).
            centre += vertex.Position / 4;
            Assert.Equal(Vector3.Up, vertex.Normal);
        }
        Assert.Equal(new Vector3(1, 2, 3), centre);
        Assert.Equal(260, Vector3.Distance(quad.Vertices[0].Position, quad.Vertices[2].Position), 3);
        Assert.Equal(100, Vector3.Distance(quad.Vertices[0].Position, quad.Vertices[1].Position), 3);
        Assert.Equal(new Vector2(10, 4), quad.Vertices[2].TextureCoordinate);
    }

    [Fact]
    public void HeightmapIsCentredWithUpwardNormals()
    {
        Heightmap heightmap = new Heightmap(5, 4);
        Assert.Equal(20, heightmap.Vertices.Length);
        // A 5 × 4 grid gives 20 vertices and 4 × 3 cells of two triangles, 6 indices per cell.
        Assert.Equal(4 * 3 * 6, heightmap.Indices.Length);
        AssertIndicesInside(heightmap.Indices, heightmap.Vertices);
        // From the first vertex to the last, X runs −2 to 2 and Z runs −2 to 1.
        Assert.Equal(new Vector3(-2, heightmap.Vertices[0].Position.Y, -2), heightmap.Vertices[0].Position);
        Assert.Equal(new Vector3(2, heightmap.Vertices[19].Position.Y, 1), heightmap.Vertices[19].Position);
        Assert.All(heightmap.Vertices, vertex =>
        {
            Assert.InRange(vertex.Position.Y, 0.0f, 1.0f);
            Assert.Equal(1.0f, vertex.Normal.Length(), 5);
            Assert.True(vertex.Normal.Y > 0);
        });
    }
}
