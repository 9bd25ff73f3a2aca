using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Oops.Xna.Framework.Physics;

namespace Oops.Xna.Framework.Testing.App
{
    #region Example2Screen Class

    public class Example2Screen : ExampleScreen
    {
        #region Construction

        public Example2Screen( Microsoft.Xna.Framework.Game game )
            : base( game, "Example2" )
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
            // Empty.
        }

        protected override void Reset()
        {
            // Reset(0, 200) creates no boxes and 200 spheres; the wall boxes are added
            // to the same list afterwards.
            Reset( 0, 200 );

            // Run the simulation at its normal speed.
            _physics.Speed = 1.0f;

            // Create a new collision group that will contain all of the collision shapes for the box.
            CollisionGroup group = new CollisionGroup();

            // Create a new collision box to represent the bottom of the box.
            CollisionBox shape = new CollisionBox();

            // Initialize the extents of the box and move the offset position down to form the bottom of the box.
            shape.Extents = new Vector3( 110.0f, 5.0f, 110.0f );
            // Each wall is 10 thick (extent 5) and offset 110 from the centre, forming a 220-wide
            // open-topped box.
            shape.OffsetPosition = Vector3.Down * 110.0f;

            // Add the box to the collision group.
            group.CollisionShapes.Add( shape );

            // Add the box to the set of boxes.
            _boxes.Add( shape );

            // Create a new collision box to represent the front of the box.
            shape = new CollisionBox();

            // Initialize the extents of the box and move the offset position forward to form the front of the box.
            shape.Extents = new Vector3( 110.0f, 110.0f, 5.0f );
            shape.OffsetPosition = Vector3.Forward * 110.0f;

            // Add the box to the collision group.
            group.CollisionShapes.Add( shape );

            // Add the box to the set of boxes.
            _boxes.Add( shape );

            // Create a new collision box to represent the back of the box.
            shape = new CollisionBox();

            // Initialize the extents of the box and move the offset position backward to form the back of the box.
            shape.Extents = new Vector3( 110.0f, 110.0f, 5.0f );
            shape.OffsetPosition = Vector3.Backward * 110.0f;

            // Add the box to the collision group.
            group.CollisionShapes.Add( shape );

            // Add the box to the set of boxes.
            _boxes.Add( shape );

            // Create a new collision box to represent the left side of the box.
            shape = new CollisionBox();

            // Initialize the extents of the box and move the offset position left to form the left side of the box.
            shape.Extents = new Vector3( 5.0f, 110.0f, 110.0f );
            shape.OffsetPosition = Vector3.Left * 110.0f;

            // Add the box to the collision group.
            group.CollisionShapes.Add( shape );

            // Add the box to the set of boxes.
            _boxes.Add( shape );

            // Create a new collision box to represent the right side of the box.
            shape = new CollisionBox();

            // Initialize the extents of the box and move the offset position right to form the right side of the box.
            shape.Extents = new Vector3( 5.0f, 110.0f, 110.0f );
            shape.OffsetPosition = Vector3.Right * 110.0f;

            // Add the box to the collision group.
            group.CollisionShapes.Add( shape );

            // Add the box to the set of boxes.
            _boxes.Add( shape );

            // Move the position of the collision group for the box down.
            Vector3 position = Vector3.Down * 150.0f;
            // The whole box group is moved 150 down, so its floor sits at about -260.
            group.UpdateTransform( ref position );

            // For each sphere in the collision system...
            for ( int i = 0; i < _spheres.Count; i++ )
            {
                // Initialize the radius of the next sphere.
                _spheres[ i ].Radius = 16;
            }

            // For each rigid body in the physics system...
            for ( int i = 0; i < _physics.RigidBodies.Count; i++ )
            {
                // Set the acceleration of the next rigid body to drag it down, which will have each of the spheres start sliding down the sides of the box.
                _physics.RigidBodies[ i ].Acceleration = Vector3.Down * 25.0f;

                // Initialize the mass properties of the next rigid body.
                _physics.RigidBodies[ i ].CalculateMassProperties( 1.0f );
            }

            // Add the collision group for the box to the collision system.
            _physics.CollisionSystem.CollisionGroups.Add( group );
        }

        #endregion Methods
    }

    #endregion Example2Screen Class
}
