using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Oops.Xna.Framework.Graphics
{
    /// <summary>
    /// The animation of a skinned model: a texture of bone transforms, one row a frame, and the
    /// named clips that run over its rows.
    /// </summary>
    public class SkinningData
    {
        public SkinningData(Texture2D animationTexture, Dictionary<string, AnimationClip> animationClips)
        {
            AnimationTexture = animationTexture;
            AnimationClips = animationClips;
        }

        public Texture2D AnimationTexture { get; private set; }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
    }

    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, int startFrame, int frameCount)
        {
            Duration = duration;
            StartFrame = startFrame;
            FrameCount = frameCount;
        }

        public TimeSpan Duration { get; private set; }

        public int StartFrame { get; private set; }

        public int FrameCount { get; private set; }
    }

    /// <summary>
    /// Reads the animation texture, then the clip count and each clip's name, duration in seconds,
    /// first row and row count.
    /// </summary>
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            Texture2D animationTexture = input.ReadObject<Texture2D>();
            Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();
            for (int count = input.ReadInt32(); count > 0; count--)
                animationClips.Add(input.ReadString(), new AnimationClip(TimeSpan.FromSeconds(input.ReadSingle()), input.ReadInt32(), input.ReadInt32()));
            return new SkinningData(animationTexture, animationClips);
        }
    }
}
