/*
 * Lets the cursor pick physics objects over a textured ground. Each Update projects the cursor
 * into a world-space ray and tests it against the collision system, storing the hit group or null.
 * DrawShape then tints every shape of that group red and all others white. Reset registers an
 * upward-facing collision plane in its own group, and DrawWorld draws that plane's shape followed
 * by a 260-by-260 textured quad at the origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Oops.Xna.Framework.Graphics;
using Oops.Xna.Framework.Input;
using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    #region Example5Screen Class

    public class Example5Screen : ExampleScreen
    {
        #region Declarations

        /// <summary>
        /// The cursor is added to this screen's Components in the constructor, and its TextureName
        /// is set in Initialize before base.Initialize runs.
        /// </summary>
        private CursorComponent cursor;

        private Texture2D planeTexture;

        private Quadrilateral quad;
        
        private CollisionPlane plane;

        /// <summary>
        /// Holds the group hit by the cursor ray in the latest Update, or null when the ray hits
        /// nothing; DrawShape compares each shape's group against it.
        /// </summary>
        private CollisionGroup selectedCollisionGroup;

        #endregion Declarations

        #region Construction

        public Example5Screen( Microsoft.Xna.Framework.Game game )
            : base( game, "Example5" )
        {
            cursor = new CursorComponent( this.Game );
            this.Components.Add( cursor );

            // The quad is centred at the world origin, faces up, and has its texture repeated 10
            // times along each edge.
            quad = new Quadrilateral( Vector3.Zero, Vector3.Up, Vector3.Backward, 260.0f, 260.0f, 10, 10 );
        }

        #endregion Construction

        #region Methods

        protected override void DrawShape( Microsoft.Xna.Framework.Graphics.Effect effect, CollisionShape collisionShape )
        {
            // DiffuseColor is set before base.DrawShape so that the colour applies to this shape's
            // draw.
            if ( selectedCollisionGroup == collisionShape.CollisionGroup )
            {
                effect.Parameters[ "DiffuseColor" ].SetValue( Color.Red.ToVector3() );
            }
            else
            {
                effect.Parameters[ "DiffuseColor" ].SetValue( Color.White.ToVector3() );
            }

            base.DrawShape( effect, collisionShape );
        }

        /// <summary>
        /// Draws objects from the simulated world.
        /// </summary>
        protected override void DrawWorld( Microsoft.Xna.Framework.Graphics.Effect effect, EffectParameter world, EffectParameter texture )
        {
            // Identity is used because the quad's vertices were built directly in world
            // coordinates around Vector3.Zero.
            world.SetValue( Matrix.Identity );

            texture.SetValue( planeTexture );

            DrawShape( effect, plane );

            effect.CommitChanges();

            // Draws 4 vertices from index 0 and 2 triangles from the quad's 6 indices.
            this.GraphicsDevice.DrawUserIndexedPrimitives( PrimitiveType.TriangleList,
                quad.Vertices, 0, 4,
                quad.Indices, 0, 2 );
        }

        protected override void Reset()
        {
            Reset( 50, 150 );

            plane = new CollisionPlane();

            // UnitY makes the collision plane face up, matching the drawn quad's normal.
            plane.Normal = Vector3.UnitY;

            CollisionGroup collisionGroup = new CollisionGroup();

            collisionGroup.CollisionShapes.Add( plane );

            // Only groups added to CollisionGroups take part in the collision system, including
            // the ray test in Update.
            _physics.CollisionSystem.CollisionGroups.Add( collisionGroup );
        }

        protected override void LoadContent()
        {
            planeTexture = this.Game.GetContent().Load< Texture2D >( @".\Content\Textures\plane" );

            base.LoadContent();
        }

        public override void Initialize()
        {
            cursor.TextureName = @".\Content\Textures\cursor";

            base.Initialize();
        }

        public override void Update( GameTime gameTime )
        {
            Vector3 p1, p2;

            // Converts the cursor's screen position into two world points that define the pick
            // ray.
            _viewpoint.ActiveCamera.Project( cursor.Position, out p1, out p2 );

            CollisionRay ray = new CollisionRay( p1, p2 );

            CollisionGroup group;
            float distance;

            // p1 and p2 are reused here as out targets; only the returned group is kept.
            if ( _physics.CollisionSystem.IntersectsWith( ref ray, null, out group, out p1, out p2, out distance ) )
            {
                selectedCollisionGroup = group;
            }
            else
            {
                selectedCollisionGroup = null;
            }

            base.Update( gameTime );
        }

        #endregion Methods
    }

    #endregion Example5Screen Class
}
