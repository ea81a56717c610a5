// Stand-in for the game engine's audio device and animator: nothing is heard; a source plays for
// its clip's length, and the animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;
        private float _endTime = -1;

        public bool isPlaying
        {
            get { return Time.unscaledTime < _endTime; }
        }

        public void Play()
        {
            _endTime = Time.unscaledTime + (clip == null ? 0 : clip.length);
        }
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }
    }
}
