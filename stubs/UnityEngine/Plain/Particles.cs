// A stand-in for the Unity engine: a particle system that keeps whether it was
// told to play. No particle is ever made.

using System;

namespace UnityEngine
{
    /// <summary>
    /// A particle system. Play sets isPlaying and Stop clears it, on this
    /// system and on the (active) particle systems of its children, as Unity's
    /// Play() and Stop() do by default. Nothing runs out, so a system that was
    /// played stays playing until stopped.
    /// </summary>
    public class ParticleSystem : Component
    {
        // Not copied by Instantiate: a copy starts stopped.
        [NonSerialized]
        private bool playing;

        /// <summary>Whether the system was played and not since stopped.</summary>
        public bool isPlaying
        {
            get
            {
                return playing;
            }
        }

        /// <summary>Plays this system and those of its children.</summary>
        public void Play()
        {
            SetPlaying(true);
        }

        /// <summary>Stops this system and those of its children.</summary>
        public void Stop()
        {
            SetPlaying(false);
        }

        private void SetPlaying(bool value)
        {
            playing = value;
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            if (systems == null)
            {
                return;
            }
            foreach (ParticleSystem system in systems)
            {
                system.playing = value;
            }
        }
    }
}
