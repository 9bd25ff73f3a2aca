/*
 * Builds a cube two units wide centred on the origin as a non-indexed triangle list of 36
 * vertices, six faces of two triangles each. Each face's vertices carry that face's outward
 * normal, so edges shade hard, and texture coordinates that span the whole texture once per face.
 * The constructor fills the array once, and Vertices hands it out as is.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework
{
    public class Box
    {
        /// <summary>
        /// Laid out face by face in groups of six: top 0–5, bottom 6–11, front (+Z) 12–17, back
        /// (−Z) 18–23, left (−X) 24–29, right (+X) 30–35, so a draw call needs 12 primitives.
        /// </summary>
        private VertexPositionNormalTexture[] vertices;

        public Box()
        {
            // Each corner belongs to three faces but is repeated for each face in the array,
            // because each copy needs a different normal and texture coordinate.
            Vector3 interiorTopLeftFront = new Vector3(-1, 1, 1);
            Vector3 interiorTopRightFront = new Vector3(1, 1, 1);
            Vector3 interiorTopRightBack = new Vector3(1, 1, -1);
            Vector3 interiorTopLeftBack = new Vector3(-1, 1, -1);

            Vector3 interiorBottomLeftFront = new Vector3(-1, -1, 1);
            Vector3 interiorBottomRightFront = new Vector3(1, -1, 1);
            Vector3 interiorBottomRightBack = new Vector3(1, -1, -1);
            Vector3 interiorBottomLeftBack = new Vector3(-1, -1, -1);

            // v grows downwards, so a face's top corners take v = 0 and its bottom corners v = 1.
            Vector2 uvTopLeft = new Vector2(0, 0);
            Vector2 uvTopRight = new Vector2(1, 0);
            Vector2 uvBottomRight = new Vector2(1, 1);
            Vector2 uvBottomLeft = new Vector2(0, 1);

            Vector3 front = new Vector3(0, 0, 1);
            Vector3 back = new Vector3(0, 0, -1);
            Vector3 left = new Vector3(-1, 0, 0);
            Vector3 right = new Vector3(1, 0, 0);
            Vector3 top = new Vector3(0, 1, 0);
            Vector3 bottom = new Vector3(0, -1, 0);

            // Every one of the twelve triangles winds clockwise seen from outside the cube, the
            // side XNA's default CullCounterClockwiseFace mode keeps; the first top triangle, for
            // example, gives edges (2,0,0) and (0,0,2) from TopLeftBack, whose cross product
            // (0,−4,0) points into the cube.
            vertices = new VertexPositionNormalTexture[36];
            // Top and bottom faces use the Vector2 constants: on top, x maps to u and
            // back-to-front maps to v, so TopLeftBack is (0,0) and TopRightFront is (1,1).
            vertices[0] = new VertexPositionNormalTexture(interiorTopLeftBack, top, Vector2.Zero);
            vertices[1] = new VertexPositionNormalTexture(interiorTopRightBack, top, Vector2.UnitX); // TopRightBack.
            vertices[2] = new VertexPositionNormalTexture(interiorTopLeftFront, top, Vector2.UnitY); // TopLeftFront.
            vertices[3] = new VertexPositionNormalTexture(interiorTopRightBack, top, Vector2.UnitX); // TopRightBack.
            vertices[4] = new VertexPositionNormalTexture(interiorTopRightFront, top, Vector2.One); // TopRightFront.
            vertices[5] = new VertexPositionNormalTexture(interiorTopLeftFront, top, Vector2.UnitY); // TopLeftFront.

            vertices[6] = new VertexPositionNormalTexture(interiorBottomRightBack, bottom, Vector2.One);
            vertices[7] = new VertexPositionNormalTexture(interiorBottomLeftBack, bottom, Vector2.UnitY); // BottomLeftBack.
            vertices[8] = new VertexPositionNormalTexture(interiorBottomLeftFront, bottom, Vector2.Zero); // BottomLeftFront.
            vertices[9] = new VertexPositionNormalTexture(interiorBottomRightFront, bottom, Vector2.UnitX); // BottomRightFront.
            vertices[10] = new VertexPositionNormalTexture(interiorBottomRightBack, bottom, Vector2.One); // BottomRightBack.
            vertices[11] = new VertexPositionNormalTexture(interiorBottomLeftFront, bottom, Vector2.Zero); // BottomLeftFront.

            vertices[12] = new VertexPositionNormalTexture(interiorTopRightFront, front, uvTopRight);
            vertices[13] = new VertexPositionNormalTexture(interiorBottomLeftFront, front, uvBottomLeft); // BottomLeftFront.
            vertices[14] = new VertexPositionNormalTexture(interiorTopLeftFront, front, uvTopLeft); // TopLeftFront.
            vertices[15] = new VertexPositionNormalTexture(interiorTopRightFront, front, uvTopRight); // TopRightFront.
            vertices[16] = new VertexPositionNormalTexture(interiorBottomRightFront, front, uvBottomRight); // BottomRightFront.
            vertices[17] = new VertexPositionNormalTexture(interiorBottomLeftFront, front, uvBottomLeft); // BottomLeftFront.

            // Side faces put u = 0 on the viewer's left when seen from outside; seen from behind,
            // +X is on the left, so BottomRightBack takes uvBottomLeft and TopLeftBack takes
            // uvTopRight.
            vertices[18] = new VertexPositionNormalTexture(interiorBottomLeftBack, back, uvBottomRight);
            vertices[19] = new VertexPositionNormalTexture(interiorTopRightBack, back, uvTopLeft); // TopRightBack.
            vertices[20] = new VertexPositionNormalTexture(interiorTopLeftBack, back, uvTopRight); // TopLeftBack.
            vertices[21] = new VertexPositionNormalTexture(interiorBottomRightBack, back, uvBottomLeft); // BottomRightBack.
            vertices[22] = new VertexPositionNormalTexture(interiorTopRightBack, back, uvTopLeft); // TopRightBack.
            vertices[23] = new VertexPositionNormalTexture(interiorBottomLeftBack, back, uvBottomRight); // BottomLeftBack.

            vertices[24] = new VertexPositionNormalTexture(interiorBottomLeftFront, left, uvBottomRight);
            vertices[25] = new VertexPositionNormalTexture(interiorBottomLeftBack, left, uvBottomLeft); // BottomLeftBack.
            vertices[26] = new VertexPositionNormalTexture(interiorTopLeftFront, left, uvTopRight); // TopLeftFront.
            vertices[27] = new VertexPositionNormalTexture(interiorTopLeftFront, left, uvTopRight); // TopLeftFront.
            vertices[28] = new VertexPositionNormalTexture(interiorBottomLeftBack, left, uvBottomLeft); // BottomLeftBack.
            vertices[29] = new VertexPositionNormalTexture(interiorTopLeftBack, left, uvTopLeft); // TopLeftBack.

            vertices[30] = new VertexPositionNormalTexture(interiorBottomRightBack, right, uvBottomRight);
            vertices[31] = new VertexPositionNormalTexture(interiorBottomRightFront, right, uvBottomLeft); // BottomRightFront.
            vertices[32] = new VertexPositionNormalTexture(interiorTopRightFront, right, uvTopLeft); // TopRightFront.
            vertices[33] = new VertexPositionNormalTexture(interiorBottomRightBack, right, uvBottomRight); // BottomRightBack.
            vertices[34] = new VertexPositionNormalTexture(interiorTopRightFront, right, uvTopLeft); // TopRightFront.
            vertices[35] = new VertexPositionNormalTexture(interiorTopRightBack, right, uvTopRight); // TopRightBack.
        }

        /// <summary>
        /// Returns the internal array, not a copy, so changes made through it alter this box.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices => vertices;
    }
}
