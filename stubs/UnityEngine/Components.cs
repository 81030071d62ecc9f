// Stand-in for Unity's scene components with no renderer behind them: Renderer, SpriteRenderer,
// MeshRenderer, TextMesh, Camera, Canvas, CanvasGroup, ParticleSystem (plays for its duration in
// simulated time), Animator, 2D colliders, Physics2D casts against edge colliders, and
// RectTransformUtility (screen space is world space: there is no camera projection).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        [SerializeField]
        Material m_Material;
        [SerializeField]
        int m_SortingOrder;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        internal virtual Vector2 extent
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(extent.x * Math.Abs(s.x), extent.y * Math.Abs(s.y), 0));
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        Color m_Color = Color.white;
        [SerializeField]
        Vector2 m_Size = new Vector2(1, 1);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// The extent is the serialized size, not the sprite's own bounds. For example, size (2, 1)
        /// with lossy scale (-3, 2) gives bounds of size (6, 2).
        /// </summary>
        internal override Vector2 extent
        {
            get { return m_Size; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        [SerializeField]
        string m_Text = string.Empty;
        [SerializeField]
        Color m_Color = Color.white;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField]
        Color m_BackgroundColor = Color.black;

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        Camera m_Camera;

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        float m_Alpha = 1;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        float duration = 1;
        float speed = 1;
        Color color = Color.white;
        double playedAt;
        bool playing;

        public void Play()
        {
            playing = true;
            playedAt = Time.now;
        }

        public void Stop()
        {
            playing = false;
        }

        public bool isPlaying
        {
            // Unlike Unity, nothing loops or emits: the system counts as playing only while
            // elapsed time times simulationSpeed stays under duration, and while its object is
            // active. For example, duration 2 at speed 0.5 plays for 4 seconds. A speed change
            // after Play also rescales the time already elapsed.
            get { return playing && go.activeInHierarchy && (Time.now - playedAt) * speed < duration; }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float simulationSpeed
            {
                get { return system.speed; }
                set { system.speed = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.color; }
                set { system.color = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            internal Color color;

            public static implicit operator MinMaxGradient(Color color)
            {
                MinMaxGradient gradient;
                gradient.color = color;
                return gradient;
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which switches the animator to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Only EdgeCollider2D returns points. Any other collider gives no points, so casts never
        /// hit it and its bounds are a zero-size box at the transform.
        /// </summary>
        internal virtual Vector2[] worldPoints
        {
            get { return new Vector2[0]; }
        }

        public Bounds bounds
        {
            get
            {
                Vector2[] points = worldPoints;
                if (points.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector2 min = points[0], max = points[0];
                foreach (Vector2 p in points)
                {
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        [SerializeField]
        Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = (Vector2[])value.Clone(); }
        }

        internal override Vector2[] worldPoints
        {
            get
            {
                Vector2[] world = new Vector2[m_Points.Length];
                Vector3 s = transform.lossyScale;
                for (int i = 0; i < world.Length; i++)
                {
                    world[i] = transform.position + transform.rotation * new Vector3(m_Points[i].x * s.x, m_Points[i].y * s.y, 0);
                }
                return world;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        internal float distance;
        public Collider2D collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        const float skin = 0.001f;

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return Cast(origin, Vector2.zero, direction, distance, results, layerMask);
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            return Cast(start, Vector2.zero, end - start, (end - start).magnitude, results, layerMask);
        }

        /// <summary>
        /// The angle is ignored here, so the box always stays axis-aligned; Unity rotates the cast
        /// box by that angle.
        /// </summary>
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return Cast(origin, size * 0.5f, direction, distance, results, layerMask);
        }

        // Sweeps a box (half = 0: a point) along direction and collects the edge colliders it meets.
        static int Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, RaycastHit2D[] results, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            // Only edge segments are tested, and each collider yields at most one hit, its
            // nearest. Hits are sorted by distance, and any beyond the results array are dropped.
            foreach (GameObject go in World.AllObjects(true))
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider2D collider = c as Collider2D;
                    if (collider == null || !collider.enabled)
                    {
                        continue;
                    }
                    Vector2[] points = collider.worldPoints;
                    float best = float.MaxValue;
                    Vector2 normal = Vector2.zero, point = Vector2.zero;
                    for (int i = 0; i + 1 < points.Length; i++)
                    {
                        float t;
                        Vector2 n, p;
                        if (Sweep(origin, half, dir, distance, points[i], points[i + 1], out t, out n, out p) && t < best)
                        {
                            best = t;
                            normal = n;
                            point = p;
                        }
                    }
                    if (best <= distance)
                    {
                        RaycastHit2D hit = new RaycastHit2D();
                        hit.centroid = origin + dir * best;
                        hit.point = point;
                        hit.normal = normal;
                        hit.distance = best;
                        hit.collider = collider;
                        hits.Add(hit);
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        static bool Sweep(Vector2 center, Vector2 half, Vector2 dir, float distance, Vector2 a, Vector2 b, out float t, out Vector2 normal, out Vector2 point)
        {
            Vector2 edge = b - a;
            normal = new Vector2(-edge.y, edge.x).normalized;
            if (Cross(edge, center - a) < 0)
            {
                normal = -normal;
            }
            if (Overlaps(center, half + new Vector2(skin, skin), a, b))
            {
                t = 0;
                point = center;
                if (Math.Abs(Cross(edge, center - a)) < 1e-6f)
                {
                    normal = -dir;
                }
                return true;
            }
            t = float.MaxValue;
            point = Vector2.zero;
            Vector2 facing = Dot(normal, dir) > 0 ? -normal : normal;
            Vector2[] corners = { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) };
            foreach (Vector2 corner in corners)
            {
                float s;
                if (Ray(center + corner, dir, a, b, out s) && s < t)
                {
                    t = s;
                    point = center + corner + dir * s;
                    normal = facing;
                }
            }
            if (half.x > 0 || half.y > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 c0 = center + corners[i], c1 = center + corners[(i + 1) % 4];
                    foreach (Vector2 end in new[] { a, b })
                    {
                        float s;
                        if (Ray(end, -dir, c0, c1, out s) && s < t)
                        {
                            t = s;
                            point = end;
                            Vector2 side = c1 - c0;
                            normal = new Vector2(side.y, -side.x).normalized * -1;
                        }
                    }
                }
            }
            return t <= distance;
        }

        static bool Ray(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b, out float t)
        {
            Vector2 edge = b - a;
            float denom = Cross(dir, edge);
            t = 0;
            if (Math.Abs(denom) < 1e-9f)
            {
                return false;
            }
            t = Cross(a - origin, edge) / denom;
            float u = Cross(a - origin, dir) / denom;
            return t >= -skin && u >= -1e-5f && u <= 1 + 1e-5f;
        }

        static bool Overlaps(Vector2 center, Vector2 half, Vector2 a, Vector2 b)
        {
            if (half.x <= skin && half.y <= skin)
            {
                return false;
            }
            float t0 = 0, t1 = 1;
            Vector2 d = b - a;
            float[] p = { -d.x, d.x, -d.y, d.y };
            float[] q = { a.x - (center.x - half.x), center.x + half.x - a.x, a.y - (center.y - half.y), center.y + half.y - a.y };
            for (int i = 0; i < 4; i++)
            {
                if (Math.Abs(p[i]) < 1e-9f)
                {
                    if (q[i] < 0)
                    {
                        return false;
                    }
                    continue;
                }
                float r = q[i] / p[i];
                if (p[i] < 0)
                {
                    t0 = Math.Max(t0, r);
                }
                else
                {
                    t1 = Math.Min(t1, r);
                }
            }
            return t0 <= t1;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            // Returns the world point's x and y unchanged, ignoring the camera; Unity projects the
            // point through the camera unless the camera is null.
            return worldPoint;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 s = rect.lossyScale;
            // Ignores the camera, treats the screen point as a world point on the rect's plane,
            // and divides out the scale, giving 0 on an axis whose scale is 0. It always returns
            // true, whereas Unity returns false when the ray misses the rect's plane.
            Vector3 local = rect.rotation.Inverse() * (new Vector3(screenPoint.x, screenPoint.y, rect.position.z) - rect.position);
            localPoint = new Vector2(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y);
            return true;
        }
    }
}
