// Stand-in for XNA 3.1: matrices and quaternions with XNA's fields and conventions, handed on to System.Numerics.
using M = System.Numerics.Matrix4x4;
using Q = System.Numerics.Quaternion;

namespace Microsoft.Xna.Framework
{
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static implicit operator M(Matrix m) => new M(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        public static implicit operator Matrix(M m) => new Matrix { M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14, M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24, M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34, M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44 };

        public static Matrix Identity => M.Identity;

        /// <summary>
        /// These are read-only here, whereas XNA's Right, Up, Backward and Forward can also be set,
        /// which writes the matching row.
        /// </summary>
        public Vector3 Right => new Vector3(M11, M12, M13);
        public Vector3 Up => new Vector3(M21, M22, M23);
        public Vector3 Backward => new Vector3(M31, M32, M33);
        public Vector3 Forward => -Backward;

        public static Matrix operator *(Matrix a, Matrix b) => (M)a * (M)b;
        public static bool operator ==(Matrix a, Matrix b) => a.Equals(b);
        public static bool operator !=(Matrix a, Matrix b) => !a.Equals(b);

        public static Matrix CreateTranslation(Vector3 position) => M.CreateTranslation(position);
        public static Matrix CreateScale(float scale) => M.CreateScale(scale);
        public static Matrix CreateScale(Vector3 scales) => M.CreateScale(scales);
        public static Matrix CreateRotationX(float radians) => M.CreateRotationX(radians);
        public static Matrix CreateRotationY(float radians) => M.CreateRotationY(radians);
        public static Matrix CreateRotationZ(float radians) => M.CreateRotationZ(radians);
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) => M.CreateFromAxisAngle(axis, angle);
        public static Matrix CreateFromQuaternion(Quaternion q) => M.CreateFromQuaternion(q);
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up) => M.CreateLookAt(position, target, up);
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far) => M.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far);
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float near, float far) => M.CreateOrthographicOffCenter(left, right, bottom, top, near, far);
        public static Matrix Transpose(Matrix m) => M.Transpose(m);
        public static Matrix Invert(Matrix m) { M.Invert(m, out M result); return result; }

        public bool Equals(Matrix other) => ((M)this).Equals(other);
        public override bool Equals(object obj) => obj is Matrix m && Equals(m);
        public override int GetHashCode() => ((M)this).GetHashCode();
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static implicit operator Q(Quaternion q) => new Q(q.X, q.Y, q.Z, q.W);
        public static implicit operator Quaternion(Q q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        public static Quaternion Normalize(Quaternion q) => Q.Normalize(q);
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) => Q.CreateFromYawPitchRoll(yaw, pitch, roll);
        public static Quaternion CreateFromRotationMatrix(Matrix m) => Q.CreateFromRotationMatrix(m);
    }
}
