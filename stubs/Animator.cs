// Stand-in for Unity's Animator and 2D box colliders. The scene gives each animator its clips; a playing
// state advances with the frames and sends its animation events to the object's behaviours.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public class Clip
        {
            public string state, speedParameter;
            public float length;
            public bool loop;
            public (float time, string method)[] events;
        }

        Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        float time;
        bool finished;
        public string currentState { get; private set; }

        /// <summary>Gives the animator a state: its length, whether it loops, the float parameter that scales its speed, and its events.</summary>
        public void AddClip(string state, float length, bool loop = false, string speedParameter = null, params (float time, string method)[] events)
        {
            clips[state] = new Clip { state = state, length = length, loop = loop, speedParameter = speedParameter, events = events };
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>Without a time, a state that is already playing goes on; otherwise it starts at normalizedTime.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == currentState) return;
                normalizedTime = 0;
            }
            currentState = stateName;
            time = normalizedTime;
            finished = false;
            FireEvents(time, time, true);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            foreach (string state in clips.Keys)
                if (StringToHash(state) == id) { Play(state, 0, 0); return; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = time };

        internal void Advance(float deltaTime)
        {
            if (currentState == null || finished || !clips.TryGetValue(currentState, out Clip clip) || clip.length <= 0) return;
            float speed = clip.speedParameter == null ? 1 : GetFloat(clip.speedParameter);
            float from = time;
            time += deltaTime * speed / clip.length;
            FireEvents(from, time, false);
        }

        // Sends the events whose normalized times fall in (from, to] of each cycle passed (at the start of a
        // state, those at its start time); a clip that does not loop sends its end events once and stops.
        void FireEvents(float from, float to, bool atStart)
        {
            if (!clips.TryGetValue(currentState, out Clip clip) || clip.length <= 0) return;
            string state = currentState;
            float start = time;
            if (!clip.loop && to >= 1) { to = 1; finished = true; }
            int firstCycle = Mathf.FloorToInt(from), lastCycle = clip.loop ? Mathf.FloorToInt(to) : 0;
            for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
                foreach ((float t, string method) in clip.events)
                {
                    float at = cycle + t / clip.length;
                    bool fire = atStart ? at == from : at > from && at <= to;
                    if (!fire) continue;
                    if (!EngineHost.SendToAll(gameObject, method, null))
                        EngineHost.Log("[warning] AnimationEvent '" + method + "' on " + gameObject.name + " has no receiver");
                    if (currentState != state || time != start) return;
                }
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        /// <summary>The box in world space, with no depth, at the transform's z.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }
}
