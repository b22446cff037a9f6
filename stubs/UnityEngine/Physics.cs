// Stand-in for the Unity engine (not Unity): physics on the ground plane (x, z). A BoxCollider is
// the rectangle of its center and size under its transform's scale and rotation, a CapsuleCollider
// the circle of its radius; casts find the nearest collider on the mask's layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>
        /// The distance along the ray (unit direction) at which it enters this shape grown by
        /// grow: 0 from inside, infinity when it never does.
        /// </summary>
        internal virtual float Cast(Vector3 origin, Vector3 direction, float grow) => float.PositiveInfinity;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size;

        internal override float Cast(Vector3 origin, Vector3 direction, float grow)
        {
            Quaternion rotation = transform.rotation;
            Vector3 scale = transform.lossyScale, half = Vector3.Scale(scale, size) / 2;
            Vector3 from = origin - transform.position - rotation * Vector3.Scale(scale, center);
            float enter = 0, exit = float.PositiveInfinity;
            foreach (var (axis, extent) in new[] { (new Vector3(1, 0, 0), half.x + grow), (Vector3.forward, half.z + grow) }) {
                Vector3 worldAxis = rotation * axis;
                float start = Vector3.Dot(from, worldAxis), speed = Vector3.Dot(direction, worldAxis);
                if (MathF.Abs(speed) < 1e-6f) {
                    if (MathF.Abs(start) > extent) return float.PositiveInfinity;
                    continue;
                }
                float near = (-extent - start) / speed, far = (extent - start) / speed;
                enter = Math.Max(enter, Math.Min(near, far));
                exit = Math.Min(exit, Math.Max(near, far));
            }
            return enter <= exit ? enter : float.PositiveInfinity;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius;

        internal override float Cast(Vector3 origin, Vector3 direction, float grow)
        {
            Vector3 from = origin - transform.position;
            from.y = 0;
            float reach = radius + grow, along = Vector3.Dot(from, direction), outside = from.sqrMagnitude - reach * reach;
            if (outside <= 0) return 0;
            float disc = along * along - outside;
            return along > 0 || disc < 0 ? float.PositiveInfinity : -along - MathF.Sqrt(disc);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public class Collision
    {
        public Transform transform;
    }

    public static class LayerMask
    {
        // The project's layers.
        static readonly string[] layers = { "Default", "SolidObject", "Enemy" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(name => 1 << NameToLayer(name));
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            SphereCast(new Ray(origin, direction), 0, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 flat = new Vector3(ray.direction.x, 0, ray.direction.z).normalized;
            float nearest = float.PositiveInfinity;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) == 1)) {
                float distance = collider.Cast(ray.origin, flat, radius);
                if (distance <= maxDistance && distance < nearest) {
                    nearest = distance;
                    hitInfo = new RaycastHit { transform = collider.transform, point = ray.origin + flat * distance };
                }
            }
            return nearest <= maxDistance;
        }

        internal static IEnumerable<Collider> Overlapping(Collider body) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.gameObject != body.gameObject && c.Cast(body.transform.position, Vector3.forward, ((CapsuleCollider)body).radius) == 0);
    }

    public class Rigidbody : Component
    {
        HashSet<Collider> touching = new HashSet<Collider>(), triggers = new HashSet<Collider>();

        public Quaternion rotation => transform.rotation;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>Moves unless the new place overlaps a solid collider; the first touch sends OnCollisionEnter.</summary>
        public void MovePosition(Vector3 position)
        {
            Vector3 old = transform.position;
            transform.position = position;
            var solids = Physics.Overlapping(GetComponent<Collider>()).Where(c => !c.isTrigger).ToHashSet();
            if (solids.Count > 0) transform.position = old;
            foreach (var solid in solids.Except(touching)) Send("OnCollisionEnter", new Collision { transform = solid.transform });
            touching = solids;
        }

        // After the Updates: OnTriggerEnter on the first frame of an overlap, OnTriggerStay on every one.
        internal void Touch()
        {
            var now = Physics.Overlapping(GetComponent<Collider>()).Where(c => c.isTrigger).ToHashSet();
            foreach (var trigger in now) {
                if (!triggers.Contains(trigger)) Send("OnTriggerEnter", trigger);
                Send("OnTriggerStay", trigger);
            }
            triggers = now;
        }

        void Send(string message, object arg)
        {
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList()) script.Send(message, arg);
        }
    }
}
