// Stand-in for XNA 3.1: bounding box, point, rectangle, colour and MathHelper.
namespace Microsoft.Xna.Framework
{
    public struct BoundingBox
    {
        public Vector3 Min, Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public bool Intersects(BoundingBox box) =>
            Min.X <= box.Max.X && Max.X >= box.Min.X && Min.Y <= box.Max.Y && Max.Y >= box.Min.Y && Min.Z <= box.Max.Z && Max.Z >= box.Min.Z;

        /// <summary>
        /// Corners come in bit order (bit 0 picks X, bit 1 Y, bit 2 Z, clear for Min, set for Max),
        /// unlike XNA, which lists the Max.Z face first; only the set of corners is the same.
        /// </summary>
        public Vector3[] GetCorners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) == 0 ? Min.X : Max.X, (i & 2) == 0 ? Min.Y : Max.Y, (i & 4) == 0 ? Min.Z : Max.Z);
            return corners;
        }
    }

    public struct Point
    {
        public int X, Y;

        public Point(int x, int y) { X = x; Y = y; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left => X;
        public int Right => X + Width;
        public int Top => Y;
        public int Bottom => Y + Height;

        public void Inflate(int horizontalAmount, int verticalAmount)
        {
            X -= horizontalAmount;
            Y -= verticalAmount;
            Width += horizontalAmount * 2;
            Height += verticalAmount * 2;
        }
    }

    public struct Color : IEquatable<Color>
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b) { R = r; G = g; B = b; A = 255; }

        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Red => new Color(255, 0, 0);

        public Vector3 ToVector3() => new Vector3(R, G, B) / 255.0f;

        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public bool Equals(Color other) => R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);

        /// <summary>
        /// The four named colours print as their names here, where XNA prints every colour as {R:…
        /// G:… B:… A:…}.
        /// </summary>
        public override string ToString() =>
            this == White ? "White" : this == Black ? "Black" : this == Yellow ? "Yellow" : this == Red ? "Red" : $"{{R:{R} G:{G} B:{B} A:{A}}}";
    }

    public static class MathHelper
    {
        public const float Pi = MathF.PI;
        public const float TwoPi = MathF.PI * 2;
        public const float PiOver4 = MathF.PI / 4;

        public static float ToRadians(float degrees) => degrees * Pi / 180;
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float value1, float value2, float amount) => value1 + (value2 - value1) * amount;
    }
}
