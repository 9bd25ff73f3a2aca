using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Input;
using Oops.Xna.Framework.Physics;
using Oops.Xna.Framework.Physics.CollisionSystems;
using Oops.Xna.Framework.Viewpoint;
using Oops.Xna.Framework.Viewpoint.Cameras;

namespace Oops.Xna.Framework.Testing.App {
    /// <summary>
    /// The MainMenuScreen class implements the Main Menu screen that
    /// appears when the Testing.App is loaded. It allows the user to pick
    /// an example to view. This screen also shows how to use the
    /// Oops.Xna.Framework.Physics to test collision detection by
    /// demonstrating the collision of a set of boxes and spheres upon
    /// a plane.
    /// </summary>
    public class MainMenuScreen : GameScreen, ICollisionCallback {
        /// <summary>
        /// An enum used to describe the states of the main menu screen.
        /// </summary>
        private enum MenuState {
            Blank,
            None,
            Main,
            CollisionWithPlane,
            BoxofBalls,
            StackedBoxes,
            CompositeShapes,
            Picking,
            Constraints,
            CollisionWithModelMesh,
            Animation,
            CollisionWithHeightmap,
            Exit
        }

        //The time before the MainMenu displays the menu
        static TimeSpan BlankTime = TimeSpan.FromSeconds(5d);
        
        //The current StateMenu
        private MenuState state;
        
        //The viewpoint used to render the view of the main menu
        private ViewpointComponent viewpoint;

        //The physics system that is used to detect collision between
        //objects.
        private PhysicsComponent physics;

        /// <summary>
        /// There are fifteen of each shape type. Draw and OnCollided work on these same instances,
        /// which InitializeCollisionShapes fills in.
        /// </summary>
        private CollisionSphere[] spheres = new CollisionSphere[15];
        private CollisionBox[] boxes = new CollisionBox[15];
        private CollisionPlane plane = new CollisionPlane();

        /// <summary>
        /// Sphere and Box are unit meshes. Draw scales them per shape by radius or extents.
        /// </summary>
        private Sphere sphere = new Sphere(10, 16);
        private Box box = new Box();

        private Random random;

        //The sphere texture used by the effect to render the spheres
        private Texture2D sphereTexture;

        //The box texture used by the effect to render the boxes
        private Texture2D boxTexture;

        //The effect used to render the figures from each demo
        private BasicEffect basicEffect;

        //The vertex declaration for the vertices used in the figures.
        private VertexDeclaration vertexDeclaration;

        //The wave bank that contains the music
        private WaveBank waveBank;

        //The sound bank that contains the various sounds
        private SoundBank soundBank;

        //The cue that is used to replay the music
        private Cue musicCue;

        /// <summary>
        /// Initializes a new instance of Main Menu Screen.
        /// </summary>
        /// <param name="game">The game that this screen is going to be
        /// attached to.</param>
        public MainMenuScreen(Game game)
            : base(game, "MainMenu") {
            //Create the viewpoint  and physics component;
            // The default viewpoint uses a fixed
            // camera which cannot be manupulated by the user.
            this.viewpoint = new ViewpointComponent(this.Game);
            // This screen passes itself as the collision callback, so every contact goes through
            // OnCollided.
            this.physics = new PhysicsComponent(this.Game, new SimpleCollisionSystem(), this);

            //Add the viewpoint and the physics component to the list of
            //components for this screen.
            this.Components.Add(this.viewpoint);
            this.Components.Add(this.physics);
        }

        /// <summary>
        /// This method is called whenever the screen is entered. Overriding
        /// this method allows classes that deritve from the GameScreen
        /// class to perform initialization that requires a GameTime or
        /// GameState.
        /// </summary>
        /// <param name="gameTime">Provide a ineheritor of GameScreen
        /// with the current GameTime..</param>
        /// <param name="previousScreen">The GameScreen that is being
        /// removed and is the screen that initiated the transition.
        /// </param>
        public override void Enter(GameTime gameTime, ref GameScreen previousScreen) {
            // Enter runs again each time a prompt or demo returns here, so a new cue is fetched
            // only when none exists or the last one has stopped. A music track that is still
            // playing carries on instead of restarting from the beginning.
            if (musicCue == null || !musicCue.IsPlaying) {
                if (musicCue != null) musicCue.Dispose();
                musicCue = soundBank.GetCue("music");
                musicCue.Play();
            }
            // The previous screen is cleared before the base call. Whatever the base class does
            // with it, it gets null here, so the screen being left receives no handling from this
            // path.
            previousScreen = null;
            base.Enter(gameTime, ref previousScreen);
        }

