/*
 * Shows bodies colliding with a small heightmap terrain. Reset builds an 8-by-8 heightmap and
 * wraps it in a collision mesh through a proxy that calls back into this screen via Size and
 * GetSample. The same scale, Y rotation and position are used for the drawn mesh's world matrix
 * and for the collision side, so the terrain you see and the terrain that collides line up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    #region Example9Screen Class

    public class Example9Screen : ExampleScreen, IHeightmapCollisionMeshCallback
    {
        #region Declarations

        private Texture2D texture;

        private Heightmap heightmap;

        private CollisionMesh mesh;

        /// <summary>
        /// The scale is applied both in DrawWorld's world matrix and through the proxy in Reset, so
        /// it is not part of the group transform.
        /// </summary>
        private Vector3 heightmapScale = Vector3.One * 30.0f;

        private Vector3 heightmapPosition = Vector3.Down * 20.0f;

        /// <summary>
        /// A rotation of -10 degrees about Y, shared by DrawWorld and the group transform in Reset.
        /// </summary>
        private Matrix heightmapOrientation = Matrix.CreateRotationY( MathHelper.ToRadians( -10.0f ) );

        #endregion Declarations

        #region Construction

        public Example9Screen( Microsoft.Xna.Framework.Game game )
            : base( game, "Example9" )
        {
            // Empty.
        }

        #endregion Construction

        #region Methods
        
        /// <summary>
        /// Draws objects from the simulated world.
        /// </summary>
        protected override void DrawWorld( Microsoft.Xna.Framework.Graphics.Effect effect, EffectParameter world, EffectParameter texture )
        {
            // Applies scale, then rotation, then translation, which is the same placement the
            // collision group gets.
            world.SetValue( Matrix.CreateScale( heightmapScale ) * heightmapOrientation * Matrix.CreateTranslation( heightmapPosition ) );

            texture.SetValue( this.texture );

            effect.CommitChanges();

            // Every vertex is drawn, and the triangle count is Indices.Length / 3 for a triangle
            // list.
            this.GraphicsDevice.DrawUserIndexedPrimitives( PrimitiveType.TriangleList,
                heightmap.Vertices, 0, heightmap.Vertices.Length,
                heightmap.Indices, 0, heightmap.Indices.Length / 3 );
        }

        protected override void Reset()
        {
            Reset( 25, 50 );

            // The heightmap must be assigned before the proxy is used, because Size and GetSample
            // read it.
            heightmap = new Heightmap( 8, 8 );

            mesh = new CollisionMesh( new HeightmapCollsionMeshProxy( this, heightmapScale ) );

            CollisionGroup group = new CollisionGroup();

            group.CollisionShapes.Add( mesh );

            Matrix orientation = heightmapOrientation;
            // Places the group at the same position and orientation that DrawWorld uses.
            group.UpdateTransform( ref heightmapPosition, ref orientation );

            _physics.CollisionSystem.CollisionGroups.Add( group );
        }

        protected override void LoadContent()
        {
            texture = this.Game.GetContent().Load< Texture2D >( @".\Content\Textures\plane" );

            base.LoadContent();
        }

        public Point Size
        {
            get { return new Point( heightmap.Width, heightmap.Depth ); }
        }

        public float GetSample( int x, int y )
        {
            // Vertices are stored row by row, so with Width 8 the sample (3, 2) reads vertex 3 + 2
            // * 8 = 19. The height returned is that vertex's unscaled Y.
            return heightmap.Vertices[ x + y * heightmap.Width ].Position.Y;
        }

        #endregion Methods
    }

    #endregion Example9Screen Class
}
