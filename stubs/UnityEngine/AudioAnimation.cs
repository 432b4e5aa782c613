// Stand-in for the Unity device side of animation and sound: Animator parameters, audio play/stop logged, particle systems.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        struct Parameter
        {
            public string name;
            public float value;
        }

        public float speed = 1f;
        List<Parameter> parameters = new List<Parameter>();
        List<string> triggers = new List<string>();

        /// <summary>Every trigger set on this animator, in order (the stand-in plays no clips).</summary>
        public IReadOnlyList<string> TriggersSet { get { return triggers; } }

        void Set(string name, float value)
        {
            int i = parameters.FindIndex(p => p.name == name);
            Parameter entry = new Parameter { name = name, value = value };
            if (i < 0)
                parameters.Add(entry);
            else
                parameters[i] = entry;
        }

        float Get(string name)
        {
            int i = parameters.FindIndex(p => p.name == name);
            return i < 0 ? 0f : parameters[i].value;
        }

        public void SetBool(string name, bool value) { Set(name, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return (int)Get(name); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get(name); }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip with a name and a length in seconds.</summary>
        public static AudioClip Create(string name, float length = 1f)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<string> lines = new List<string>();

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        float startedAt, playLength;

        /// <summary>The lines printed since the engine was last reset, e.g. "[Audio] play blockDrop".</summary>
        public static IReadOnlyList<string> Lines { get { return lines; } }

        internal static void ResetLines()
        {
            lines.Clear();
        }

        static void Print(string what, AudioClip c)
        {
            string line = "[Audio] " + what + " " + (c != null ? c.name : "(no clip)");
            lines.Add(line);
            Debug.Log(line);
        }

        /// <summary>True while the clip plays: a looping one until Stop, others for the clip's length.</summary>
        public bool isPlaying
        {
            get { return playing && (loop || Time.realtimeSinceStartup - startedAt < playLength); }
        }

        public void Play()
        {
            Print("play", clip);
            playing = true;
            startedAt = Time.realtimeSinceStartup;
            playLength = clip != null ? clip.length : 0f;
        }

        public void Stop()
        {
            bool wasPlaying = isPlaying;
            playing = false;
            if (wasPlaying)
                Print("stop", clip);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            Print("play", oneShot);
        }
    }

    public class ParticleSystem : Component
    {
        bool stopped;

        /// <summary>Plays from the start (as Unity's play-on-awake) while its object is active.</summary>
        public bool isPlaying { get { return !stopped && gameObject.activeInHierarchy; } }

        public void Play() { stopped = false; }
        public void Stop() { stopped = true; }
    }
}
