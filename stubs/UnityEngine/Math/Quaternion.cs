// Stand-in for UnityEngine.Quaternion (Unity engine): rotation quaternion, Unity's Z-X-Y Euler order.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Only Euler, Inverse and the two products are here; Unity's Quaternion also has AngleAxis,
    /// LookRotation, Slerp, Angle and Dot.
    /// </summary>
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Degrees in [0, 360), as Unity reports them: the rotation is read back as Y * X * Z.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0;
            double hy = y * Math.PI / 360.0;
            double hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // q = qy * qx * qz
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            if (n < 1e-12f)
            {
                return identity;
            }
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        /// <summary>
        /// The rotation is computed in double and rounded to float once, so results can differ in
        /// the last bits from Unity, which works in float throughout.
        /// </summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            double qx = rotation.x, qy = rotation.y, qz = rotation.z, qw = rotation.w;
            double x2 = qx * 2.0, y2 = qy * 2.0, z2 = qz * 2.0;
            double xx = qx * x2, yy = qy * y2, zz = qz * z2;
            double xy = qx * y2, xz = qx * z2, yz = qy * z2;
            double wx = qw * x2, wy = qw * y2, wz = qw * z2;
            double px = point.x, py = point.y, pz = point.z;
            return new Vector3(
                (float)((1.0 - (yy + zz)) * px + (xy - wz) * py + (xz + wy) * pz),
                (float)((xy + wz) * px + (1.0 - (xx + zz)) * py + (yz - wx) * pz),
                (float)((xz - wy) * px + (yz + wx) * py + (1.0 - (xx + yy)) * pz));
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            double n = qx * qx + qy * qy + qz * qz + qw * qw;
            if (n < 1e-12)
            {
                return Vector3.zero;
            }
            double s = 2.0 / n;
            double m00 = 1.0 - s * (qy * qy + qz * qz);
            double m02 = s * (qx * qz + qw * qy);
            double m10 = s * (qx * qy + qw * qz);
            double m11 = 1.0 - s * (qx * qx + qz * qz);
            double m12 = s * (qy * qz - qw * qx);
            double m20 = s * (qx * qz - qw * qy);
            double m22 = 1.0 - s * (qx * qx + qy * qy);

            double sinX = -m12;
            double ax, ay, az;
            if (sinX >= 0.9999999)
            {
                ax = Math.PI / 2.0;
                ay = Math.Atan2(-m20, m00);
                az = 0.0;
            }
            else if (sinX <= -0.9999999)
            {
                ax = -Math.PI / 2.0;
                ay = Math.Atan2(-m20, m00);
                az = 0.0;
            }
            else
            {
                ax = Math.Asin(sinX);
                ay = Math.Atan2(m02, m22);
                az = Math.Atan2(m10, m11);
            }
            return new Vector3(NormalizeAngle(ax), NormalizeAngle(ay), NormalizeAngle(az));
        }

        private static float NormalizeAngle(double radians)
        {
            double deg = radians * 180.0 / Math.PI;
            deg %= 360.0;
            if (deg < 0.0)
            {
                deg += 360.0;
            }
            // Values a hair below 360 read back as 0, as Unity's do.
            if (deg > 359.99999)
            {
                deg = 0.0;
            }
            return (float)deg;
        }

        /// <summary>
        /// This stub defines no == operator, so only exact Equals is available; Unity's == counts
        /// two rotations as equal when their dot product is above 1 - 1e-6.
        /// </summary>
        public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
        public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