        /// <summary>
        /// Enables a GameScreen subclass to indicate if a transition is
        /// in progress. This is often overridden to use new animations,
        /// audio or effects in a GameScreen.
        /// </summary>
        /// <param name="gameTime">Provide a ineheritor of GameScreen
        /// with the current GameTime..</param>
        /// <param name="newScreen">The GameScreen that is being entered
        /// and is the screen that initiated the transition.</param>
        public override bool GetTransition(GameTime gameTime, ref GameScreen newScreen) {
            //Get the transition state.
            if (this.GameStateService.CurrentScreen == this) {
                //Get the prompt screen from the list of services.
                PromptScreen prompt =
                    this.GameStateService.Screens["Prompt"] as PromptScreen;

                // Each state configures the shared "Prompt" screen and hands it back as the next
                // screen. The None and Blank states do not match any case, so newScreen stays as
                // passed in while the method still returns true.
                switch (this.state) {
                    case MenuState.Main:
                        //Configure the pompt screen to select an example.
                        prompt.Initialize(
                            "Oops! Framework for XNA",
                            this.OnPromptMain,
                            "1. Collision with Plane",
                            "2. Box of Balls",
                            "3. Stacked Boxes",
                            "4. Composite Shapes",
                            "5. Picking",
                            "6. Constaints",
                            "7. Collision with Mesh",
                            "8. Animation",
                            "9. Collision with Heightmap",
                            "Exit");
                        // The order of the options here has to match the case indices in
                        // OnPromptMain. Option 0 is the first entry and 9 is Exit.
                        newScreen = prompt;
                        break;
                    case MenuState.CollisionWithPlane:
                        // In these texts, "|" is a line break: PromptScreen splits the text on it,
                        // and "||" leaves an empty line under the title.
                        prompt.Initialize(
                            "1. Collision with Plane||Just a bunch of shapes dropped|from a random distance",
                            this.OnPromptExample1);
                        newScreen = prompt;
                        break;
                    case MenuState.BoxofBalls:
                        prompt.Initialize(
                            "2. Box of Balls||A box...of balls.",
                            this.OnPromptExample2);
                        newScreen = prompt;
                        break;
                    case MenuState.StackedBoxes:
                        prompt.Initialize(
                            "3. Stacked Boxes|| 80% of the time it works|everytime.",
                            this.OnPromptExample3);
                        newScreen = prompt;
                        break;
                    case MenuState.CompositeShapes:
                        prompt.Initialize(
                            "4. Composite Shapes||(Inertia tensor is off a bit)",
                            this.OnPromptExample4);
                        newScreen = prompt;
                        break;
                    case MenuState.Picking:
                        prompt.Initialize(
                            "5. Picking||Control the cursor w/ a game pad,|WASD keyboard controls or|a mouse.",
                            this.OnPromptExample5);
                        newScreen = prompt;
                        break;
                    case MenuState.Constraints:
                        prompt.Initialize(
                            "6.  Constraints||On the road to ragdolls!!",
                            this.OnPromptExample6);
                        newScreen = prompt;
                        break;
                    case MenuState.CollisionWithModelMesh:
                        prompt.Initialize(
                            "7. Collision with a Mesh||A mesh you say?",
                            this.OnPromptExample7);
                        newScreen = prompt;
                        break;
                    case MenuState.Animation:
                        prompt.Initialize(
                            "8. Animation||Ignore if you want.",
                            this.OnPromptExample8);
                        newScreen = prompt;
                        break;
                    case MenuState.CollisionWithHeightmap:
                        prompt.Initialize(
                            "9. Collision with a Heightmap||Isn't a heightmap|a special version of a mesh...|make it so.",
                            this.OnPromptExample9);
                        newScreen = prompt;
                        break;
                    case MenuState.Exit:
                        prompt.Initialize(
                            "Are you sure that you want to exit?",
                            this.OnPromptExit,
                            "Yes",
                            "No");
                        newScreen = prompt;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared
        /// ContentManager provided by the Game class.
        /// </summary>
        protected override void LoadContent() {
            //Load the sphere and box textures.
            this.sphereTexture =
                this.Game.GetContent().Load<Texture2D>(@".\Content\Textures\sphere");
            this.boxTexture =
                this.Game.GetContent().Load<Texture2D>(@".\Content\Textures\box");

            // The effect and vertex declaration are created here rather than through content.
            // UnloadContent disposes of them separately.
            this.basicEffect = new BasicEffect(this.GraphicsDevice, null);
            this.basicEffect.EnableDefaultLighting();
            this.basicEffect.TextureEnabled = true;
            this.basicEffect.PreferPerPixelLighting = true;

            //Create the vertex declaration that is used to render the figures
            this.vertexDeclaration = new VertexDeclaration(this.GraphicsDevice, VertexPositionNormalTexture.VertexElements);

            base.LoadContent();
        }

        /// <summary>
        /// Unloads all of the loaded graphics content. This uses the shared
        /// ContentManager provided by the Game class.
        /// </summary>
        protected override void UnloadContent() {
            //Dispose the effect
            if (this.basicEffect != null) {
                this.basicEffect.Dispose();
            }

            //Dispose the vertex declaration.
            if (this.vertexDeclaration != null) {
                this.vertexDeclaration.Dispose();
            }
            base.UnloadContent();
        }

        /// <summary>
        /// Free resources allocated by the MainMenuScreen child of the GameScreen
        /// class.
        /// </summary>
        /// <param name="disposing">Are we actually calling dispose (as opposed to
        /// the finalizer.</param>
        protected override void Dispose(bool disposing) {
            // The audio banks are released only on an explicit Dispose. On the finalizer path they
            // are left alone, because they may already have been finalized.
            if (disposing) {
                lock (this) {
                    if (this.soundBank != null) {
                        this.soundBank.Dispose();
                    }
                    if (this.waveBank != null) {
                        this.waveBank.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Allows the screen to create the objects needed to show the splash.
        /// </summary>
        public override void Initialize() {
            //Set the speed of the physics simulation
            this.physics.Speed = 0.5f;

            //Change to static camera and change the look direction.
            StaticCamera camera =
                new StaticCamera(this.Game, "Static");
            // The view is set by hand below, so automatic view updates are turned off to keep the
            // camera from overwriting it.
            camera.IsViewUpdated = false;
            // The camera sits at a height of 55 and looks up toward a point at height 70. Shapes
            // come into view as they are launched upward from the floor.
            camera.View =
                Matrix.CreateLookAt(new Vector3(0.0f, 55.0f, 35.0f), new Vector3(0.0f, 70.0f, 0.0f),
                    Vector3.Up);
            this.viewpoint.Cameras.Add(camera);

            this.random = new Random();

            // The shapes are created before the base Initialize call, so the physics component
            // already holds its bodies when it initializes.
            this.InitializeCollisionShapes();

            // The floor is the plane y = 0, with its normal pointing up.
            this.plane.Normal = Vector3.Up;
            this.plane.Distance = 0.0f;

            CollisionGroup collisionGroup = new CollisionGroup();
            collisionGroup.CollisionShapes.Add(this.plane);
            this.physics.CollisionSystem.CollisionGroups.Add(collisionGroup);

            // The audio is loaded after the base Initialize call. Enter requires soundBank to
            // be non-null.
            base.Initialize();

            //Load the audio that is included in this game.
            this.waveBank =
                new WaveBank(this.AudioService.AudioEngine, @".\Content\Audio\Music.xwb");
            this.soundBank =
                new SoundBank(this.AudioService.AudioEngine, @".\Content\Audio\Music.xsb");
        }

        private void InitializeCollisionShapes() {
            for (int i = 0; i < this.boxes.Length; i++) {
                CollisionBox box = new CollisionBox();

                //We need random values between 1 and 5 to allow for enough
                //variance to test the system.
                box.Extents = random.NextVector3(1.0f, 5.0f);
                box.StaticFriction = 0.5f;
                box.DynamicFriction = 0.5f;
                box.Restitution = 0.6f;

                RigidBody rigidBody = new RigidBody();
                rigidBody.Flags = RigidBodyFlags.None;
                rigidBody.LinearDamping = 0.3f;
                rigidBody.AngularDamping = 0.3f;
                rigidBody.CollisionGroup.CollisionShapes.Add(box);
                // Mass properties are calculated after the shape has been added, so they reflect
                // the box's size.
                rigidBody.CalculateMassProperties(1.0f);

                // The boxes start spread across ±90 on X and Z, at a height between 10 and 16.
                Vector3 position =
                    random.NextVector3(-90.0f, 90.0f, 10.0f, 16.0f, -90.0f, 90.0f);
                Matrix orientation =
                    Matrix.CreateFromQuaternion(
                        Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f,
                            50.0f, 70.0f, -90.0f, 90.0f)));

                rigidBody.UpdateTransform(ref position, ref orientation);
                rigidBody.Rotation = random.NextVector3(-0.5f, 0.5f);

                this.boxes[i] = box;
                this.physics.RigidBodies.Add(rigidBody);
            }

            for (int i = 0; i < this.spheres.Length; i++) {
                CollisionSphere sphere = new CollisionSphere();

                // NextDouble falls in [0, 1), so the radius falls in [1, 4).
                sphere.Radius = (float)(random.NextDouble() * 3.0d) + 1.0f;
                sphere.StaticFriction = 0.8f;
                sphere.DynamicFriction = 0.8f;
                sphere.Restitution = 0.8f;

                RigidBody rigidBody = new RigidBody();
                rigidBody.Flags = RigidBodyFlags.None;
                rigidBody.LinearDamping = 0.3f;
                rigidBody.AngularDamping = 0.3f;
                rigidBody.CollisionGroup.CollisionShapes.Add(sphere);
                rigidBody.CalculateMassProperties(1.0f);

                // The spheres start within ±20, all at a height of 10.
                Vector3 position =
                    random.NextVector3(-20.0f, 20.0f, 10.0f, 10.0f, -20.0f, 20.0f);
                Matrix orientation =
                    Matrix.CreateFromQuaternion(
                        Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f,
                            50.0f, 70.0f, -90.0f, 90.0f)));

                rigidBody.UpdateTransform(ref position, ref orientation);
                rigidBody.Rotation = random.NextVector3(-0.5f, 0.5f);

                this.spheres[i] = sphere;
                this.physics.RigidBodies.Add(rigidBody);
            }
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the animation. 
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime) {
            // The physics step is finished here, before any state changes or input checks. It was
            // started by BeginUpdate at the end of the previous Update. The bodies therefore hold
            // settled positions while this screen runs its logic and draws.
            this.physics.EndUpdate();

            if (this.state == MenuState.Blank) {
                // Total game time is divided by the blank interval, so the menu appears once the
                // game has been running for at least 5 seconds. For example, 3.2 / 5 = 0.64 keeps
                // the menu blank, and 5.0 / 5 = 1.0 switches to Main. The check uses total game
                // time, not time since entering the screen. If the game has already run past 5
                // seconds, the blank period ends on the first update.
                if ((gameTime.TotalGameTime.TotalSeconds / BlankTime.TotalSeconds) >= 1.0d) {
                    this.state = MenuState.Main;
                }
            }

            // The results are ORed together, so any single button or key is enough. A press during
            // the blank period skips the wait and opens the menu at once.
            bool transit = false;

            //Check the gamepad status of every connected controller.
            for (int i = 0; i < 4; i++) {
                if (this.InputService.IsGamePadConnected(i)) {
                    transit |= this.InputService.IsGamePadButtonPressed(i, Buttons.A);
                    transit |= this.InputService.IsGamePadButtonPressed(i, Buttons.Start);
                }
            }

            //The space bar, the enter key or the escape key is pressed.
            transit |= this.InputService.IsKeyPressed(Keys.Space);
            transit |= this.InputService.IsKeyPressed(Keys.Enter);
            transit |= this.InputService.IsKeyPressed(Keys.Escape);

            // Main is set whenever a key is pressed, even if the state is already Main or a demo
            // description is showing. The prompt itself is only shown through GetTransition.
            if (transit == true) {
                this.state = MenuState.Main;
            }

            // The next physics step is started and left running until the following Update calls
            // EndUpdate. This is why EndUpdate must stay at the top of Update.
            this.physics.BeginUpdate(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This method is called when it is time for the screen to draw
        /// something.
        /// </summary>
        /// <remarks>
        /// The game state service will call the draw method only if the
        /// screen Visible field is equal to true.
        /// </remarks>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime) {
            this.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            // The vertex declaration has to be set before drawing, because DrawUserPrimitives
            // reads vertices in this layout.
            this.GraphicsDevice.VertexDeclaration = this.vertexDeclaration;

            this.basicEffect.Begin();
            this.basicEffect.CurrentTechnique.Passes[0].Begin();

            this.basicEffect.View = this.viewpoint.ActiveCamera.View;
            this.basicEffect.Projection = this.viewpoint.ActiveCamera.Projection;

            this.basicEffect.Texture = this.boxTexture;

            for (int i = 0; i < this.boxes.Length; i++) {
                // The world matrix applies scale, then rotation, then translation, so each shape
                // is sized before it is posed. Reversing the order would scale the position as
                // well.
                this.basicEffect.World =
                    Matrix.CreateScale(this.boxes[i].Extents) *
                    this.boxes[i].Orientation *
                    Matrix.CreateTranslation(this.boxes[i].Position);

                // CommitChanges is needed because the World matrix changes while the pass is
                // active.
                this.basicEffect.CommitChanges();
                this.GraphicsDevice.DrawUserPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList, this.box.Vertices, 0,
                    this.box.Vertices.Length / 3);
            }

            this.basicEffect.Texture = this.sphereTexture;

            for (int i = 0; i < this.spheres.Length; i++) {
                this.basicEffect.World =
                    Matrix.CreateScale(this.spheres[i].Radius) *
                    this.spheres[i].Orientation *
                    Matrix.CreateTranslation(this.spheres[i].Position);
                this.basicEffect.CommitChanges();
                this.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList, this.sphere.Vertices, 0, this.sphere.Vertices.Length, 
                    this.sphere.Indices, 0, this.sphere.Indices.Length / 3);
            }

            this.basicEffect.CurrentTechnique.Passes[0].End();
            this.basicEffect.End();

            base.Draw(gameTime);
        }

        #region ICollisionCallback Members

        /// <summary>
        /// Called by the integrator when two objects collide.
        /// </summary>
        /// <param name="shape0">The first shape of the two colliding shapes.</param>
        /// <param name="shape1">The second shape of the two colliding shapes.</param>
        /// <param name="normal">The normal vector that describes the direction of
        /// the collision.</param>
        /// <param name="points">An array of the collision points associated with the
        /// point of collision.</param>
        public bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal,
            System.Collections.Generic.IList<CollisionPoint> points) {
            
            CollisionShape shape = null;

            // Only contacts that involve the floor plane are handled. The other shape is the box
            // or sphere that hit the floor, whichever argument position it arrives in. Contacts
            // between two bodies, where neither is the plane, fall through and return true.
            if (shape0 == this.plane) {
                shape = shape1;
            }
            else if (shape1 == this.plane) {
                shape = shape0;
            }
            if (shape != null) {
                // The body that touched the floor is moved back up to a height of 10, within ±15
                // on X and Z. This keeps the background scene looping forever, with nothing coming
                // to rest on the floor.
                Vector3 position = this.random.NextVector3(-15.0f, 15.0f, 10.0f, 10.0f, -15.0f, 15.0f);
                shape.CollisionGroup.RigidBody.UpdateTransform(ref position);
                // The Y range is fixed at 10 while X and Z lie between 0 and 1. After normalizing,
                // the direction points mostly upward with a slight tilt toward +X and +Z. Scaling
                // by 50 then gives a launch speed of 50 along that direction.
                shape.CollisionGroup.RigidBody.Velocity =
                    this.random.NextVector3(0.0f, 1.0f, 10.0f, 10.0f, 0.0f, 1.0f);
                // Velocity and Rotation are fields, so Normalize changes the stored values in
                // place.
                shape.CollisionGroup.RigidBody.Velocity.Normalize();
                shape.CollisionGroup.RigidBody.Velocity *= 50.0f;

                // The spin is normalized and scaled to a magnitude of 5. Because the random range
                // includes zero, an all-zero vector could come out, and normalizing it would not
                // give a unit length.
                shape.CollisionGroup.RigidBody.Rotation =
                    this.random.NextVector3(-0.5f, 0.5f);
                shape.CollisionGroup.RigidBody.Rotation.Normalize();
                shape.CollisionGroup.RigidBody.Rotation *= 5.0f;

                //If plane interesect, refuse collision.
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Handles the option selected on the main menu prompt.
        /// </summary>
        /// <param name="selectedOption">The index of the selected option.</param>
        /// <param name="gameTime">The current GameTime.</param>
        /// <param name="newScreen">The screen to transition to.</param>
        private bool OnPromptMain(int selectedOption, GameTime gameTime, ref GameScreen newScreen) {
            switch (selectedOption) {
                // An index of -1 is treated as cancelling the prompt. In that case the state
                // becomes None, so GetTransition shows no prompt until input sets the state back
                // to Main.
                case -1:
                    this.state = MenuState.None;
                    newScreen = this;
                    break;
                case 0:
                    this.state = MenuState.CollisionWithPlane;
                    newScreen = this;
                    break;
                case 1:
                    this.state = MenuState.BoxofBalls;
                    newScreen = this;
                    break;
                case 2:
                    this.state = MenuState.StackedBoxes;
                    newScreen = this;
                    break;
                case 3:
                    this.state = MenuState.CompositeShapes;
                    newScreen = this;
                    break;
                case 4:
                    this.state = MenuState.Picking;
                    newScreen = this;
                    break;
                case 5:
                    this.state = MenuState.Constraints;
                    newScreen = this;
                    break;
                case 6:
                    this.state = MenuState.CollisionWithModelMesh;
                    newScreen = this;
                    break;
                case 7:
                    this.state = MenuState.Animation;
                    newScreen = this;
                    break;
                case 8:
                    this.state = MenuState.CollisionWithHeightmap;
                    newScreen = this;
                    break;
                // Index 9 does not exit directly. It moves to the Exit state so that a Yes/No
                // confirmation prompt is shown first.
                case 9:
                    this.state = MenuState.Exit;
                    newScreen = this;
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample1(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                // Cancelling a demo description returns to the main list. Choosing option 0 starts
                // the demo.
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    // The menu music is stopped before switching to a demo. If the cue has already
                    // finished, Stop is skipped.
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    // The screen name has to match one registered in GameStateService.Screens, or
                    // the lookup will not find a demo screen.
                    newScreen = this.GameStateService.Screens["Example1"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample2(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example2"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample3(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example3"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample4(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example4"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample5(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example5"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample6(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example6"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample7(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example7"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample8(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example8"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExample9(int selectedOption, GameTime gameTime,
            ref GameScreen newScreen) {
            switch (selectedOption) {
                case -1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                case 0:
                    if (this.musicCue != null && this.musicCue.IsPlaying) {
                        this.musicCue.Stop(AudioStopOptions.AsAuthored);
                    }
                    newScreen = this.GameStateService.Screens["Example9"];
                    break;
                default:
                    break;
            }
            return true;
        }

        private bool OnPromptExit(int selectedOption, GameTime gameTime, ref GameScreen newScreen) {
            switch (selectedOption) {
                // Cancelling the exit prompt sets no state. The state therefore stays at Exit, and
                // the confirmation is offered again on the next transition.
                case -1:
                    newScreen = this;
                    break;
                case 0:
                    // Choosing Yes leaves newScreen unchanged, because the game is shutting down.
                    this.Game.Exit();
                    break;
                // Choosing No returns to the main list.
                case 1:
                    this.state = MenuState.Main;
                    newScreen = this;
                    break;
                default:
                    break;
            }
            return true;
        }
    }
}
