/*
 * Shows a textured ground plane and a skinned bot running the "Run" clip, animated on the GPU, on
 * top of the shared example screen. LoadContent must run before Update and Draw, because both use
 * the animation player it creates from the model's SkinningData. Each Update advances that player,
 * and DrawWorld passes its current frame to every mesh effect of the bot. Reset creates no boxes
 * or spheres, so the base screen's torque input and sphere-following cameras have nothing to act
 * on here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Graphics;

namespace Oops.Xna.Framework.Testing.App
{
	public class Example8Screen : ExampleScreen
	{
		private Texture2D _planeTexture;
		private Quadrilateral _quad;
		private Model _botModel;
		private GpuAnimationPlayer _animationPlayer;

		public Example8Screen(Microsoft.Xna.Framework.Game game) : base(game, "Example8")
		{
			// Only the first four vertices and two triangles of this quad are drawn in DrawWorld.
			_quad = new Quadrilateral(Vector3.Zero, Vector3.Up, Vector3.Backward, 260.0f, 260.0f, 10, 10);
		}

		protected override void DrawWorld(Effect effect, EffectParameter world, EffectParameter texture)
		{
			// Plane
			world.SetValue(Matrix.Identity);
			texture.SetValue(_planeTexture);
			effect.CommitChanges();
			// Draws two triangles from the first four vertices and six indices, whatever the
			// quad's full vertex and index counts are.
			this.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, _quad.Vertices, 0, 4, _quad.Indices, 0, 2);

			// Bot
			foreach (ModelMesh mesh in _botModel.Meshes)
			{
				foreach (Effect meshEffect in mesh.Effects)
				{
					// Lifts the bot five units, to the point the arc ball camera targets.
					meshEffect.Parameters["World"].SetValue(Matrix.CreateTranslation(Vector3.Up * 5.0f));
					meshEffect.Parameters["View"].SetValue(_viewpoint.ActiveCamera.View);
					meshEffect.Parameters["Projection"].SetValue(_viewpoint.ActiveCamera.Projection);
					meshEffect.Parameters["AnimationTexture"].SetValue((_botModel.Tag as SkinningData).AnimationTexture);
					meshEffect.Parameters["AnimationFrame"].SetValue(_animationPlayer.AnimationFrame);
				}
				mesh.Draw();
			}
		}

		protected override void Reset()
		{
			// With zero boxes and zero spheres, this only clears the base screen's bodies and
			// collision groups.
			this.Reset(0, 0);
		}

		protected override void LoadContent()
		{
			_planeTexture = GameExtension.GetContent(this.Game).Load<Texture2D>(@".\Content\Textures\plane");

			_botModel = GameExtension.GetContent(this.Game).Load<Model>(@".\Content\Models\Bot");
			SkinningData skinningData = _botModel.Tag as SkinningData;
			_animationPlayer = new GpuAnimationPlayer(skinningData);
			_animationPlayer.StartClip("Run");

			base.LoadContent();
		}

		public override void Update(GameTime gameTime)
		{
			_animationPlayer.Update(gameTime);
			base.Update(gameTime);
			// Cleared after the base Update has handled Space and the Y button, so the shadow
			// toggle never lasts and Draw always takes the BasicEffect path.
			_shadow = false;
		}
	}
}
