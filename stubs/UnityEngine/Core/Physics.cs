// Stands in for Unity's LayerMask, Ray, RaycastHit, Collider, BoxCollider and Physics. Raycasts test the world
// boxes of enabled BoxColliders on active objects whose layer is in the mask; there is no physics simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        // The project's own layers get numbers from 8 up, in the order they are first asked for.
        public static int NameToLayer(string layerName)
        {
            int i = s_Names.IndexOf(layerName);
            if (i >= 0)
                return i;
            // Unity returns -1 for a name with no layer set up, but this stub never returns -1 and
            // appends the name instead; the first time, it fills slots 6 and 7 with empty names.
            while (s_Names.Count < 8)
                s_Names.Add("");
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }

        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public Vector3 point { get; set; }

        public float distance { get; set; }
    }

    /// <summary>
    /// The base Intersect always misses, so Physics.Raycast never hits a Collider subclass without
    /// its own override in this stub, whereas Unity raycasts against every collider type.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the (world) ray to this collider, or -1 when missed.
        internal virtual float Intersect(Vector3 origin, Vector3 direction) { return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override float Intersect(Vector3 origin, Vector3 direction)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            // When the origin lies inside the box, near stays negative and the result is clamped
            // to 0, so Raycast reports a hit at distance 0 in this stub, whereas Unity's
            // Physics.Raycast does not detect a collider that the ray starts inside.
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                        return -1f;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
                if (near > far || far < 0f)
                    return -1f;
            }
            // Parameters are in units of the world direction, so they are world distances for a unit direction.
            return Math.Max(near, 0f);
        }
    }

    public class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    if (col == null || !col.enabled)
                        continue;
                    float dist = col.Intersect(origin, dir);
                    if (dist >= 0f && dist <= maxDistance && dist < best)
                    {
                        best = dist;
                        hitInfo.m_Collider = col;
                        hitInfo.point = origin + dir * dist;
                        hitInfo.distance = dist;
                    }
                }
            }
            return hitInfo.m_Collider != null;
        }
    }
}
