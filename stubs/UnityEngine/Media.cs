// Stand-in for the Unity engine (not the engine): sound, animation, particles, lights and
// renderers as plain state with clocks; nothing is heard or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { public float length = 1; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool isPlaying { get; private set; }
        public void Play() { time = 0; isPlaying = clip != null; }
        public void Stop() { time = 0; isPlaying = false; }
        /// <summary>
        /// Time here moves on by dt whatever the pitch. In Unity the pitch changes how fast the
        /// clip plays.
        /// </summary>
        internal override void Tick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time >= clip.length) Stop();
        }
    }

    public class AnimationClip : Object { public float length = 1; }

    public class AnimationState
    {
        public WrapMode wrapMode;
        internal float length, time;
        internal bool playing;
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { length = clip.length }; }
        public AnimationState this[string name] { get { return states.TryGetValue(name, out var s) ? s : null; } }

        public bool Play(string name)
        {
            if (!states.ContainsKey(name)) return false;
            foreach (var s in states.Values) s.playing = false;
            states[name].playing = true;
            states[name].time = 0;
            return true;
        }

        /// <summary>
        /// The fade length is ignored and the clip starts at once if it is not already playing.
        /// Unity's CrossFade blends from the current animation over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { if (!IsPlaying(name)) Play(name); }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out var s) && s.playing; }

        internal override void AfterClone()
        {
            states = states.ToDictionary(p => p.Key, p => new AnimationState { wrapMode = p.Value.wrapMode, length = p.Value.length });
        }

        internal override void Tick(float dt)
        {
            foreach (var s in states.Values.Where(s => s.playing))
            {
                s.time += dt;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if ((w == WrapMode.Once || w == WrapMode.Default) && s.time >= s.length) s.playing = false;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10, duration = 5;
        public bool loop = true;
        public bool isPlaying { get; private set; }
        float time;
        public void Play() { isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; }
        public bool IsAlive() { return isPlaying; }
        internal override void Tick(float dt)
        {
            time += dt;
            if (isPlaying && !loop && time >= duration) isPlaying = false;
        }
    }

    public class ParticleEmitter : Component { public float minEmission = 10, maxEmission = 10; }
    public class Light : Behaviour { }
    public class Camera : Behaviour { }
    public class Material { public int renderQueue = 2000; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal override void AfterClone() { material = new Material { renderQueue = material.renderQueue }; }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
}
