// A stand-in for the Unity engine: bodies moved by forces, drag and gravity, with no collision detection.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity bodies with no collision detection: forces change velocity at once, and each
    /// step moves a body, turns it only about world up, then adds gravity and damps speed.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }

    public enum RigidbodyConstraints
    {
        None
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Mass stays fixed at 1 and cannot be set, as it can in Unity.
        /// </summary>
        const float Mass = 1.0f;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * Engine.FixedStep / Mass;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Engine.FixedStep;
                    break;
                case ForceMode.Impulse:
                    velocity += force / Mass;
                    break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            angularVelocity += transform.rotation * torque * Engine.FixedStep / Mass;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            angularVelocity += Vector3.Cross(position - transform.position, force) * Engine.FixedStep / Mass;
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                return;
            }
            transform.position += velocity * dt;
            float degrees = angularVelocity.y * dt * 180.0f / (float)Math.PI;
            transform.rotation = Quaternion.AngleAxis(degrees, Vector3.up) * transform.rotation;
            if (useGravity)
            {
                velocity += new Vector3(0.0f, -9.81f * dt, 0.0f);
            }
            velocity *= Math.Max(0.0f, 1.0f - drag * dt);
            angularVelocity *= Math.Max(0.0f, 1.0f - angularDrag * dt);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                Rigidbody own = GetComponent<Rigidbody>();
                return own || transform.parent == null ? own : transform.parent.GetComponent<Rigidbody>();
            }
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            Engine.ignoredPairs.Add((collider1, collider2));
            Engine.ignoredPairs.Add((collider2, collider1));
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return Engine.ignoredPairs.Contains((collider1, collider2));
        }
    }
}
