/*
 * Extension methods on System.Random that give random vectors and rotations. Each vector component
 * is interpolated between its own bounds by a separate NextDouble draw, and the rotation turns
 * such a vector of degree angles into a quaternion.
 */
using System;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework
{
    public static class RandomExtension
    {
        public static Vector3 NextVector3(this Random random, float min, float max)
        {
            return random.NextVector3(min, max, min, max, min, max);
        }

        public static Vector3 NextVector3(this Random random, float minX, float maxX, float minY, float maxY, float minZ, float maxZ)
        {
            // NextDouble lies in [0, 1), so each component runs from its min up to, but not
            // including, its max; a min above max gives the reversed range.
            return new Vector3(
                MathHelper.Lerp(minX, maxX, (float)random.NextDouble()),
                MathHelper.Lerp(minY, maxY, (float)random.NextDouble()),
                MathHelper.Lerp(minZ, maxZ, (float)random.NextDouble()));
        }

        /// <summary>
        /// A rotation whose pitch, yaw and roll are random angles in degrees, within the X, Y and Z
        /// bounds.
        /// </summary>
        public static Quaternion NextQuaternion(this Random random, float minX, float maxX, float minY, float maxY, float minZ, float maxZ)
        {
            Vector3 angles = random.NextVector3(minX, maxX, minY, maxY, minZ, maxZ);
            // CreateFromYawPitchRoll takes yaw first, so the Y angle leads, then X, then Z; for
            // example, Y bounds of 50 to 70 give a yaw between 50 and 70 degrees.
            return Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(angles.Y), MathHelper.ToRadians(angles.X), MathHelper.ToRadians(angles.Z));
        }
    }
}
