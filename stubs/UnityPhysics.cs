// Stand-in for the game engine's physics (UnityEngine): plain and kinematic, no dynamics. Boxes are
// scaled, turned unit cubes; the ground is the plane y = 0. Each step an awake jointed body turns
// with the bodies jointed below it about its anchor, bodies on the ground keep their footing, the
// group rests on the ground, and ground contacts are sent as collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collision
    {
        public Vector3 relativeVelocity;
        public Rigidbody rigidbody;
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        const float Contact = 0.01f;
        static readonly Dictionary<Rigidbody, Vector3> lastPosition = new Dictionary<Rigidbody, Vector3>();
        static readonly HashSet<Rigidbody> touching = new HashSet<Rigidbody>();

        internal static Vector3[] Corners(Transform t)
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = t.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            return corners;
        }

        static int Lowest(Transform t)
        {
            Vector3[] c = Corners(t);
            int low = 0;
            for (int i = 1; i < 8; i++) if (c[i].y < c[low].y) low = i;
            return low;
        }

        static IEnumerable<Collider> Boxes()
        {
            return Engine.Objects.Select(o => o.collider).Where(c => c);
        }

        public static bool CheckSphere(Vector3 position, float radius)
        {
            // A sphere reaching below y = 0 counts as a hit even where no collider is, and each
            // collider is tested as a unit box under its transform, not by its own shape as in
            // Unity.
            if (position.y - radius <= 0f) return true;
            foreach (Collider c in Boxes())
            {
                Transform t = c.transform;
                Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
                Vector3 half = t.localScale * 0.5f;
                Vector3 near = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
                if ((local - near).magnitude <= radius) return true;
            }
            return false;
        }

        // The first box or ground crossing from start to end; a box that holds start is passed over.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float length = (end - start).magnitude, best = float.MaxValue;
            if (start.y > 0f && end.y < 0f) best = start.y / (start.y - end.y);
            foreach (Collider c in Boxes())
            {
                Transform t = c.transform;
                Quaternion inv = Quaternion.Inverse(t.rotation);
                Vector3 a = inv * (start - t.position), b = inv * (end - t.position), half = t.localScale * 0.5f;
                float enter = 0f, exit = 1f;
                bool inside = true;
                for (int k = 0; k < 3; k++)
                {
                    float s = k == 0 ? a.x : k == 1 ? a.y : a.z, e = k == 0 ? b.x : k == 1 ? b.y : b.z, h = k == 0 ? half.x : k == 1 ? half.y : half.z;
                    if (Mathf.Abs(s) > h) inside = false;
                    if (Mathf.Abs(e - s) < 1e-9f) { if (Mathf.Abs(s) > h) exit = -1f; continue; }
                    float t0 = (-h - s) / (e - s), t1 = (h - s) / (e - s);
                    enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                    exit = Mathf.Min(exit, Mathf.Max(t0, t1));
                }
                if (!inside && enter <= exit && enter < best) { best = enter; hitInfo.collider = c; }
            }
            // A ground crossing leaves hitInfo.collider null, while a Unity hit always names the
            // collider struck.
            if (best > 1f) return false;
            hitInfo.point = start + (end - start) * best;
            hitInfo.distance = length * best;
            return true;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Engine.Objects.Select(o => o.rigidbody).Where(b => b).ToList();
            Dictionary<Rigidbody, Rigidbody> parentOf = new Dictionary<Rigidbody, Rigidbody>();
            foreach (Rigidbody b in bodies)
            {
                Joint j = b.GetComponent<Joint>();
                if (j != null && j.connectedBody) parentOf[b] = j.connectedBody;
            }
            foreach (List<Rigidbody> group in bodies.GroupBy(b => Root(b, parentOf)).Select(g => g.ToList()))
            {
                if (group.All(b => b.sleeping)) continue;
                List<(Transform t, int corner, Vector3 at)> footing = new List<(Transform, int, Vector3)>();
                foreach (Rigidbody b in group)
                {
                    int k = Lowest(b.transform);
                    Vector3 at = Corners(b.transform)[k];
                    if (at.y <= Contact) footing.Add((b.transform, k, at));
                }
                foreach (Rigidbody b in group)
                {
                    ConfigurableJoint j = b.GetComponent<ConfigurableJoint>();
                    if (b.sleeping || j == null || !j.connectedBody) continue;
                    float ax = Mathf.Clamp(j.angleX + j.targetAngularVelocity.x * dt, j.lowAngularXLimit.limit, j.highAngularXLimit.limit);
                    float ay = Mathf.Clamp(j.angleY + j.targetAngularVelocity.y * dt, -j.angularYLimit.limit, j.angularYLimit.limit);
                    List<Transform> turned = group.Where(x => Below(x, b, parentOf)).Select(x => x.transform).ToList();
                    Vector3 anchor = b.transform.TransformPoint(new Vector3(0f, 0.5f, 0f));
                    Vector3 xAxis = b.transform.right, yAxis = b.transform.up;
                    foreach (Transform t in turned) t.RotateAround(anchor, xAxis, ax - j.angleX);
                    foreach (Transform t in turned) t.RotateAround(anchor, yAxis, ay - j.angleY);
                    j.angleX = ax;
                    j.angleY = ay;
                }
                Vector3 slip = Vector3.zero;
                foreach (var f in footing) slip += Corners(f.t)[f.corner] - f.at;
                if (footing.Count > 0) slip = slip / footing.Count;
                float low = group.Min(b => Corners(b.transform).Min(c => c.y));
                foreach (Rigidbody b in group) b.transform.position -= new Vector3(slip.x, low, slip.z);
            }
            Contacts(bodies, dt);
        }

        static Rigidbody Root(Rigidbody b, Dictionary<Rigidbody, Rigidbody> parentOf)
        {
            for (int i = 0; parentOf.ContainsKey(b) && i < 1000; i++) b = parentOf[b];
            return b;
        }

        static bool Below(Rigidbody x, Rigidbody top, Dictionary<Rigidbody, Rigidbody> parentOf)
        {
            for (int i = 0; i < 1000; i++)
            {
                if (x == top) return true;
                if (!parentOf.TryGetValue(x, out x)) return false;
            }
            return false;
        }

        static void Contacts(List<Rigidbody> bodies, float dt)
        {
            foreach (Rigidbody b in bodies.Where(b => b.collider))
            {
                Vector3 p = b.transform.position;
                // Here gameObject is the body's own object and rigidbody stays null, while Unity's
                // Collision names the other object in the contact; relativeVelocity is this body's
                // own motion since the previous step, zero on the first.
                Collision hit = new Collision { relativeVelocity = lastPosition.TryGetValue(b, out Vector3 last) ? (p - last) / dt : Vector3.zero, gameObject = b.gameObject };
                lastPosition[b] = p;
                bool now = Corners(b.transform).Min(c => c.y) <= Contact;
                string message = now ? (touching.Add(b) ? "OnCollisionEnter" : "OnCollisionStay") : (touching.Remove(b) ? "OnCollisionExit" : null);
                if (message == null) continue;
                foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, hit);
            }
            touching.RemoveWhere(b => b.destroyed);
            foreach (Rigidbody gone in lastPosition.Keys.Where(b => b.destroyed).ToList()) lastPosition.Remove(gone);
        }
    }
}
