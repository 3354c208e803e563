// Stand-in for UnityEngine's Quaternion: rotations as unit quaternions. Euler angles follow Unity's
// convention (degrees, applied z first, then x, then y) and eulerAngles reads them back in 0..360.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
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

		public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0F)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n == 0F)
				return rotation;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		// Angle in degrees between the two rotations.
		public static float Angle(Quaternion a, Quaternion b)
		{
			// 2 atan2(|a - b|, |a + b|) with b turned to a's side: steady where the rotations are close.
			double sign = Dot(a, b) < 0F ? -1.0 : 1.0;
			double dx = a.x - sign * b.x, dy = a.y - sign * b.y, dz = a.z - sign * b.z, dw = a.w - sign * b.w;
			double sx = a.x + sign * b.x, sy = a.y + sign * b.y, sz = a.z + sign * b.z, sw = a.w + sign * b.w;
			double diff = Math.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw);
			double sum = Math.Sqrt(sx * sx + sy * sy + sz * sz + sw * sw);
			return (float)(2.0 * Math.Atan2(diff, sum) * 2.0 * (180.0 / Math.PI));
		}

		// The rotation whose forward (+z) is forward and whose up lies toward upwards.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity silently here; Unity also gives identity but logs that
			// the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0F)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10F)
				return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999F)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1E-06F)
					axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180F, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1F + d));
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			double d = Dot(from, to);
			if (d < 0)
			{
				to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
				d = -d;
			}
			double ka, kb;
			if (d > 0.9995)
			{
				ka = 1 - t;
				kb = t;
			}
			else
			{
				double theta = Math.Acos(d);
				double sin = Math.Sin(theta);
				ka = Math.Sin((1 - t) * theta) / sin;
				kb = Math.Sin(t * theta) / sin;
			}
			return Normalized(new Quaternion((float)(from.x * ka + to.x * kb), (float)(from.y * ka + to.y * kb),
				(float)(from.z * ka + to.z * kb), (float)(from.w * ka + to.w * kb)));
		}

		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(from, to) < 0F)
				to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
			return Normalized(new Quaternion(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t,
				from.z + (to.z - from.z) * t, from.w + (to.w - from.w) * t));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			// v + 2w(q x v) + 2 q x (q x v), with q the vector part.
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = 2F * Vector3.Cross(q, point);
			return point + rotation.w * t + Vector3.Cross(q, t);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 0.999999F; }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		static Quaternion Normalized(Quaternion q)
		{
			float n = Mathf.Sqrt(Dot(q, q));
			if (n < 1E-10F)
				return identity;
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// The rotation that takes the x, y and z axes to the given orthonormal right, up and forward.
		internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m01 = u.x, m02 = f.x;
			double m10 = r.y, m11 = u.y, m12 = f.y;
			double m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		// Reads the angles back from the rotation matrix R = Ry * Rx * Rz.
		static Vector3 ToEuler(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = x * x + y * y + z * z + w * w;
			if (n == 0)
				return Vector3.zero;
			double s = 2.0 / n;
			double m00 = 1 - s * (y * y + z * z);
			double m02 = s * (x * z + w * y);
			double m10 = s * (x * y + w * z);
			double m11 = 1 - s * (x * x + z * z);
			double m12 = s * (y * z - w * x);
			double m20 = s * (x * z - w * y);
			double m22 = 1 - s * (x * x + y * y);
			double ex, ey, ez;
			double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
			ex = Math.Asin(sinX);
			if (Math.Abs(sinX) < 0.9999999)
			{
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				ey = Math.Atan2(-m20, m00);
				ez = 0;
			}
			return new Vector3(Wrap360(ex), Wrap360(ey), Wrap360(ez));
		}

		static float Wrap360(double radians)
		{
			double deg = radians * (180.0 / Math.PI);
			deg %= 360.0;
			if (deg < 0)
				deg += 360.0;
			float f = (float)deg;
			return f >= 360F ? 0F : f;
		}
	}
}
