// Stand-in for the Unity engine's math types (UnityEngine): Vector3, Vector2, Quaternion, Mathf and
// Random. Unity itself is not on these machines; only the members that the game calls are here.
using System;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    public static Vector3 back { get { return new Vector3(0, 0, -1); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

    public Vector3 normalized
    {
      get
      {
        float m = magnitude;
        return m > 1e-5f ? this / m : zero;
      }
    }

    public void Set(float newX, float newY, float newZ)
    {
      x = newX;
      y = newY;
      z = newZ;
    }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
      return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
      t = Mathf.Clamp01(t);
      return a + (b - a) * t;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
    public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
  }

  public struct Vector2
  {
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public void Set(float newX, float newY)
    {
      x = newX;
      y = newY;
    }
  }

  /// <summary>Rotations as Unity composes them: Euler applies z, then x, then y.</summary>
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

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      Vector3 n = axis.normalized;
      float half = angle * Mathf.Deg2Rad * 0.5f;
      float s = (float)Math.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z)
    {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }

    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

    public Vector3 eulerAngles
    {
      get
      {
        // Rows of the rotation matrix that Ry * Rx * Rz gives.
        float m12 = 2 * (y * z - w * x);
        float m10 = 2 * (x * y + w * z);
        float m11 = 1 - 2 * (x * x + z * z);
        float m02 = 2 * (x * z + w * y);
        float m22 = 1 - 2 * (x * x + y * y);
        float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1, 1));
        float ey = (float)Math.Atan2(m02, m22);
        float ez = (float)Math.Atan2(m10, m11);
        return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360), Mathf.Repeat(ey * Mathf.Rad2Deg, 360), Mathf.Repeat(ez * Mathf.Rad2Deg, 360));
      }
    }

    public static Quaternion LookRotation(Vector3 forward)
    {
      return LookRotation(forward, Vector3.up);
    }

    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
      Vector3 f = forward.normalized;
      // Unity also logs a message when forward is zero; this stub returns identity without one.
      if (f == Vector3.zero)
        return identity;
      Vector3 r = Vector3.Cross(up, f).normalized;
      if (r == Vector3.zero)
        return FromToRotation(Vector3.forward, f);
      Vector3 u = Vector3.Cross(f, r);
      // Columns r, u, f of the rotation matrix, turned into a quaternion.
      float trace = r.x + u.y + f.z;
      Quaternion q;
      if (trace > 0)
      {
        float s = (float)Math.Sqrt(trace + 1) * 2;
        q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
      }
      else if (r.x > u.y && r.x > f.z)
      {
        float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
        q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
      }
      else if (u.y > f.z)
      {
        float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
        q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
      }
      else
      {
        float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
        q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
      }
      return q.Normalized();
    }

    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
      Vector3 a = from.normalized;
      Vector3 b = to.normalized;
      float d = Vector3.Dot(a, b);
      if (d < -0.999999f)
      {
        Vector3 axis = Vector3.Cross(Vector3.right, a);
        if (axis.magnitude < 1e-5f)
          axis = Vector3.Cross(Vector3.up, a);
        return AngleAxis(180, axis);
      }
      Vector3 c = Vector3.Cross(a, b);
      return new Quaternion(c.x, c.y, c.z, 1 + d).Normalized();
    }

    public void ToAngleAxis(out float angle, out Vector3 axis)
    {
      float cw = Mathf.Clamp(w, -1, 1);
      angle = 2 * (float)Math.Acos(cw) * Mathf.Rad2Deg;
      float s = (float)Math.Sqrt(1 - cw * cw);
      axis = s < 1e-6f ? Vector3.right : new Vector3(x / s, y / s, z / s);
    }

    public static float Angle(Quaternion a, Quaternion b)
    {
      float d = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
      // Unity returns 0 once the dot product is within a small epsilon of 1, but here only at 1 or
      // above, so two nearly equal rotations can give a small nonzero angle.
      return d >= 1 ? 0 : 2 * (float)Math.Acos(d) * Mathf.Rad2Deg;
    }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
      return new Quaternion(a.x + (b.x * sign - a.x) * t, a.y + (b.y * sign - a.y) * t, a.z + (b.z * sign - a.z) * t, a.w + (b.w * sign - a.w) * t).Normalized();
    }

    /// <summary>
    /// Unity steps by a spherical interpolation capped at 1, so the result turns exactly
    /// maxDegreesDelta toward to. Here Lerp blends the components and normalizes, so a partial step
    /// turns by an angle that is not exactly maxDegreesDelta. Lerp also clamps t to 0..1, so a
    /// negative maxDegreesDelta gives from instead of turning away.
    /// </summary>
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
      float angle = Angle(from, to);
      return angle == 0 ? to : Lerp(from, to, maxDegreesDelta / angle);
    }

    public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

    Quaternion Normalized()
    {
      float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
      return new Quaternion(x / m, y / m, z / m, w / m);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180;
    public const float Rad2Deg = 180 / PI;
    public const float Infinity = float.PositiveInfinity;

    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static float Abs(float f) { return Math.Abs(f); }
    public static float Min(float a, float b) { return Math.Min(a, b); }
    public static int Min(int a, int b) { return Math.Min(a, b); }
    public static float Max(float a, float b) { return Math.Max(a, b); }
    public static int Max(int a, int b) { return Math.Max(a, b); }
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    public static int RoundToInt(float f) { return (int)Math.Round(f); }
    public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    public static float Clamp01(float value) { return Clamp(value, 0, 1); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float InverseLerp(float a, float b, float value) { return a != b ? Clamp01((value - a) / (b - a)) : 0; }
    public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0, length); }

    public static float MoveTowards(float current, float target, float maxDelta)
    {
      return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }
  }

  public static class Random
  {
    /// <summary>
    /// Numbers come from System.Random, so a seed given to InitState repeats a sequence only within
    /// this stub and never yields the numbers Unity's own generator gives for that seed.
    /// </summary>
    static System.Random generator = new System.Random();

    public static void InitState(int seed) { generator = new System.Random(seed); }

    /// <summary>
    /// Unity's float Range can return max itself; NextDouble stays below 1, so this one never does.
    /// </summary>
    public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

    /// <summary>As Unity: the upper bound is excluded.</summary>
    public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
  }
}
