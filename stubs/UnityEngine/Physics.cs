// Stand-in for the Unity engine, written for this project: plain geometric physics and navigation (axis-aligned bounds, walkable rectangles).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal virtual Vector3 Size => Vector3.zero;
        internal Bounds bounds
        {
            get { Vector3 l = transform.lossyScale; return new Bounds(transform.position, Vector3.Scale(Size, new Vector3(Mathf.Abs(l.x), Mathf.Abs(l.y), Mathf.Abs(l.z)))); }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Size => size;
    }

    public class Collision { }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
        public float distance { get; set; }
    }

    public static class Physics
    {
        /// <summary>Sweeps a box of the given half extents along the ray against the bounds of every active collider in the mask.</summary>
        static bool Sweep(Vector3 origin, Vector3 extents, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            direction = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min - extents, max = b.max + extents;
                float tMin = 0f, tMax = maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(direction[i]) < 1e-8f) { if (origin[i] < min[i] || origin[i] > max[i]) miss = true; continue; }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tMin) tMin = t1;
                    tMax = Mathf.Min(tMax, t2);
                    if (tMin > tMax) miss = true;
                }
                if (miss || tMin >= best) continue;
                best = tMin;
                hit = new RaycastHit { collider = c, distance = tMin };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Sweep(ray.origin, Vector3.zero, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Sweep(origin, Vector3.one * radius, direction, out hitInfo, maxDistance, layerMask);
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
            => Sweep(center, halfExtents, direction, out hitInfo, maxDistance, layerMask);
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        internal bool hit { get; set; }
    }

    public class NavMeshPath
    {
        Vector3[] mCorners = new Vector3[0];
        /// <summary>A new copy on each read, as Unity hands it out.</summary>
        public Vector3[] corners { get => (Vector3[])mCorners.Clone(); internal set => mCorners = value; }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() => corners = new Vector3[0];
    }

    /// <summary>Walkable rectangles on the ground plane (x, z), each with an area index, that the host adds.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal struct Area { public Rect rect; public float y; public int area; }
        internal static readonly List<Area> sAreas = new List<Area>();

        /// <summary>Host call: adds a walkable rectangle from (minX, minZ) to (maxX, maxZ) at height y.</summary>
        public static void AddWalkableArea(float minX, float minZ, float maxX, float maxZ, float y = 0f, int area = 0)
            => sAreas.Add(new Area { rect = new Rect(minX, minZ, maxX - minX, maxZ - minZ), y = y, area = area });
        internal static void ClearWalkableAreas() => sAreas.Clear();

        static IEnumerable<Area> Allowed(int mask) => sAreas.Where(a => (mask & (1 << a.area)) != 0);
        static Vector3 Closest(Area a, Vector3 p) => new Vector3(Mathf.Clamp(p.x, a.rect.xMin, a.rect.xMax), a.y, Mathf.Clamp(p.z, a.rect.yMin, a.rect.yMax));
        static bool Inside(Area a, Vector3 p) => p.x >= a.rect.xMin - 1e-4f && p.x <= a.rect.xMax + 1e-4f && p.z >= a.rect.yMin - 1e-4f && p.z <= a.rect.yMax + 1e-4f;
        static bool OnMesh(Vector3 p, int mask) => Allowed(mask).Any(a => Inside(a, p));

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { distance = float.PositiveInfinity, position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity) };
            foreach (var a in Allowed(areaMask))
            {
                Vector3 c = Closest(a, sourcePosition);
                float d = Vector3.Distance(c, sourcePosition);
                if (d <= maxDistance && d < hit.distance) hit = new NavMeshHit { position = c, distance = d, normal = Vector3.up, hit = true };
            }
            return hit.hit;
        }

        /// <summary>Walks the segment on the mesh; true, with the last point on the mesh, if it leaves the mesh first.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            Vector3 last = sourcePosition;
            int steps = Math.Max(1, Mathf.CeilToInt(Vector3.Distance(sourcePosition, targetPosition) / 0.05f));
            for (int i = 0; i <= steps; i++)
            {
                Vector3 p = Vector3.Lerp(sourcePosition, targetPosition, (float)i / steps);
                if (!OnMesh(p, areaMask))
                {
                    hit = new NavMeshHit { position = last, distance = Vector3.Distance(sourcePosition, last), hit = true, normal = (last - p).normalized };
                    return true;
                }
                last = p;
            }
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
            return false;
        }

        /// <summary>
        /// The nearest point on the boundary of the walkable region around the position, with the edge's horizontal
        /// inward normal. An edge is a rectangle side where no other area lies beyond it; its ends count too, so an
        /// inward corner where rectangles meet is on the boundary.
        /// </summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = default;
            if (!SamplePosition(sourcePosition, out NavMeshHit start, float.PositiveInfinity, areaMask)) return false;
            Vector3 p = start.position;
            var areas = Allowed(areaMask).ToList();
            float best = float.PositiveInfinity;
            foreach (var a in areas)
                for (int side = 0; side < 4; side++)
                {
                    // Sides 0 and 1 run along z at x = xMin, xMax; sides 2 and 3 along x at z = zMin, zMax.
                    bool alongX = side >= 2;
                    float at = side == 0 ? a.rect.xMin : side == 1 ? a.rect.xMax : side == 2 ? a.rect.yMin : a.rect.yMax;
                    float outward = side % 2 == 0 ? -1f : 1f;
                    var free = new List<(float lo, float hi)> { alongX ? (a.rect.xMin, a.rect.xMax) : (a.rect.yMin, a.rect.yMax) };
                    foreach (var b in areas)
                    {
                        float acrossMin = alongX ? b.rect.yMin : b.rect.xMin, acrossMax = alongX ? b.rect.yMax : b.rect.xMax;
                        if (!(outward > 0 ? acrossMin <= at && acrossMax > at : acrossMin < at && acrossMax >= at)) continue;
                        float lo = alongX ? b.rect.xMin : b.rect.yMin, hi = alongX ? b.rect.xMax : b.rect.yMax;
                        free = free.SelectMany(f => new[] { (f.lo, Math.Min(f.hi, lo)), (Math.Max(f.lo, hi), f.hi) }).Where(f => f.Item2 - f.Item1 > 1e-4f).ToList();
                    }
                    foreach (var f in free)
                    {
                        float along = Mathf.Clamp(alongX ? p.x : p.z, f.lo, f.hi);
                        Vector3 e = alongX ? new Vector3(along, a.y, at) : new Vector3(at, a.y, along);
                        float d = Vector3.Distance(e, p);
                        if (d >= best) continue;
                        best = d;
                        hit = new NavMeshHit { position = e, distance = d, hit = true, normal = alongX ? new Vector3(0, 0, -outward) : new Vector3(-outward, 0, 0) };
                    }
                }
            return hit.hit;
        }

        /// <summary>
        /// Corners from the start through the shared parts of the rectangles to the end (none between them when the
        /// straight segment stays on the areas): complete when the end is reached, partial to the reachable point
        /// nearest the end, false when the start is not on the mesh.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            path.status = NavMeshPathStatus.PathInvalid;
            var areas = Allowed(areaMask).ToList();
            int start = areas.FindIndex(a => Inside(a, sourcePosition) && Mathf.Abs(a.y - sourcePosition.y) <= 1f);
            if (start < 0) return false;
            var prev = new Dictionary<int, int> { [start] = -1 };
            var queue = new Queue<int>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                int i = queue.Dequeue();
                for (int j = 0; j < areas.Count; j++)
                    if (!prev.ContainsKey(j) && Touch(areas[i].rect, areas[j].rect)) { prev[j] = i; queue.Enqueue(j); }
            }
            int goal = prev.Keys.Where(k => Inside(areas[k], targetPosition) && Mathf.Abs(areas[k].y - targetPosition.y) <= 1f).DefaultIfEmpty(-1).First();
            bool complete = goal >= 0;
            Vector3 end = targetPosition;
            if (!complete)
            {
                goal = prev.Keys.OrderBy(k => Vector3.Distance(Closest(areas[k], targetPosition), targetPosition)).First();
                end = Closest(areas[goal], targetPosition);
            }
            var chain = new List<int>();
            for (int k = goal; k >= 0; k = prev[k]) chain.Insert(0, k);
            var corners = new List<Vector3> { sourcePosition };
            // A straight segment on the allowed areas needs no corners between its ends.
            bool straight = !Raycast(sourcePosition, end, out _, areaMask);
            for (int k = 0; !straight && k + 1 < chain.Count; k++)
            {
                Rect a = areas[chain[k]].rect, b = areas[chain[k + 1]].rect;
                float x0 = Mathf.Max(a.xMin, b.xMin), x1 = Mathf.Min(a.xMax, b.xMax), z0 = Mathf.Max(a.yMin, b.yMin), z1 = Mathf.Min(a.yMax, b.yMax);
                Vector3 from = corners[corners.Count - 1];
                corners.Add(new Vector3(Mathf.Clamp(Mathf.Lerp(from.x, end.x, 0.5f), x0, x1), areas[chain[k + 1]].y, Mathf.Clamp(Mathf.Lerp(from.z, end.z, 0.5f), z0, z1)));
            }
            corners.Add(end);
            path.corners = corners.ToArray();
            path.status = complete ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return true;
        }

        static bool Touch(Rect a, Rect b) => a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
    }

}
