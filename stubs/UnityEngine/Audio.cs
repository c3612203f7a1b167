// Stand-in for Unity's sound: nothing is heard; playing, stopping and the mixer's values go to
// the log. An AudioSource holds its settings; the mixer holds its exposed values. The mixer
// asset is missing, so every group path asked for exists in it as a blank group of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    using UnityEngine.Audio;

    public class AudioSource : Behaviour
    {
        public AudioSource()
        {
            volume = 1;
            pitch = 1;
        }

        public float volume { get; set; }

        public float pitch { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Nothing is heard; the log names the sound (its object).</summary>
        public void Play()
        {
            Debug.Log("AudioSource.Play: " + name);
        }

        public void Stop()
        {
            Debug.Log("AudioSource.Stop: " + name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();

        /// <summary>Sets an exposed value such as "SoundVolume"; true as it is taken.</summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            Debug.Log("AudioMixer.SetFloat: " + name + " " + value);
            return true;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            if (!_groups.TryGetValue(subPath, out group))
            {
                _groups[subPath] = group = new AudioMixerGroup { name = subPath, audioMixer = this };
            }
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
