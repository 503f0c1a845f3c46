// Stand-in for UnityEngine.ParticleSystem (its start values; nothing is simulated) and the AnimationClip asset type.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_start_size = 1f;
        [SerializeField] float m_start_speed = 5f;
        public float startSize { get { return m_start_size; } set { m_start_size = value; } }
        public float startSpeed { get { return m_start_speed; } set { m_start_speed = value; } }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
