/*
 * Base for physics demo screens; subclasses draw their own static geometry in DrawWorld and fill
 * the scene in Reset, normally through Reset(boxCount, sphereCount), which rebuilds _boxes,
 * _spheres and the physics bodies. Each Update first waits for the physics step started in the
 * previous frame. It then reads the pad and keyboard to toggle flags and apply torque to spheres,
 * and starts the next step, so input never lands mid-step. Draw renders the scene once through
 * BasicEffect, or through a shadow-map pass per split followed by a lit pass. It then overlays the
 * camera name and a help hint. The look-at and chase cameras follow the first sphere through
 * GetTransform.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Oops.Xna.Framework.Graphics;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Physics;
using Oops.Xna.Framework.Physics.CollisionSystems;
using Oops.Xna.Framework.Viewpoint;
using Oops.Xna.Framework.Viewpoint.Cameras;
using Oops.Xna.Framework.UI;

namespace Oops.Xna.Framework.Testing.App
{
	public abstract class ExampleScreen : GameScreen, ICameraCallback
	{
		/// <summary>
		/// A full thumbstick or trigger deflection, or one held key, gives 38000 on one torque
		/// axis.
		/// </summary>
		private const float ForceFactor = 38000.0f;

		protected ViewpointComponent _viewpoint;
		protected PhysicsComponent _physics;
		private UIComponent _uiComponent;

		private WaveBank _waveBank;
		private SoundBank _soundBank;

		private Texture2D _sphereTexture;
		private Texture2D _boxTexture;
		private SpriteFont _defaultFont;

		protected BasicEffect _basicEffect;
		private PssmEffect _pssmEffect;
		private SpriteBatch _spriteBatch;
		private VertexDeclaration _vertexDeclaration;

		/// <summary>
		/// Shared meshes, scaled per body in DrawScene: the sphere by its radius, the box by its
		/// Extents.
		/// </summary>
		private Sphere _sphere = new Sphere(8, 8);
		private Box _box = new Box();

		/// <summary>
		/// Picks the shadow path in Draw. Being protected, subclasses can override it after
		/// base.Update, as Example8Screen does.
		/// </summary>
		protected bool _shadow = false;
		private bool _showHelp = false;
		/// <summary>
		/// _noDraw makes DrawScene return at once, but the camera name and help hint are still
		/// drawn.
		/// </summary>
		private bool _wireframe, _drawBoundingBoxes, _noDraw;

		protected abstract void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture);
		protected abstract void Reset();

		/// <summary>
		/// A sphere's index lines up with the player index whose pad drives it. Element 0 is also
		/// the one the cameras follow.
		/// </summary>
		protected List<CollisionSphere> _spheres = new List<CollisionSphere>();
		protected List<CollisionBox> _boxes = new List<CollisionBox>();

		public ExampleScreen(Microsoft.Xna.Framework.Game game, String name) : base(game, name)
		{
			_viewpoint = new ViewpointComponent(this.Game);
			_physics = new PhysicsComponent(this.Game, new SweepAndPruneCollisionSystem());
			_uiComponent = new UIComponent(this.Game);

			this.Components.Add(_viewpoint);
			this.Components.Add(_physics);
			this.Components.Add(_uiComponent);
		}

		#region Methods (Public) -

		public override void Enter(GameTime gameTime, ref GameScreen previousScreen)
		{
			// Enabled is set back to true here because the exit keys in Update clear it.
			previousScreen = null;
			this.Enabled = true;
			base.Enter(gameTime, ref previousScreen);
		}

		public override bool GetTransition(GameTime gameTime, ref GameScreen newScreen)
		{
			// A false Enabled is the exit request set by Escape or Back. When this screen is
			// current, it is swapped for the prompt, with "Yes" as option 0 and "No" as option 1.
			// Otherwise newScreen is left as given, and the method returns true either way.
			if (!this.Enabled && (this.GameStateService.CurrentScreen == this))
			{
				PromptScreen promptScreen = this.GameStateService.Screens["Prompt"] as PromptScreen;
				promptScreen.Initialize("Are you sure that you want to quit?", this.OnPromptExit, "Yes", "No");
				newScreen = promptScreen;
			}
			return true;
		}
		#endregion

		#region Methods (Protected) -

		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
				lock (this)
				{
					// Only the audio banks are released here; the effects come from game services
					// and aren't disposed by this screen.
					if (_soundBank != null) _soundBank.Dispose();
					if (_waveBank != null) _waveBank.Dispose();
				}
			base.Dispose(disposing);
		}
		#endregion

		#region Methods (Public) -
		protected override void LoadContent()
		{
			_sphereTexture = GameExtension.GetContent(this.Game).Load<Texture2D>(@".\Content\Textures\sphere");
			_boxTexture = GameExtension.GetContent(this.Game).Load<Texture2D>(@".\Content\Textures\box");
			// BasicEffect and PssmEffect are shared services, so UnloadContent disposes only the
			// sprite batch and vertex declaration that this screen creates.
			_basicEffect = GameExtension.GetService<BasicEffect>(this.Game);
			_pssmEffect = GameExtension.GetService<PssmEffect>(this.Game);

			_spriteBatch = new SpriteBatch(this.GraphicsDevice);
			_defaultFont = GameExtension.GetContent(this.Game).Load<SpriteFont>(@".\Content\Fonts\default");

			// Set on the device in DrawScene before any geometry, so everything drawn there has to
			// use VertexPositionNormalTexture vertices.
			_vertexDeclaration = new VertexDeclaration(this.GraphicsDevice, VertexPositionNormalTexture.VertexElements);

			base.LoadContent();
		}

		protected override void UnloadContent()
		{
			if (_vertexDeclaration != null) _vertexDeclaration.Dispose();
			if (_spriteBatch != null) _spriteBatch.Dispose();
			base.UnloadContent();
		}

		/// <summary>
		/// Cameras are added before base.Initialize, and Reset runs after it. The Tab key cycles
		/// the cameras in the order they are added here. The look-at and chase cameras get this
		/// screen as their callback.
		/// </summary>
		public override void Initialize()
		{
			// Camera
			FreeLookCamera freeLookCamera = new FreeLookCamera(this.Game, "Free Look Camera");
			freeLookCamera.Position = new Vector3(0.0f, 120.0f, 120.0f);
			freeLookCamera.Orientation = Matrix.CreateRotationX(-MathHelper.PiOver4);
			_viewpoint.Cameras.Add(freeLookCamera);

			ArcBallCamera arcBallCamera = new ArcBallCamera(this.Game, "Arc Ball Camera");
			arcBallCamera.Target = Vector3.Up * 5.0f;
			arcBallCamera.Position = new Vector3(0.0f, 120.0f, 120.0f);
			_viewpoint.Cameras.Add(arcBallCamera);

			LookAtCamera lookAtCamera = new LookAtCamera(this.Game, "Look At Camera", this);
			lookAtCamera.Position = new Vector3(0.0f, 120.0f, 120.0f);
			_viewpoint.Cameras.Add(lookAtCamera);

			ChaseCamera chaseCamera = new ChaseCamera(this.Game, "Chase Camera", this);
			_viewpoint.Cameras.Add(chaseCamera);

			StaticCamera staticCamera = new StaticCamera(this.Game, "Static Camera");
			staticCamera.Position = new Vector3(0.0f, 120.0f, 120.0f);
			staticCamera.Orientation = Matrix.CreateRotationX(-MathHelper.PiOver4);
			_viewpoint.Cameras.Add(staticCamera);

			base.Initialize();

			// Reset
			this.Reset();

			// Help
			Control directionsLabel = new Control(this.Game, "DirectionsLabel");
			// A 400 by 280 label whose right edge sits 8 pixels inside the title-safe right edge
			// and whose top is 8 pixels below its top.
			directionsLabel.Location = new Point(this.GraphicsDevice.Viewport.TitleSafeArea.Right - 400 - 8, this.GraphicsDevice.Viewport.TitleSafeArea.Top + 8);
			directionsLabel.Size = new Size(400, 280);
			directionsLabel.TextAlign = ContentAlignment.MiddleLeft;
			directionsLabel.Text = "<R>           or <A Button>       Reset\r\n" +
								   "<Space>  or <Y Button>       Toggle Shadows\r\n" +
								   "<Tab>       or <DPad-Up>       Camera Toggle\r\n" +
								   "<F1>         or <DPad-Left>     Wireframe Toggle\r\n" +
								   "<F2>         or <DPad-Right>   Draw AABB Toggle\r\n" +
								   "<F3>         or <DPad-Down>  No Draw Toggle\r\n" +
								   "\r\n" +
								   "<Esc>       or <Back Btn>       Exit";
			// Shown and enabled only while help is held, through the _uiComponent flags set in
			// Update.
			_uiComponent.Controls.Add(directionsLabel);

			// Input
			InputService.ThumbStickDeadZone = GamePadDeadZone.None;

			// Audio
			_waveBank = new WaveBank(this.AudioService.AudioEngine, @".\Content\Audio\Examples.xwb");
			_soundBank = new SoundBank(this.AudioService.AudioEngine, @".\Content\Audio\Examples.xsb");
		}

		public override void Update(GameTime gameTime)
		{
			// Wait for physics update to complete.
			_physics.EndUpdate();

			// Each connected pad drives the sphere with the same index, but screen commands come
			// only from pad 0. The keyboard is read once, on the pass for index 0.
			for (Int32 playerIndex = 0; playerIndex < 4; ++playerIndex)
			{
				if (InputService.IsGamePadConnected(playerIndex))
				{
					// GamePad
					if (playerIndex == 0)
					{
						if (InputService.IsGamePadButtonPressed(playerIndex, Buttons.Back))
							this.Enabled = false;

						if (InputService.IsGamePadButtonPressed(playerIndex, Buttons.A))
							this.Reset();

						if (InputService.IsGamePadButtonPressed(playerIndex, Buttons.Y))
							_shadow = !_shadow;
					}

					Vector2 leftThumbStick = InputService.GetGamePadLeftThumbStick(playerIndex);
					// Stick fully up (Y = 1) gives X = -38000. A full left trigger with the right
					// released gives Y = +38000. Stick fully right gives Z = -38000, matching the
					// Up, Ctrl and Right keys below.
					Vector3 torque = new Vector3(leftThumbStick.Y * -ForceFactor, (InputService.GetGamePadLeftTrigger(playerIndex) - InputService.GetGamePadRightTrigger(playerIndex)) * ForceFactor, leftThumbStick.X * -ForceFactor);
					// The index check skips players without a sphere; with no spheres, no torque
					// is applied.
					if (playerIndex < _spheres.Count) _spheres[playerIndex].CollisionGroup.RigidBody.ApplyWorldTorque(torque);
				}

				// Keyboard
				if (playerIndex == 0)
				{
					if (InputService.IsKeyPressed(Keys.Escape))
						this.Enabled = false;

					if (InputService.IsKeyPressed(Keys.R))
						this.Reset();

					if (InputService.IsKeyPressed(Keys.Space))
						_shadow = !_shadow;

					// Help shows only while the button or key is held.
					_showHelp = InputService.IsKeyDown(Keys.H) || InputService.IsGamePadButtonDown(playerIndex, Buttons.Start);

					// PageUp has no upper bound, and PageDown stops at zero. With zero splits,
					// Draw's shadow loop renders no shadow map at all.
					if (InputService.IsKeyPressed(Keys.PageUp))
						_pssmEffect.SplitCount += 1;

					if (InputService.IsKeyPressed(Keys.PageDown))
						_pssmEffect.SplitCount = Math.Max(0, _pssmEffect.SplitCount - 1);

					if (InputService.IsKeyPressed(Keys.Tab) || InputService.IsGamePadButtonPressed(playerIndex, Buttons.DPadUp))
						_viewpoint.ActiveCamera = _viewpoint.Cameras[(_viewpoint.Cameras.IndexOf(_viewpoint.ActiveCamera) + 1) % _viewpoint.Cameras.Count];
					if (InputService.IsKeyPressed(Keys.F1) || InputService.IsGamePadButtonPressed(playerIndex, Buttons.DPadLeft))
						_wireframe = !_wireframe;
					if (InputService.IsKeyPressed(Keys.F2) || InputService.IsGamePadButtonPressed(playerIndex, Buttons.DPadRight))
						_drawBoundingBoxes = !_drawBoundingBoxes;
					if (InputService.IsKeyPressed(Keys.F3) || InputService.IsGamePadButtonPressed(playerIndex, Buttons.DPadDown))
						_noDraw = !_noDraw;

					// Opposite keys cancel: Up plus Down gives 0 on X. This is applied on top of
					// any pad-0 torque given to sphere 0 in the same frame.
					Vector3 torque = Vector3.Zero;
					if (InputService.IsKeyDown(Keys.LeftControl)) torque.Y += ForceFactor;
					if (InputService.IsKeyDown(Keys.LeftAlt)) torque.Y -= ForceFactor;
					if (InputService.IsKeyDown(Keys.Up)) torque.X -= ForceFactor;
					if (InputService.IsKeyDown(Keys.Left)) torque.Z += ForceFactor;
					if (InputService.IsKeyDown(Keys.Down)) torque.X += ForceFactor;
					if (InputService.IsKeyDown(Keys.Right)) torque.Z -= ForceFactor;
					if (playerIndex < _spheres.Count) _spheres[playerIndex].CollisionGroup.RigidBody.ApplyWorldTorque(torque);
				}
			}

			// Started after all torque is applied, so this frame's input goes into the step that
			// EndUpdate waits on next frame.
			_physics.BeginUpdate(gameTime);

			_uiComponent.Enabled = _showHelp;
			_uiComponent.Visible = _showHelp;

			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			if (_shadow)
			{
				_pssmEffect.Camera = _viewpoint.ActiveCamera;

				// A fixed box from -200 to 200 on each axis is passed to the shadow setup. The
				// scene is drawn once per split to build shadow maps, then cleared and drawn again
				// with shadows applied.
				_pssmEffect.BeginPssm(new BoundingBox(new Vector3(-200.0f), new Vector3(200.0f)));
				for (int i = 0; i < _pssmEffect.SplitCount; ++i)
				{
					_pssmEffect.BeginCreateShadow(i);
					this.DrawScene(_pssmEffect, _pssmEffect.Parameters["World"], _pssmEffect.Parameters["DiffuseTexture"]);
					_pssmEffect.EndCreateShadow(i);
				}
				_pssmEffect.BeginApplyShadow();
				this.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
				this.DrawScene(_pssmEffect, _pssmEffect.Parameters["World"], _pssmEffect.Parameters["DiffuseTexture"]);
				_pssmEffect.EndApplyShadow();
				_pssmEffect.EndPssm();
			}
			else
			{
				this.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

				_basicEffect.View = _viewpoint.ActiveCamera.View;
				_basicEffect.Projection = _viewpoint.ActiveCamera.Projection;
				// Wrap addressing is set only on this BasicEffect path.
				this.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
				this.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
				this.DrawScene(_basicEffect, _basicEffect.Parameters["World"], _basicEffect.Parameters["BasicTexture"]);
			}

			// DrawScene may leave wireframe on; solid fill keeps the text overlay from drawing as
			// outlines.
			this.GraphicsDevice.RenderState.FillMode = FillMode.Solid;

			_spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			Vector2 measurement = _defaultFont.MeasureString(_viewpoint.ActiveCamera.Name);
			Vector2 stringPosition = new Vector2();
			// Centers the name: a 1280-wide viewport and a 200-wide name give X = 540. Y puts its
			// bottom 10 pixels above the title-safe bottom.
			stringPosition.X = this.GraphicsDevice.Viewport.Width * 0.5f - measurement.X * 0.5f;
			stringPosition.Y = this.GraphicsDevice.Viewport.TitleSafeArea.Bottom - measurement.Y - 10.0f;
			_spriteBatch.DrawString(_defaultFont, _viewpoint.ActiveCamera.Name, stringPosition, Color.White);

			if (!_showHelp)
			{
				Vector2 helpMeasurement = _defaultFont.MeasureString("Press \"H\" for help");
				stringPosition.X = this.GraphicsDevice.Viewport.Width * 0.5f - helpMeasurement.X * 0.5f;
				// Stacks the hint one text height plus 10 pixels above the camera name.
				stringPosition.Y -= (measurement.Y + 10.0f);
				_spriteBatch.DrawString(_defaultFont, "Press \"H\" for help", stringPosition, Color.White);
			}

			_spriteBatch.End();

			base.Draw(gameTime);
		}

		/// <summary>
		/// The same code serves both effects because the caller passes that effect's own world and
		/// texture parameters. All drawing runs inside the effect's first pass, so every parameter
		/// change needs CommitChanges before the draw call that uses it.
		/// </summary>
		public virtual void DrawScene(Effect effect, EffectParameter world, EffectParameter texture)
		{
			if (_noDraw) return;
			this.GraphicsDevice.RenderState.FillMode = _wireframe ? FillMode.WireFrame : FillMode.Solid;
			effect.Begin();
			effect.CurrentTechnique.Passes[0].Begin();

			this.GraphicsDevice.VertexDeclaration = _vertexDeclaration;

			// Plane
			DrawWorld(effect, world, texture);

			// Boxes
			texture.SetValue(_boxTexture);
			for (int i = 0; i < _boxes.Count; ++i)
			{
				// Scale, then orientation, then translation: Extents (2, 3, 4) stretch the shared
				// box before it is rotated and moved.
				world.SetValue(Matrix.CreateScale(_boxes[i].Extents) * _boxes[i].Orientation *
							   Matrix.CreateTranslation(_boxes[i].Position));
				// DrawShape runs before CommitChanges, so parameters an override sets are
				// committed with the world matrix.
				this.DrawShape(effect, _boxes[i]);
				effect.CommitChanges();
				this.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, _box.Vertices, 0, _box.Vertices.Length / 3);
			}

			// Spheres
			texture.SetValue(_sphereTexture);
			for (int i = 0; i < _spheres.Count; ++i)
			{
				world.SetValue(Matrix.CreateScale(_spheres[i].Radius) * _spheres[i].Orientation *
							   Matrix.CreateTranslation(_spheres[i].Position));
				this.DrawShape(effect, _spheres[i]);
				effect.CommitChanges();
				this.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, _sphere.Vertices, 0, _sphere.Vertices.Length, _sphere.Indices, 0, _sphere.Indices.Length / 3);
			}

			// Bounding boxes of the bounded groups, as the unit box's vertices taken two by two.
			for (int i = 0; _drawBoundingBoxes && i < _physics.CollisionSystem.CollisionGroups.Count; ++i)
			{
				BoundingBox bounds = _physics.CollisionSystem.CollisionGroups[i].BoundingBox;
				// Groups whose bounds have an infinite max X are skipped.
				if (float.IsInfinity(bounds.Max.X)) continue;
				// Scales by half the size and moves to the center: Min (-1, 0, -1) and Max (3, 4,
				// 1) give scale (2, 2, 1) and center (1, 2, 0).
				world.SetValue(Matrix.CreateScale((bounds.Max - bounds.Min) * 0.5f) * Matrix.CreateTranslation((bounds.Max + bounds.Min) * 0.5f));
				effect.CommitChanges();
				this.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, _box.Vertices, 0, _box.Vertices.Length / 2);
			}

			effect.CurrentTechnique.Passes[0].End();
			effect.End();
		}
		#endregion

		#region Methods (Protected virtual) -

		/// <summary>
		/// Empty hook, called for each box and sphere after its world matrix is set and before the
		/// commit.
		/// </summary>
		protected virtual void DrawShape(Effect effect, CollisionShape collisionShape)
		{
		}
		#endregion

		#region Methods (Private) -

		private Boolean OnPromptExit(Int32 selectedOption, GameTime gameTime, ref GameScreen newScreen)
		{
			// Option 0 ("Yes") goes to the main menu. Options 1 ("No") and -1 stay on this screen,
			// and any other value leaves newScreen unchanged.
			switch (selectedOption)
			{
			case -1:
				newScreen = this;
				break;

			case 0:
				newScreen = this.GameStateService.Screens["MainMenu"];
				break;

			case 1:
				newScreen = this;
				break;
			}

			return true;
		}
		#endregion

		#region Methods (Protected) -

		protected void Reset(int boxCount, int sphereCount)
		{
			// Lists, bodies and collision groups are all cleared first, so repeated resets don't
			// pile up bodies.
			_boxes.Clear();
			_spheres.Clear();

			_physics.RigidBodies.Clear();
			_physics.CollisionSystem.CollisionGroups.Clear();

			// The seed is the current millisecond, 0 to 999, so at most 1000 different layouts
			// occur.
			Random random = new Random(DateTime.Now.Millisecond);

			// Create boxes.
			for (int i = 0; i < boxCount; ++i)
			{
				CollisionBox collisionBox = new CollisionBox();
				collisionBox.Extents = random.NextVector3(2, 7);
				collisionBox.StaticFriction = 0.5f;
				collisionBox.DynamicFriction = 0.5f;
				collisionBox.Restitution = 0.6f;

				RigidBody rigidBody = new RigidBody();
				rigidBody.CollisionGroup.CollisionShapes.Add(collisionBox);
				rigidBody.CalculateMassProperties(1.0f);
				Vector3 position = random.NextVector3(-90, 90, 50, 170, -90, 90);
				Matrix orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f, 50.0f, 70.0f, -90.0f, 90.0f)));
				rigidBody.UpdateTransform(ref position, ref orientation);
				rigidBody.Rotation = random.NextVector3(-0.5f, 0.5f);

				_boxes.Add(collisionBox);
				_physics.RigidBodies.Add(rigidBody);
			}

			// Create spheres.
			for (int i = 0; i < sphereCount; ++i)
			{
				CollisionSphere collisionSphere = new CollisionSphere();
				// The first four spheres match the four pads: radius 7, friction 1, no gravity
				// flag, and a fixed height of 10. Later spheres get a radius in [1, 4), since
				// NextDouble is in [0, 1), and fall under gravity.
				collisionSphere.Radius = i < 4 ? 7.0f : (Single)random.NextDouble() * 3.0f + 1.0f;
				collisionSphere.StaticFriction = i < 4 ? 1.0f : 0.7f;
				collisionSphere.DynamicFriction = i < 4 ? 1.0f : 0.7f;
				collisionSphere.Restitution = 0.8f;

				RigidBody rigidBody = new RigidBody();
				rigidBody.Flags = (i < 4 ? RigidBodyFlags.None : RigidBodyFlags.IsAffectedByGravity);
				rigidBody.AngularDamping = 0.3f;
				rigidBody.CollisionGroup.CollisionShapes.Add(collisionSphere);
				rigidBody.CalculateMassProperties(1.0f);
				Vector3 position = i < 4 ? random.NextVector3(-90, 90, 10, 10, -90, 90) : random.NextVector3(-90, 90, 50, 170, -90, 90);
				Matrix orientation = Matrix.CreateFromQuaternion(Quaternion.Normalize(random.NextQuaternion(-90.0f, 90.0f, 50.0f, 70.0f, -90.0f, 90.0f)));
				rigidBody.UpdateTransform(ref position, ref orientation);
				rigidBody.Rotation = random.NextVector3(-0.5f, 0.5f);

				_spheres.Add(collisionSphere);
				_physics.RigidBodies.Add(rigidBody);
			}
		}
		#endregion

		#region ICameraCallback implementation

		public void GetTransform(ref Vector3 position, ref Matrix orientation)
		{
			// Only position is given, taken from sphere 0; orientation is never changed. With no
			// spheres, both keep the caller's values.
			if (_spheres.Count > 0)
			{
				position = _spheres[0].Position;
			}
		}
		#endregion
	}
}
