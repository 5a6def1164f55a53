// Stand-in for the engine's physics (UnityEngine): bodies move by their velocity each fixed step,
// an impulse changes velocity by force over mass, and a 2D box's bounds come from its object's
// position and its size. Collision messages are sent by the host (GameObject.SendMessage).
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            bool instant = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
            bool byMass = mode == ForceMode.Impulse || mode == ForceMode.Force;
            velocity += force * (byMass ? 1f / mass : 1f) * (instant ? 1f : Time.fixedDeltaTime);
        }

        /// <summary>
        /// Only velocity moves the body here, with no gravity, unlike Unity, where a Rigidbody
        /// falls under gravity by default.
        /// </summary>
        internal void Step(float dt) => transform.position += velocity * dt;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 velocity;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        public void MovePosition(Vector2 target) => position = target;

        /// <summary>
        /// gravityScale is never read here, so a 2D body keeps its velocity, whereas a dynamic 2D
        /// body in Unity accelerates by gravity times gravityScale.
        /// </summary>
        internal void Step(float dt) => position += velocity * dt;
    }

    public class Collider : Component { }

    public class CapsuleCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
    }

    /// <summary>What the engine hands to OnCollisionEnter and OnCollisionExit: the other collider.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        /// <summary>Writes through to its system, as the engine's module does.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float gravityModifier { get => system.gravity; set => system.gravity = value; }
            public int maxParticles { get => system.capacity; set => system.capacity = value; }
        }

        float gravity;
        int capacity = 1000;
        Particle[] particles = new Particle[0];
        bool paused;

        public MainModule main => new MainModule(this);

        public int GetParticles(Particle[] into)
        {
            int n = System.Math.Min(into.Length, particles.Length);
            System.Array.Copy(particles, into, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size)
        {
            particles = new Particle[size];
            System.Array.Copy(from, particles, size);
        }

        public void Pause() => paused = true;
    }
}
