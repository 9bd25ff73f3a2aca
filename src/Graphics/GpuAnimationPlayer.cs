using System;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Graphics
{
    /// <summary>
    /// Plays a clip of a skinning data's animation texture, looping it; the shader reads the bone
    /// transforms from the texture's row for the current frame.
    /// </summary>
    public class GpuAnimationPlayer
    {
        private SkinningData skinningData;
        private AnimationClip currentClip;
        private TimeSpan currentTime;

        public GpuAnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
        }

        public int AnimationFrame => currentClip.StartFrame + (int)(currentTime.Ticks * currentClip.FrameCount / currentClip.Duration.Ticks);

        public void StartClip(string name)
        {
            currentClip = skinningData.AnimationClips[name];
            currentTime = TimeSpan.Zero;
        }

        public void Update(GameTime gameTime)
        {
            currentTime = TimeSpan.FromTicks((currentTime + gameTime.ElapsedGameTime).Ticks % currentClip.Duration.Ticks);
        }
    }
}
