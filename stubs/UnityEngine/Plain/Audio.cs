// A stand-in for the Unity engine: audio types that keep the state set on them
// and answer it back. Nothing is ever heard.

using System;

namespace UnityEngine
{
    /// <summary>
    /// Plays a sound. Here it only remembers whether it was told to play:
    /// Play sets isPlaying and Stop clears it. No sound ever runs out, so a
    /// source that was played stays playing until stopped. As in Unity, a
    /// source that is disabled, or on an inactive object, does not play:
    /// Play then only warns, and isPlaying answers false.
    /// </summary>
    public class AudioSource : Behaviour
    {
        // Whether Play was called and Stop not since; not copied by Instantiate.
        [NonSerialized]
        private bool playing;

        private float currentVolume = 1f;

        /// <summary>Whether the source is playing: played, not stopped, and active and enabled.</summary>
        public bool isPlaying
        {
            get
            {
                return playing && isActiveAndEnabled;
            }
        }

        /// <summary>Volume from 0 to 1; a value outside is clamped into it.</summary>
        public float volume
        {
            get
            {
                return currentVolume;
            }
            set
            {
                currentVolume = value < 0f ? 0f : (value > 1f ? 1f : value);
            }
        }

        /// <summary>Starts playing; a source already playing starts over.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
        }

        /// <summary>Stops playing.</summary>
        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>The ear of the scene; only its enabled flag matters here.</summary>
    public class AudioListener : Behaviour
    {
    }
}
