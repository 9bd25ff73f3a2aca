using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Oops.Xna.Framework.Viewpoint.Cameras;

namespace Oops.Xna.Framework.Graphics
{
    /// <summary>
    /// Parallel-split shadow maps: the camera's view range is cut into SplitCount parts, each with
    /// a light view-projection fitted to it and its own shadow map. Draw the scene once per split
    /// between BeginCreateShadow and EndCreateShadow, then once more between BeginApplyShadow and
    /// EndApplyShadow, all inside BeginPssm and EndPssm.
    /// </summary>
    public class PssmEffect : Effect
    {
        private const int ShadowMapSize = 1024;

        // How far the split distances lean from an even spread toward a logarithmic one.
        private const float SplitLambda = 0.5f;

        private static readonly Vector3 LightDirection = Vector3.Normalize(new Vector3(-1.0f, -2.0f, -1.0f));

        private RenderTarget2D[] renderTargets = new RenderTarget2D[0];
        private Texture2D[] shadowMaps;
        private Matrix[] lightViewProjections;
        private float[] splitDistances;

        public PssmEffect(GraphicsDevice graphicsDevice, Effect effect) : base(graphicsDevice, effect)
        {
        }

        public Camera Camera { get; set; }

        public int SplitCount { get; set; } = 3;

        /// <summary>
        /// Works out the split distances and each split's light view-projection, within the bounds
        /// of the scene.
        /// </summary>
        public void BeginPssm(BoundingBox sceneBounds)
        {
            int splitCount = SplitCount;
            float near = Camera.NearPlaneDistance;
            float far = Camera.FarPlaneDistance;

            splitDistances = new float[splitCount + 1];
            for (int i = 0; i <= splitCount; i++)
            {
                float fraction = (float)i / Math.Max(splitCount, 1);
                splitDistances[i] = MathHelper.Lerp(near + (far - near) * fraction, near * (float)Math.Pow(far / near, fraction), SplitLambda);
            }

            if (renderTargets.Length != splitCount)
            {
                foreach (RenderTarget2D renderTarget in renderTargets) renderTarget.Dispose();
                renderTargets = new RenderTarget2D[splitCount];
                for (int i = 0; i < splitCount; i++)
                    renderTargets[i] = new RenderTarget2D(GraphicsDevice, ShadowMapSize, ShadowMapSize, 1, SurfaceFormat.Single);
            }
            shadowMaps = new Texture2D[splitCount];
            lightViewProjections = new Matrix[splitCount];

            Matrix lightView = Matrix.CreateLookAt(Vector3.Zero, LightDirection, Vector3.Up);
            BoundingBox sceneLightBounds = GetBounds(sceneBounds.GetCorners(), lightView);

            // The frustum's near corners, then its far corners; each lies on a ray from the eye, so
            // a point at any view distance is a linear step between the two.
            Matrix inverseViewProjection = Matrix.Invert(Camera.View * Camera.Projection);
            Vector3[] frustum = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                System.Numerics.Vector4 corner = System.Numerics.Vector4.Transform(
                    new System.Numerics.Vector4((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, i < 4 ? 0 : 1, 1), inverseViewProjection);
                frustum[i] = new Vector3(corner.X, corner.Y, corner.Z) / corner.W;
            }

            for (int i = 0; i < splitCount; i++)
            {
                Vector3[] split = new Vector3[8];
                for (int j = 0; j < 8; j++)
                {
                    float distance = (splitDistances[i + j / 4] - near) / (far - near);
                    split[j] = frustum[j % 4] + (frustum[j % 4 + 4] - frustum[j % 4]) * distance;
                }

                // Fitted to the split across the light, within the scene; the depth takes the whole
                // scene so that what lies outside the split still casts into it.
                BoundingBox splitLightBounds = GetBounds(split, lightView);
                Vector3 min = Vector3.Max(splitLightBounds.Min, sceneLightBounds.Min);
                Vector3 max = Vector3.Min(splitLightBounds.Max, sceneLightBounds.Max);
                lightViewProjections[i] = lightView * Matrix.CreateOrthographicOffCenter(min.X, max.X, min.Y, max.Y, -sceneLightBounds.Max.Z, -sceneLightBounds.Min.Z);
            }
        }

        public void BeginCreateShadow(int splitIndex)
        {
            GraphicsDevice.SetRenderTarget(0, renderTargets[splitIndex]);
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);
            CurrentTechnique = Techniques["CreateShadowMap"];
            Parameters["LightViewProjection"].SetValue(lightViewProjections[splitIndex]);
        }

        public void EndCreateShadow(int splitIndex)
        {
            GraphicsDevice.SetRenderTarget(0, null);
            shadowMaps[splitIndex] = renderTargets[splitIndex].GetTexture();
        }

        public void BeginApplyShadow()
        {
            CurrentTechnique = Techniques["ApplyShadowMap"];
            Parameters["View"].SetValue(Camera.View);
            Parameters["Projection"].SetValue(Camera.Projection);
            Parameters["LightDirection"].SetValue(LightDirection);
            Parameters["ShadowMaps"].SetValue(shadowMaps);
            Parameters["LightViewProjections"].SetValue(lightViewProjections);
            Parameters["SplitDistances"].SetValue(splitDistances);
        }

        /// <summary>
        /// Lets go of the shadow maps, so that their render targets can be drawn into next frame.
        /// </summary>
        public void EndApplyShadow()
        {
            Parameters["ShadowMaps"].SetValue(null);
        }

        /// <summary>
        /// Leaves the effect set to create the shadow maps of the next frame.
        /// </summary>
        public void EndPssm()
        {
            CurrentTechnique = Techniques["CreateShadowMap"];
        }

        private static BoundingBox GetBounds(Vector3[] points, Matrix transform)
        {
            BoundingBox bounds = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            foreach (Vector3 point in points)
            {
                Vector3 transformed = Vector3.Transform(point, transform);
                bounds.Min = Vector3.Min(bounds.Min, transformed);
                bounds.Max = Vector3.Max(bounds.Max, transformed);
            }
            return bounds;
        }
    }
}
