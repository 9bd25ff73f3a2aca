/*
 * Drives the example program through scripted key lines and checks what the player would see or
 * what the effects receive: help text, camera cycling, the F1 to F3 toggles, shadow split counts,
 * animation rows, split distances with their light matrices, and each camera's view. The
 * game-level tests pass a callback that runs once per frame, records state and returns false to
 * stop. The animation-player and camera tests build their objects directly, with a null game where
 * a camera needs one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework;
using Oops.Xna.Framework.Graphics;
using Oops.Xna.Framework.Testing.App;
using Oops.Xna.Framework.Viewpoint.Cameras;
using Xunit;

public class ControlsTests
{
    private class Callback : ICameraCallback
    {
        public void GetTransform(ref Vector3 position, ref Matrix orientation) => position = new Vector3(5, 0, 0);
    }

    /// <summary>
    /// Takes a world point into the camera's view space, where a point straight ahead lies on the
    /// negative Z axis.
    /// </summary>
    private static Vector3 InView(Camera camera, Vector3 point) => Vector3.Transform(point, camera.View);

    /// <summary>
    /// Null while shadows are off. Otherwise it holds one more entry than there are splits, because
    /// each split has a start and an end: four splits give five distances.
    /// </summary>
    private static float[] Distances(Harness game) => (float[])game.GetService<PssmEffect>().Parameters["SplitDistances"].Value;

    [Fact]
    public void HoldingHShowsTheHelpPanel()
    {
        // Carriage returns are stripped so the searches for "\n" work whatever line ending Console
        // uses. The run stops at frame 250.
        string output = Harness.Run(Harness.EnterExample(1) + Harness.Repeat("H", 5) + Harness.Script(5), game => game.Frame < 250).Replace("\r", "");
        int help = output.IndexOf("Free Look Camera\n<R>           or <A Button>       Reset\n");
        // The full help panel has to appear, and then the short prompt after it, so the panel
        // shows while H is held and goes away after.
        Assert.True(help > 0 && output.IndexOf("Free Look Camera\nPress \"H\" for help\n", help) > help, output);
        Assert.Contains("<Esc>       or <Back Btn>       Exit\n", output);
    }

    [Fact]
    public void TabMakesTheNextCameraActiveAndWraps()
    {
        string output = Harness.Run(Harness.EnterExample(1) + string.Concat(Enumerable.Repeat(Harness.Script("Tab", 2), 5)), game => game.Frame < 250);
        int at = 0;
        // Each search starts after the previous hit, so the order is checked too. The second Free
        // Look proves that Tab wraps from Static back to the first camera.
        foreach (string name in new[] { "Free Look", "Arc Ball", "Look At", "Chase", "Static", "Free Look" })
            Assert.True((at = output.IndexOf(name + " Camera", at + 1)) > 0, name + " in " + output);
    }

    [Fact]
    public void F1F2AndF3ToggleWireframeBoundingBoxesAndDrawing()
    {
        // Each frame the example's scene is drawn once more with an effect of the test's own, whose
        // world starts at a mark: the mark stays when nothing is drawn, and bounding boxes are drawn
        // last.
        Matrix mark = Matrix.CreateScale(42.0f);
        // Each entry records, in order: whether the scene drew anything, whether wireframe is on,
        // and whether the bounding box was drawn last.
        List<(bool, bool, bool)> states = new List<(bool, bool, bool)>();
        Harness.RunExample(1, (game, physics, frame) =>
        {
            BasicEffect effect = new BasicEffect(game.GraphicsDevice, null);
            effect.World = mark;
            ((ExampleScreen)game.GameState.CurrentScreen).DrawScene(effect, effect.Parameters["World"], effect.Parameters["BasicTexture"]);
            // Takes the last collision group whose box is finite. The box world is a unit cube
            // scaled by the half extents and moved to the centre.
            BoundingBox bounds = physics.CollisionSystem.CollisionGroups.Last(group => !float.IsInfinity(group.BoundingBox.Max.X)).BoundingBox;
            Matrix box = Matrix.CreateScale((bounds.Max - bounds.Min) * 0.5f) * Matrix.CreateTranslation((bounds.Max + bounds.Min) * 0.5f);
            object world = effect.Parameters["World"].Value;
            states.Add((!world.Equals(mark), game.GraphicsDevice.RenderState.FillMode == FillMode.WireFrame, world.Equals(box)));
            return frame < 40;
        }, Harness.Script("F1", 5, "F2", 5, "F3", 5));

        (bool, bool, bool)[] expected = { (true, false, false), (true, true, false), (true, true, true), (false, false, false) };
        // Keeps only the frames where the state changes. Expected: normal drawing, then wireframe
        // after F1, then boxes after F2, then nothing drawn after F3.
        List<(bool, bool, bool)> phases = states.Where((state, i) => i == 0 || state != states[i - 1]).ToList();
        Assert.Equal(expected, phases);
    }

    [Fact]
    public void SpaceTogglesShadowsAndPageKeysChangeTheSplitCount()
    {
        List<int> splits = new List<int>();
        string keys = Harness.Script("Space", 3, "PageUp", 3) + string.Concat(Enumerable.Repeat(Harness.Script("PageDown", 1), 5)) + Harness.Script(3, "Space", 3, "PageUp", 3);
        Harness.RunExample(1, (game, physics, frame) =>
        {
            // Records -1 while the distances are null, otherwise the split count.
            splits.Add(Distances(game) == null ? -1 : Distances(game).Length - 1);
            return frame < 40;
        }, keys);
        // After collapsing repeats, the counts read: off, 3 once Space turns shadows on, 4 after
        // PageUp, then one fewer per PageDown down to 0. No key after that may change the count
        // before the run stops at frame 40.
        Assert.Equal(new[] { -1, 3, 4, 3, 2, 1, 0 }, splits.Where((count, i) => i == 0 || count != splits[i - 1]));
    }

    [Fact]
    public void Example8PlaysTheRunClipLooping()
    {
        List<int> frames = new List<int>();
        Harness.RunExample(8, (game, physics, frame) =>
        {
            Effect effect = game.Content.Load<Model>(@".\Content\Models\Bot").Meshes[0].Effects[0];
            // The first two frames are skipped.
            if (frame > 1) frames.Add((int)effect.Parameters["AnimationFrame"].Value);
            return frame < 100;
        });
        // The clip's 32 rows take a second: about one row every other frame, back to the first.
        int wrap = Enumerable.Range(1, frames.Count - 1).First(i => frames[i] < frames[i - 1]);
        Assert.InRange(wrap, 55, 62);
        Assert.Equal(0, frames[wrap]);
        Assert.Equal(31, frames[wrap - 1]);
        // Before the wrap, each step rises by 0 or 1, so no row is skipped.
        Assert.All(frames.Take(wrap).Zip(frames.Skip(1).Take(wrap - 1)), pair => Assert.InRange(pair.Second - pair.First, 0, 1));
    }

    [Fact]
    public void AClipWrapsAtItsEnd()
    {
        // A two-second clip over 32 rows starting at row 8, so rows 8 to 39 of the 40-row texture.
        SkinningData data = new SkinningData(new Texture2D(64, 40), new Dictionary<string, AnimationClip> { { "Run", new AnimationClip(TimeSpan.FromSeconds(2), 8, 32) } });
        GpuAnimationPlayer player = new GpuAnimationPlayer(data);
        player.StartClip("Run");
        List<int> rows = new List<int> { player.AnimationFrame };
        // Each Update adds its elapsed span. After 1 s the clip is half done, giving 8 + 16 = 24.
        // At 1.9375 s it gives 8 + 31 = 39. At 2 s it wraps to 8. At 4.5 s it is 0.5 s into the
        // clip, giving 8 + 8 = 16.
        foreach (double seconds in new[] { 1.0, 0.9375, 0.0625, 2.5 })
        {
            player.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
            rows.Add(player.AnimationFrame);
        }
        Assert.Equal(new[] { 8, 24, 39, 8, 16 }, rows);
    }

    [Fact]
    public void SplitsRunFromTheCamerasNearToItsFarAndEachLightMatrixHoldsItsSplit()
    {
        // The callback returns false, so it runs for a single frame.
        Harness.Run("", game =>
        {
            PssmEffect pssm = game.GetService<PssmEffect>();
            pssm.Camera = new FreeLookCamera(game, "Camera") { Position = new Vector3(10, 50, 80), Orientation = Matrix.CreateRotationY(0.4f) * Matrix.CreateRotationX(-0.3f) };
            pssm.SplitCount = 4;
            // A box around the whole scene, so no split is clipped by the scene bounds.
            pssm.BeginPssm(new BoundingBox(new Vector3(-5000), new Vector3(5000)));
            pssm.BeginApplyShadow();
            float[] distances = Distances(game);
            Matrix[] lights = (Matrix[])pssm.Parameters["LightViewProjections"].Value;
            Assert.Equal(1.0f, distances[0], 3);
            Assert.Equal(1000.0f, distances[4], 1);
            Assert.All(Enumerable.Range(0, 4), i => Assert.True(distances[i + 1] > distances[i]));

            // The split's corners, from the camera's field of view, all fall inside the light's
            // box, and reach its sides.
            Matrix world = Matrix.Invert(pssm.Camera.View);
            // These are the half height and half width of the view at one unit of depth: a
            // vertical field of view of a quarter pi, and the stub viewport's 1280 by 720 aspect.
            float height = (float)Math.Tan(MathHelper.PiOver4 / 2), width = height * 1280.0f / 720.0f;
            for (int i = 0; i < 4; i++)
            {
                Vector3[] corners = Enumerable.Range(0, 8).Select(j =>
                {
                    // Corners 0 to 3 take the split's start distance and corners 4 to 7 its end.
                    // Bits 0 and 1 pick the left or right side and the bottom or top.
                    float depth = distances[i + j / 4];
                    return Vector3.Transform(Vector3.Transform(new Vector3((j & 1) == 0 ? -width : width, (j & 2) == 0 ? -height : height, -1) * depth, world), lights[i]);
                }).ToArray();
                // In the light's clip space, x and y must lie within -1 to 1 and z within 0 to 1,
                // allowing a 0.001 tolerance.
                Assert.All(corners, corner => Assert.True(Math.Abs(corner.X) <= 1.001f && Math.Abs(corner.Y) <= 1.001f && corner.Z >= -0.001f && corner.Z <= 1.001f, "split " + i + ": " + corner));
                // A corner at magnitude 1 on each axis shows the light box fits the split tightly,
                // not just contains it.
                Assert.Equal(1.0f, corners.Max(corner => Math.Abs(corner.X)), 2);
                Assert.Equal(1.0f, corners.Max(corner => Math.Abs(corner.Y)), 2);
            }
            return false;
        });
    }

    [Fact]
    public void EachCameraLooksAtWhatItFollows()
    {
        Vector3 ahead = new Vector3(0, 0, -1);
        ArcBallCamera arcBall = new ArcBallCamera(null, "Arc") { Position = new Vector3(0, 10, 10), Target = new Vector3(3, 0, 0) };
        // The callback places the followed object at (5, 0, 0), which is the target expected for
        // the look-at and chase cameras.
        LookAtCamera lookAt = new LookAtCamera(null, "Look", new Callback()) { Position = new Vector3(0, 120, 120) };
        ChaseCamera chase = new ChaseCamera(null, "Chase", new Callback());
        FreeLookCamera freeLook = new FreeLookCamera(null, "Free") { Position = new Vector3(0, 120, 120), Orientation = Matrix.CreateRotationX(-MathHelper.PiOver4) };
        foreach ((Camera camera, Vector3 target) in new (Camera, Vector3)[] { (arcBall, arcBall.Target), (lookAt, new Vector3(5, 0, 0)), (chase, new Vector3(5, 0, 0)), (freeLook, Vector3.Zero) })
        {
            Vector3 seen = InView(camera, target);
            // The normalised view-space direction must be (0, 0, -1), which means the target sits
            // dead ahead.
            Assert.True(Vector3.Distance(ahead, Vector3.Normalize(seen)) < 1e-4f, camera.Name + " sees its target at " + seen);
        }
        Assert.True(chase.Position.Y > 5 && chase.Position.Z > 5, "the chase camera is behind and above at " + chase.Position);

        // With IsViewUpdated false, the View that was assigned must be read back unchanged.
        StaticCamera menu = new StaticCamera(null, "Static") { IsViewUpdated = false, View = Matrix.CreateLookAt(new Vector3(0, 55, 35), new Vector3(0, 70, 0), Vector3.Up) };
        Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 55, 35), new Vector3(0, 70, 0), Vector3.Up), menu.View);
    }
}
