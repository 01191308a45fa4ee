// Stand-in for the Unity engine (UnityEngine): particles (ParticleSystem, legacy ParticleEmitter and Particle): nothing is drawn; a system plays for its duration (or on while looping) and stays alive while its last particles live.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, started;
        float aliveFor;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float time { get; set; }
        public bool isPlaying => playing;
        public void Play() => Play(true);
        public void Play(bool withChildren) { ForEach(withChildren, p => { if (!p.playing) p.time = 0f; p.playing = true; p.started = true; }); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => ForEach(withChildren, p => p.playing = false);
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => ForEach(withChildren, p => p.aliveFor = 0f);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { bool alive = false; ForEach(withChildren, p => alive |= p.playing || p.aliveFor > 0f); return alive; }
        void ForEach(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
            else action(this);
        }

        internal override bool Ticks => true;
        internal override void Tick(float deltaTime)
        {
            if (!started) { started = true; if (playOnAwake) Play(false); }
            float dt = deltaTime * playbackSpeed;
            aliveFor -= dt;
            if (!playing) return;
            aliveFor = startLifetime;
            time += dt;
            if (time < duration) return;
            if (loop) time %= duration; else { time = duration; playing = false; }
        }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public Color color { get; set; }
        public float size { get; set; }
        public float energy { get; set; }
    }

    public class ParticleEmitter : Component
    {
        /// <summary>
        /// Setting emit spawns no particles here, while Unity's legacy emitter spawns them over
        /// time while emit is true.
        /// </summary>
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public Particle[] particles { get; set; } = new Particle[0];
        public int particleCount => particles.Length;
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
        {
            // rotation and angularVelocity are dropped because this Particle has no such fields,
            // while Unity's legacy Particle keeps both.
            var list = new System.Collections.Generic.List<Particle>(particles) { new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color } };
            particles = list.ToArray();
        }
        public void ClearParticles() => particles = new Particle[0];
    }
}
