// Stand-in for Unity's engine (UnityEngine), which cannot run here: animation states that play for their length, and silent audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopAll }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public float length, speed = 1, time;
        public bool playing;
    }

    public class Animation : Component
    {
        [SerializeField] List<AnimationState> _states = new List<AnimationState>();

        public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }

        // The host adds the clips, each of a length in seconds
        public void AddClip(string name, float length) { _states.Add(new AnimationState { name = name, length = length }); }

        public bool Play(string name, PlayMode mode)
        {
            AnimationState state = this[name];
            if (state == null) return false;
            Stop();
            state.time = 0;
            state.playing = true;
            return true;
        }

        public bool IsPlaying(string name) { AnimationState state = this[name]; return state != null && state.playing; }
        public void Stop() { foreach (AnimationState s in _states) s.playing = false; }
        public List<string> Playing() { return _states.FindAll(s => s.playing).ConvertAll(s => s.name); }

        /// <summary>
        /// Each playing state stops once its time reaches its length, with no wrap mode, so unlike
        /// Unity a looping clip never loops.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in _states)
                if (s.playing && (s.time += deltaTime * s.speed) >= s.length) s.playing = false;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        float _playedAt = float.NegativeInfinity;

        public void Play() { _playedAt = Time.time; }
        /// <summary>
        /// Pitch is ignored here, unlike Unity, where a higher pitch ends a clip sooner.
        /// </summary>
        public bool isPlaying { get { return clip != null && Time.time < _playedAt + clip.length; } }
    }
}
