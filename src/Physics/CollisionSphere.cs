/*
 * A sphere shape: an axis-aligned box around its centre, a solid ball's mass, and the entry point
 * of a ray.
 */
using System;
using Microsoft.Xna.Framework;

namespace Oops.Xna.Framework.Physics
{
    public class CollisionSphere : CollisionShape
    {
        public float Radius { get; set; } = 1.0f;

        internal override void UpdateBoundingBox()
        {
            BoundingBox = new BoundingBox(Position - new Vector3(Radius), Position + new Vector3(Radius));
        }

        internal override float CalculateMass(float density, out Vector3 inertia)
        {
            // The mass is density·4/3·π·r³, and the inertia is 2/5·m·r² about every axis.
            float mass = density * 4.0f / 3.0f * MathHelper.Pi * Radius * Radius * Radius;
            inertia = new Vector3(0.4f * mass * Radius * Radius);
            return mass;
        }

        internal override bool Intersects(ref CollisionRay ray, out float fraction, out Vector3 normal)
        {
            Vector3 offset = ray.Position - Position;
            float a = ray.Vector.LengthSquared();
            float b = Vector3.Dot(offset, ray.Vector);
            float discriminant = b * b - a * (offset.LengthSquared() - Radius * Radius);
            // The smaller root is where the ray enters. Worked example: sphere at the origin with
            // r=1, ray from (0,0,-3) to (0,0,3): a=36, b=-18, discriminant 36, fraction (18-6)/36
            // = 1/3, the hit is (0,0,-1) and so is the normal.
            fraction = (-b - (float)Math.Sqrt(discriminant)) / a;
            normal = (offset + ray.Vector * fraction) / Radius;
            return discriminant >= 0.0f && fraction >= 0.0f && fraction <= 1.0f;
        }
    }
}
