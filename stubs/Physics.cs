// Stand-in for the Unity engine's physics (UnityEngine): plain spheres for colliders, ray and
// overlap queries, rigidbodies that keep and apply their velocity. No gravity, no contact solving:
// the host delivers contacts and triggers with GameObject.SendMessage. Not Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every collider acts as a sphere of radius `size`, used by both the ray test and the overlap
    /// test: a capsule's radius, or 0.5 for any other collider.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Collider : Behaviour
    {
        internal virtual float size => 0.5f;
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;
        public Vector3 center;
        internal override float size => radius;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyInterpolation interpolation;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unity divides Force and Impulse by the body's mass, but this stub has no mass. It
            // adds an Impulse to the velocity unchanged, and treats Force and Acceleration alike,
            // scaling both by the frame time.
            if (mode == ForceMode.Impulse) velocity += force;
            else velocity += force * Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        /// <summary>Host side: a contact with the other object at a point.</summary>
        public Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled);

        /// <summary>The nearest collider on the mask's layers along the ray; one around the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 toOrigin = origin - c.transform.position;
                float b = Vector3.Dot(toOrigin, d), outside = toOrigin.sqrMagnitude - c.size * c.size;
                if (outside <= 0 || b * b - outside < 0) continue;
                float distance = -b - Mathf.Sqrt(b * b - outside);
                if (distance < 0 || distance > maxDistance) continue;
                maxDistance = distance;
                hitInfo.point = origin + d * distance;
                found = true;
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.size).ToArray();
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>One event, at the hit object's position.</summary>
        public static int GetCollisionEvents(ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.Add(new ParticleCollisionEvent { intersection = go.transform.position });
            return 1;
        }
    }
}
