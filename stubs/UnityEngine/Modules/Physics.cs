// Stand-in for Unity's physics (UnityEngine.PhysicsModule, ClothModule) as far as the match needs it: a
// Rigidbody moves by its velocity under gravity each fixed step and stops (or bounces) at the ground y = 0;
// colliders are boxes and spheres (a MeshCollider counts as the unit box scaled by its transform), and their
// overlaps send OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit to the scripts of both objects.
// There is no collision response other than the ground.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness;

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also has contact points, impulse and
    /// relative velocity, which this stub lacks.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        internal override bool IsEnabled
        {
            get { return enabled; }
        }

        // Here the collider's own material and the shared one are the same object; a collider without one
        // gets a default material.
        public PhysicMaterial material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    sharedMaterial = new PhysicMaterial("Default");
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        protected internal override void EngineAwake()
        {
            Physics.Register(this);
        }

        // World-space axis-aligned box around the collider.
        internal virtual void GetBounds(out Vector3 min, out Vector3 max)
        {
            BoxBounds(Vector3.zero, Vector3.one, out min, out max);
        }

        internal void BoxBounds(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(half.x, 0f, 0f), ay = q * new Vector3(0f, half.y, 0f), az = q * new Vector3(0f, 0f, half.z);
            Vector3 extent = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                         Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                         Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            min = c - extent;
            max = c + extent;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            BoxBounds(center, size, out min, out max);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 worldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 r = new Vector3(worldRadius, worldRadius, worldRadius);
            min = worldCenter - r;
            max = worldCenter + r;
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;

        Vector3 velocityValue;
        Vector3 angularVelocityValue;

        public Vector3 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        public Vector3 angularVelocity
        {
            get { return angularVelocityValue; }
            set { angularVelocityValue = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            // Force and Impulse torque are divided by mass here, where Unity divides by the body's
            // inertia tensor; the change also lands at once rather than at the next physics step.
            angularVelocityValue += Change(new Vector3(x, y, z), mode);
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            if (isKinematic)
            {
                return Vector3.zero;
            }
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        protected internal override void EngineFixedUpdate()
        {
            if (isKinematic)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            // Gravity acts on every non-kinematic body; Unity lets useGravity turn it off.
            velocityValue += Physics.gravity * dt;
            velocityValue *= Mathf.Clamp01(1f - drag * dt);
            Vector3 p = transform.position + velocityValue * dt;
            SphereCollider sphere = GetComponent<SphereCollider>();
            // The floor has no Unity counterpart: a body with a sphere stops with the sphere's
            // bottom at y = 0, and any other body stops with its pivot there.
            float ground = sphere != null ? sphere.worldRadius - sphere.center.y * transform.lossyScale.y : 0f;
            if (p.y < ground)
            {
                p.y = ground;
                if (velocityValue.y < 0f)
                {
                    float bounce = sphere != null && sphere.sharedMaterial != null ? sphere.sharedMaterial.bounciness : 0f;
                    float up = -velocityValue.y * bounce;
                    velocityValue.y = up >= Physics.bounceThreshold ? up : 0f;
                }
            }
            transform.position = p;

            angularVelocityValue *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocityValue.magnitude > maxAngularVelocity)
            {
                angularVelocityValue = angularVelocityValue.normalized * maxAngularVelocity;
            }
            float speed = angularVelocityValue.magnitude;
            if (speed > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocityValue / speed) * transform.rotation;
            }
        }
    }

    public struct ClothSphereColliderPair
    {
        public ClothSphereColliderPair(SphereCollider a)
        {
            first = a;
        }

        public SphereCollider first { get; set; }
    }

    /// <summary>
    /// No cloth is simulated; the sphere collider list is only stored.
    /// </summary>
    public class Cloth : Component
    {
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
    }

    public static class Physics
    {
        class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        static readonly List<Collider> colliders = new List<Collider>();
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static bool hooked;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold { get; set; } = 2f;

        // Transforms and colliders are always in step here.
        public static void SyncTransforms()
        {
        }

        internal static void Register(Collider c)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.FixedStep += Step;
            }
            colliders.Add(c);
        }

        static bool Live(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            Collider[] live = colliders.Where(Live).ToArray();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                    {
                        continue;
                    }
                    if (Overlap(a, b))
                    {
                        if (a.GetInstanceID() > b.GetInstanceID())
                        {
                            Collider t = a;
                            a = b;
                            b = t;
                        }
                        now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new Contact { a = a, b = b, trigger = trigger };
                    }
                }
            }
            Dictionary<long, Contact> before = contacts;
            contacts = now;
            foreach (var entry in now)
            {
                Send(entry.Value, before.ContainsKey(entry.Key) ? "Stay" : "Enter");
            }
            foreach (var entry in before)
            {
                if (!now.ContainsKey(entry.Key) && Live(entry.Value.a) && Live(entry.Value.b))
                {
                    Send(entry.Value, "Exit");
                }
            }
        }

        static void Send(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                SendTo(contact.a, "OnTrigger" + phase, contact.b);
                SendTo(contact.b, "OnTrigger" + phase, contact.a);
            }
            else
            {
                SendTo(contact.a, "OnCollision" + phase, new Collision(contact.b));
                SendTo(contact.b, "OnCollision" + phase, new Collision(contact.a));
            }
        }

        // To the scripts on the collider's object and, if it differs, on its Rigidbody's object.
        static void SendTo(Collider target, string message, object arg)
        {
            if (target.destroyed)
            {
                return;
            }
            var objects = new List<GameObject> { target.gameObject };
            Rigidbody body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject)
            {
                objects.Add(body.gameObject);
            }
            foreach (GameObject go in objects)
            {
                foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
                {
                    if (!script.destroyed)
                    {
                        EngineHost.SendMessageTo(script, message, arg);
                    }
                }
            }
        }

        /// <summary>
        /// Box and mesh shapes are reduced to world axis-aligned bounds in both box tests, so a
        /// rotated box overlaps more than Unity's oriented test would find.
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float r = sa.worldRadius + sb.worldRadius;
                return (sa.worldCenter - sb.worldCenter).sqrMagnitude <= r * r;
            }
            if (sa != null || sb != null)
            {
                SphereCollider s = sa ?? sb;
                Collider box = sa != null ? b : a;
                Vector3 min, max;
                box.GetBounds(out min, out max);
                Vector3 c = s.worldCenter;
                Vector3 closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
                return (closest - c).sqrMagnitude <= s.worldRadius * s.worldRadius;
            }
            Vector3 amin, amax, bmin, bmax;
            a.GetBounds(out amin, out amax);
            b.GetBounds(out bmin, out bmax);
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }
    }
}
