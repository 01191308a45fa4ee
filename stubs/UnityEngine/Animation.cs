// Stand-in for the Unity engine (UnityEngine): legacy Animation with AnimationState and AnimationClip (a clip "plays" for its length, 1 s unless set, then stops unless it loops; its events call their function on the animated object as its time passes them), AnimationCurve and Keyframe.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public class AnimationClip : Object
    {
        // The engine reads a clip's length from its keys; here the start program or a test sets it.
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class AnimationState
    {
        internal Animation owner;
        internal bool queued;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : WrapMode.Once;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        bool startedOnce;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// cullingType is only stored and never read, so the animation runs whatever it holds,
        /// while Unity stops animating culled objects under the culling types other than
        /// AlwaysAnimate.
        /// </summary>
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying => states.Any(s => s.enabled);
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name && !s.queued);
        public IEnumerator GetEnumerator() => states.Where(s => !s.queued).ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { owner = this, name = newName, clip = clip });
        }
        public AnimationClip GetClip(string name) => this[name]?.clip;

        AnimationState Find(string name)
        {
            var s = this[name];
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return s;
        }
        public bool Play() => clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name);
        // Stops the others; a clip already playing goes on without rewinding.
        public bool Play(string animation)
        {
            var s = Find(animation);
            if (s == null) return false;
            foreach (var other in states.ToArray()) if (other != s) StopState(other);
            s.enabled = true;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        /// <summary>
        /// Both CrossFade calls switch to the clip at once and ignore fadeLength, unlike Unity,
        /// which blends the other states out over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var s = Find(animation);
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation); return s; }
            var copy = new AnimationState { owner = this, name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode, queued = true };
            states.Add(copy);
            return copy;
        }
        /// <summary>
        /// CrossFadeQueued likewise queues the clip without any blending, and fadeLength is
        /// ignored.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
        public bool IsPlaying(string name) => states.Any(s => s.name == name && s.enabled);
        public void Stop() { foreach (var s in states.ToArray()) StopState(s); }
        public void Stop(string name) { foreach (var s in states.Where(s => s.name == name).ToArray()) StopState(s); }
        void StopState(AnimationState s)
        {
            s.enabled = false; s.time = 0f;
            if (s.queued) states.Remove(s);
        }

        internal override bool Ticks => true;
        internal override void Tick(float deltaTime)
        {
            if (!startedOnce) { startedOnce = true; if (playAutomatically && clip != null) Play(); }
            foreach (var s in states.Where(s => s.enabled).ToArray())
            {
                float before = s.time;
                s.time += deltaTime * s.speed;
                WrapMode mode = s.Mode;
                // An event fires each time the clip's time passes it (in every round of a looping clip).
                bool loop = mode == WrapMode.Loop && s.length > 0f;
                Func<float, bool> passed = t => loop ? Math.Floor((s.time - t) / s.length) > Math.Floor((before - t) / s.length) : before < t && t <= s.time;
                foreach (var e in s.clip.events.Where(e => passed(e.time) || e.time == 0f && before == 0f).ToArray())
                    gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                if (!s.enabled) continue;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
                if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f)) StopState(s);
            }
            if (!states.Any(s => s.enabled && !s.queued))
            {
                var next = states.FirstOrDefault(s => s.queued);
                if (next != null && !states.Any(s => s.queued && s.enabled)) next.enabled = true;
            }
        }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        // Cubic Hermite between the keys around the time, held at the ends.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (time > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
