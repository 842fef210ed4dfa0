// Stand-in for the game engine: particle systems. Nothing is drawn; a system keeps its settings,
// knows whether it plays, and keeps the particles emitted into it until their lifetime runs out.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float angularVelocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public float rotation { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
            public uint randomSeed { get; set; }
        }

        // The settings behind the modules, which are views on the system as in the engine.
        class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public float simulationSpeed = 1f;
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startDelay = new MinMaxCurve(0f);
            public MinMaxCurve startLifetime = new MinMaxCurve(5f);
            public MinMaxCurve startSize = new MinMaxCurve(1f);
            public MinMaxCurve startRotation = new MinMaxCurve(0f);
            public bool emissionEnabled = true;
            public float emissionRate = 10f;
            public MinMaxCurve startFrame = new MinMaxCurve(0f);
        }

        public struct MainModule
        {
            readonly Settings s;

            internal MainModule(ParticleSystem system)
            {
                s = system.settings;
            }

            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
        }

        public struct TextureSheetAnimationModule
        {
            readonly Settings s;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                s = system.settings;
            }

            public MinMaxCurve startFrame { get => s.startFrame; set => s.startFrame = value; }
        }

        Settings settings = new Settings();
        List<(Particle particle, float bornAt)> particles = new List<(Particle, float)>();
        bool playing;
        float playStart;

        internal override void ResetAfterCopy()
        {
            Settings copy = new Settings();
            foreach (var field in typeof(Settings).GetFields()) field.SetValue(copy, field.GetValue(settings));
            settings = copy;
            particles = new List<(Particle, float)>();
            playing = false;
        }

        public MainModule main => new MainModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public bool enableEmission
        {
            get { return settings.emissionEnabled; }
            set { settings.emissionEnabled = value; }
        }

        /// <summary>
        /// The rate is only stored, and playing emits no particles over time. Unity emits this many
        /// particles per second while emission is enabled.
        /// </summary>
        public float emissionRate
        {
            get { return settings.emissionRate; }
            set { settings.emissionRate = value; }
        }

        /// <summary>
        /// For a looping system this time keeps growing past duration, whereas Unity's time starts
        /// again from zero on each loop.
        /// </summary>
        public float time => playing ? (Time.time - playStart) * settings.simulationSpeed : 0f;

        // Playing, and a non-looping system only until its duration has passed.
        public bool isPlaying => playing && (settings.loop || time < settings.duration);

        int particleCount
        {
            get
            {
                particles.RemoveAll(p => Time.time - p.bornAt >= p.particle.remainingLifetime);
                return particles.Count;
            }
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!playing) playStart = Time.time;
            playing = true;
            if (withChildren) ForChildren(s => s.Play(false));
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) ForChildren(s => s.Stop(false));
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            particles.Clear();
            if (withChildren) ForChildren(s => s.Clear(false));
        }

        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying || particleCount > 0) return true;
            if (!withChildren) return false;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                if (child != this && child.IsAlive(false)) return true;
            return false;
        }

        public void Emit(int count)
        {
            // Each particle gets only colour, lifetime, size and rotation from the settings, and
            // its position and velocity stay at zero with no movement. Unity also places and
            // launches particles from its shape and velocity settings.
            for (int i = 0; i < count; i++)
                Emit(new Particle
                {
                    startColor = settings.startColor.color,
                    startLifetime = settings.startLifetime.constant,
                    remainingLifetime = settings.startLifetime.constant,
                    startSize = settings.startSize.constant,
                    rotation = settings.startRotation.constant,
                });
        }

        public void Emit(Particle particle) => particles.Add((particle, Time.time));

        void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                if (child != this) action(child);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }
    }
}
