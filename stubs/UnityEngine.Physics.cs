// Stand-in for the Unity engine's physics (UnityEngine): rigid bodies, spring joints, box and sphere
// colliders with contacts and triggers. Plain, not Unity's physics engine: each step moves forces into
// velocity and velocity into position, and a falling body is set down on the collider below it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum ForceMode
  {
    Force,
    Acceleration,
    Impulse,
    VelocityChange
  }

  [Flags]
  public enum RigidbodyConstraints
  {
    None = 0,
    FreezePositionX = 2,
    FreezePositionY = 4,
    FreezePositionZ = 8,
    FreezeRotationX = 16,
    FreezeRotationY = 32,
    FreezeRotationZ = 64
  }

  public class Rigidbody : Component
  {
    public float mass = 1;
    public float drag;
    public bool useGravity = true;
    public bool isKinematic;
    public Vector3 velocity;
    public Vector3 angularVelocity;
    public RigidbodyConstraints constraints;
    public Vector3 centerOfMass;
    /// <summary>
    /// Unity computes the inertia tensor from the colliders and the mass unless it is set; here it
    /// stays one on each axis until assigned.
    /// </summary>
    public Vector3 inertiaTensor = Vector3.one;

    // Force and torque wait for the next step, as in Unity; the rest changes velocity at once there.
    Vector3 force;
    Vector3 deltaV;
    Vector3 torque;
    Vector3 deltaW;

    public Vector3 position
    {
      get { return transform.position; }
      set { transform.position = value; }
    }

    public Quaternion rotation
    {
      get { return transform.rotation; }
      set { transform.rotation = value; }
    }

    public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
    {
      switch (mode)
      {
        case ForceMode.Force: force += f; break;
        case ForceMode.Acceleration: force += f * mass; break;
        case ForceMode.Impulse: deltaV += f / mass; break;
        case ForceMode.VelocityChange: deltaV += f; break;
      }
    }

    public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(rotation * f, mode); }

    public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
    {
      // Unity rotates torque into the body's principal axes, using inertiaTensorRotation and the
      // body's rotation. Here each world-axis component is divided straight by inertiaTensor.
      Vector3 perInertia = new Vector3(t.x / inertiaTensor.x, t.y / inertiaTensor.y, t.z / inertiaTensor.z);
      switch (mode)
      {
        case ForceMode.Force: torque += perInertia; break;
        case ForceMode.Acceleration: torque += t; break;
        case ForceMode.Impulse: deltaW += perInertia; break;
        case ForceMode.VelocityChange: deltaW += t; break;
      }
    }

    public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(rotation * t, mode); }

    public void AddForceAtPosition(Vector3 f, Vector3 at, ForceMode mode = ForceMode.Force)
    {
      AddForce(f, mode);
      AddTorque(Vector3.Cross(at - (position + rotation * centerOfMass), f), mode);
    }

    /// <summary>
    /// Unity applies MoveRotation during the next physics step; this sets the rotation at once.
    /// </summary>
    public void MoveRotation(Quaternion rot) { rotation = rot; }

    internal void Integrate(float dt)
    {
      if (!isKinematic)
      {
        velocity += deltaV + force * (dt / mass) + (useGravity ? Physics.gravity * dt : Vector3.zero);
        velocity *= Mathf.Clamp01(1 - drag * dt);
        angularVelocity += deltaW + torque * dt;
        velocity = Freeze(velocity, RigidbodyConstraints.FreezePositionX);
        angularVelocity = Freeze(angularVelocity, RigidbodyConstraints.FreezeRotationX);
        position += velocity * dt;
        float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
        if (angle > 0)
          rotation = Quaternion.AngleAxis(angle, angularVelocity) * rotation;
      }
      force = deltaV = torque = deltaW = Vector3.zero;
    }

    Vector3 Freeze(Vector3 v, RigidbodyConstraints xFlag)
    {
      int x = (int)xFlag;
      return new Vector3(((int)constraints & x) != 0 ? 0 : v.x, ((int)constraints & (x * 2)) != 0 ? 0 : v.y, ((int)constraints & (x * 4)) != 0 ? 0 : v.z);
    }
  }

  public class Joint : Component
  {
    public Rigidbody connectedBody;
    public float breakForce = Mathf.Infinity;
    public bool enableCollision;
    public bool autoConfigureConnectedAnchor = true;
    public Vector3 connectedAnchor;
  }

  /// <summary>Pulls its body's origin and connectedBody's connectedAnchor together; both bodies are pulled.</summary>
  public class SpringJoint : Joint
  {
    public float spring = 10;
    public float damper = 0.2f;

    internal void Apply()
    {
      // Unity treats a null connectedBody as a fixed point in the world, but here connectedBody
      // must be set. The spring also acts on this body's origin, with none of Unity's anchor,
      // minDistance or maxDistance.
      Rigidbody body = GetComponent<Rigidbody>();
      if (autoConfigureConnectedAnchor)
      {
        connectedAnchor = connectedBody.transform.InverseTransformPoint(transform.position);
        autoConfigureConnectedAnchor = false;
      }
      Vector3 anchor = connectedBody.transform.TransformPoint(connectedAnchor);
      Vector3 f = (anchor - transform.position) * spring + (connectedBody.velocity - body.velocity) * damper;
      if (f.magnitude > breakForce)
      {
        Destroy(this);
        Engine.Send(gameObject, "OnJointBreak", f.magnitude);
        return;
      }
      body.AddForce(f);
      connectedBody.AddForce(-f);
    }
  }

  public class Collider : Component
  {
    public bool enabled = true;
    public bool isTrigger;
    public Vector3 center;

    internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

    internal virtual Vector3 HalfExtents() { return Vector3.zero; }

    internal Vector3 Centre() { return transform.TransformPoint(center); }
  }

  public class BoxCollider : Collider
  {
    public Vector3 size = Vector3.one;

    internal override Vector3 HalfExtents() { return Vector3.Scale(size, transform.LossyScale()) * 0.5f; }
  }

  public class SphereCollider : Collider
  {
    public float radius = 0.5f;

    internal override Vector3 HalfExtents()
    {
      Vector3 s = transform.LossyScale();
      return Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z));
    }
  }

  /// <summary>
  /// Unity's Collision also carries contacts, relativeVelocity, collider and more; this one holds
  /// only the other GameObject.
  /// </summary>
  public class Collision
  {
    public GameObject gameObject { get; internal set; }
  }

  /// <summary>The step: joints, then bodies, then contacts between world-aligned boxes.</summary>
  public static class Physics
  {
    /// <summary>
    /// Unity's Physics.gravity can be assigned at run time; this value is fixed.
    /// </summary>
    public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    internal static void Step(float dt)
    {
      List<Rigidbody> bodies = new List<Rigidbody>();
      List<SpringJoint> joints = new List<SpringJoint>();
      List<Collider> colliders = new List<Collider>();
      List<Rigidbody> owners = new List<Rigidbody>();
      foreach (GameObject go in Engine.objects)
      {
        if (!go.activeInHierarchy)
          continue;
        bodies.AddRange(go.GetComponents<Rigidbody>());
        joints.AddRange(go.GetComponents<SpringJoint>());
        foreach (Collider c in go.GetComponents<Collider>())
        {
          if (c.enabled)
          {
            colliders.Add(c);
            owners.Add(c.attachedRigidbody);
          }
        }
      }
      foreach (SpringJoint joint in joints)
        joint.Apply();
      foreach (Rigidbody body in bodies)
        body.Integrate(dt);

      HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
      for (int i = 0; i < colliders.Count; i++)
      {
        for (int j = i + 1; j < colliders.Count; j++)
        {
          Collider a = colliders[i];
          Collider b = colliders[j];
          Rigidbody ra = owners[i];
          Rigidbody rb = owners[j];
          // Unity sends collision messages only when at least one side has a non-kinematic body.
          // Here a kinematic body touching a collider with no body gets them too.
          if ((ra == null && rb == null) || ra == rb || Joined(ra, rb) || Joined(rb, ra) || !Overlap(a, b))
            continue;
          bool entered = now.Add((a, b)) && !touching.Contains((a, b));
          if (a.isTrigger || b.isTrigger)
          {
            if (entered)
            {
              Engine.Send(Target(a, ra), "OnTriggerEnter", b);
              Engine.Send(Target(b, rb), "OnTriggerEnter", a);
            }
            // Unlike Unity, triggers get no OnTriggerStay, and no pair gets OnTriggerExit or
            // OnCollisionExit when it separates; touching only serves to tell entered pairs from
            // staying ones.
            continue;
          }
          if (!SetDown(ra, a, b, rb))
            SetDown(rb, b, a, ra);
          string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
          Engine.Send(Target(a, ra), message, new Collision { gameObject = b.gameObject });
          Engine.Send(Target(b, rb), message, new Collision { gameObject = a.gameObject });
        }
      }
      touching = now;
    }

    static GameObject Target(Collider c, Rigidbody body) { return body != null ? body.gameObject : c.gameObject; }

    static bool Joined(Rigidbody a, Rigidbody b)
    {
      if (a == null || b == null)
        return false;
      foreach (Joint joint in a.gameObject.GetComponents<Joint>())
      {
        if (joint.connectedBody == b && !joint.enableCollision)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Unlike Unity, which tests the true shapes, every collider is tested as a box aligned to the
    /// world axes with rotation ignored. A sphere counts as a cube whose half-side is its radius
    /// times the largest scale.
    /// </summary>
    static bool Overlap(Collider a, Collider b)
    {
      Vector3 d = a.Centre() - b.Centre();
      Vector3 reach = a.HalfExtents() + b.HalfExtents();
      return Math.Abs(d.x) <= reach.x && Math.Abs(d.y) <= reach.y && Math.Abs(d.z) <= reach.z;
    }

    /// <summary>
    /// A falling body above the other collider's centre rests flat on its top (upside down if it came
    /// down that way), stops spinning, and moves down no faster than the other's body.
    /// </summary>
    static bool SetDown(Rigidbody body, Collider c, Collider other, Rigidbody otherBody)
    {
      if (body == null || !body.useGravity || body.isKinematic || c.Centre().y <= other.Centre().y)
        return false;
      float top = other.Centre().y + other.HalfExtents().y;
      float bottom = c.Centre().y - c.HalfExtents().y;
      body.position += Vector3.up * (top - bottom);
      float otherSpeed = otherBody != null ? otherBody.velocity.y : 0;
      if (body.velocity.y < otherSpeed)
        body.velocity = new Vector3(body.velocity.x, otherSpeed, body.velocity.z);
      Quaternion flat = other.transform.rotation;
      if (Vector3.Dot(body.transform.up, flat * Vector3.up) < 0)
        flat = flat * Quaternion.Euler(180, 0, 0);
      body.rotation = flat;
      body.angularVelocity = Vector3.zero;
      return true;
    }
  }
}
