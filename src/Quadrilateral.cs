/*
 * Builds a flat rectangle centred on an origin and facing a given normal, as four textured
 * vertices plus six indices that form two triangles for an indexed triangle list. The constructor
 * fills both arrays once, and the properties return those same arrays.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework
{
    public struct Quadrilateral
    {
        private VertexPositionNormalTexture[] vertices;

        private int[] indices;

        public Quadrilateral( Vector3 origin, Vector3 normal, Vector3 up, float width, float height, int repeatX, int repeatY )
        {
            vertices = new VertexPositionNormalTexture[ 4 ];
            indices = new int[ 6 ];

            normal.Normalize();
            up.Normalize();

            // side is normal × up; for example, normal Up and up Backward give Right, so a
            // 260-wide quad spans x from -130 to 130.
            Vector3 side = Vector3.Cross( normal, up );

            Vector3 halfUp = up * height * 0.5f + origin;

            // setup the vertex array
            vertices[ 0 ].Position = halfUp + side * width * 0.5f - up * height;
            vertices[ 0 ].Normal = normal;
            // V runs from 0 on the top edge to repeatY on the bottom edge, and U runs from 0 on
            // the +side edge to repeatX on the -side edge.
            vertices[ 0 ].TextureCoordinate = new Vector2( 0, repeatY );

            vertices[ 1 ].Position = halfUp + side * width * 0.5f;
            vertices[ 1 ].Normal = normal;
            vertices[ 1 ].TextureCoordinate = new Vector2( 0, 0 );

            vertices[ 2 ].Position = halfUp - side * width * 0.5f - up * height;
            vertices[ 2 ].Normal = normal;
            vertices[ 2 ].TextureCoordinate = new Vector2( repeatX, repeatY );

            vertices[ 3 ].Position = halfUp - side * width * 0.5f;
            vertices[ 3 ].Normal = normal;
            vertices[ 3 ].TextureCoordinate = new Vector2( repeatX, 0 );

            // setup the index array
            indices[ 0 ] = 0;
            // The triangles (0,1,2) and (2,1,3) share the diagonal from vertex 1 (top, +side) to
            // vertex 2 (bottom, -side).
            indices[ 1 ] = 1;
            indices[ 2 ] = 2;
            indices[ 3 ] = 2;
            indices[ 4 ] = 1;
            indices[ 5 ] = 3;
        }

        public VertexPositionNormalTexture[] Vertices
        {
            get { return vertices; }
        }

        public int[] Indices
        {
            get { return indices; }
        }
    }
}
