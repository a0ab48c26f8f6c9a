// Stand-in for Unity's particle system and rigid body: a ParticleSystem holds its playing state and
// start colour and emits nothing; a Rigidbody keeps the velocities it is given and simulates nothing.
// Written from the game's callers.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        Color _startColor = Color.white;

        public bool isPlaying { get; private set; }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        // Like Unity's, a copy of the module still writes to its particle system.
        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system._startColor); }
                set { _system._startColor = value.color; }
            }
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        Vector3 _velocity;

        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public bool isKinematic;

        // Unit mass, applied at once: each force or torque changes the velocity by its own size.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            _velocity += force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += torque;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += transform.rotation * torque;
        }
    }
}
