// Stand-in for XNA 3.1: vector math with XNA's public fields, handed on to System.Numerics.
using N2 = System.Numerics.Vector2;
using N3 = System.Numerics.Vector3;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// ToString is not overridden here, so a Vector2 prints as its type name, where XNA prints {X:…
    /// Y:…}.
    /// </summary>
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static implicit operator N2(Vector2 v) => new N2(v.X, v.Y);
        public static implicit operator Vector2(N2 v) => new Vector2(v.X, v.Y);

        public static Vector2 Zero => default;
        public static Vector2 One => new Vector2(1, 1);
        public static Vector2 UnitX => new Vector2(1, 0);
        public static Vector2 UnitY => new Vector2(0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => (N2)a + (N2)b;
        public static Vector2 operator *(Vector2 a, Vector2 b) => (N2)a * (N2)b;
        public static Vector2 operator *(Vector2 a, float s) => (N2)a * s;
        public static bool operator ==(Vector2 a, Vector2 b) => a.Equals(b);
        public static bool operator !=(Vector2 a, Vector2 b) => !a.Equals(b);

        public static Vector2 Clamp(Vector2 value, Vector2 min, Vector2 max) => N2.Clamp(value, min, max);
        public bool Equals(Vector2 other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
        public override int GetHashCode() => ((N2)this).GetHashCode();
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) : this(value, value, value) { }
        public Vector3(Vector2 value, float z) : this(value.X, value.Y, z) { }

        public static implicit operator N3(Vector3 v) => new N3(v.X, v.Y, v.Z);
        public static implicit operator Vector3(N3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 Zero => default;
        public static Vector3 One => new Vector3(1);
        public static Vector3 UnitX => new Vector3(1, 0, 0);
        public static Vector3 UnitY => new Vector3(0, 1, 0);
        public static Vector3 UnitZ => new Vector3(0, 0, 1);
        public static Vector3 Up => UnitY;
        public static Vector3 Down => new Vector3(0, -1, 0);
        public static Vector3 Right => UnitX;
        public static Vector3 Left => new Vector3(-1, 0, 0);
        public static Vector3 Forward => new Vector3(0, 0, -1);
        public static Vector3 Backward => UnitZ;

        public static Vector3 operator +(Vector3 a, Vector3 b) => (N3)a + (N3)b;
        public static Vector3 operator -(Vector3 a, Vector3 b) => (N3)a - (N3)b;
        public static Vector3 operator -(Vector3 a) => -(N3)a;
        public static Vector3 operator *(Vector3 a, Vector3 b) => (N3)a * (N3)b;
        public static Vector3 operator *(Vector3 a, float s) => (N3)a * s;
        public static Vector3 operator /(Vector3 a, float s) => (N3)a / s;
        public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
        public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);

        public float Length() => ((N3)this).Length();
        public float LengthSquared() => ((N3)this).LengthSquared();
        public void Normalize() => this = Normalize(this);

        public static Vector3 Normalize(Vector3 v) => N3.Normalize(v);
        public static float Dot(Vector3 a, Vector3 b) => N3.Dot(a, b);
        public static Vector3 Cross(Vector3 a, Vector3 b) => N3.Cross(a, b);
        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) => result = Cross(a, b);
        public static float Distance(Vector3 a, Vector3 b) => N3.Distance(a, b);
        public static Vector3 Min(Vector3 a, Vector3 b) => N3.Min(a, b);
        public static Vector3 Max(Vector3 a, Vector3 b) => N3.Max(a, b);
        public static Vector3 Transform(Vector3 v, Matrix m) => N3.Transform(v, m);
        public static Vector3 TransformNormal(Vector3 v, Matrix m) => N3.TransformNormal(v, m);

        public bool Equals(Vector3 other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
        public override int GetHashCode() => ((N3)this).GetHashCode();
        public override string ToString() => $"{{X:{X} Y:{Y} Z:{Z}}}";
    }
}
