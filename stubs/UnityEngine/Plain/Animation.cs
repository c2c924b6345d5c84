// A stand-in for the Unity engine: an animator that keeps its parameters,
// layer weights and speed, and answers them back. No animation ever runs.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Drives a model's animation. The stand-in has no controller: any
    /// parameter name is accepted, each kind (float, bool, trigger) keeps what
    /// was set on it, and one not set answers false or 0. A trigger, once set,
    /// stays set, since no transition consumes it; GetBool answers it.
    /// Parameters and speed are run-time state: Instantiate does not copy them.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized]
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized]
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        /// <summary>The playback speed; 1 is normal, 0 holds the pose. Not copied by Instantiate.</summary>
        [field: NonSerialized]
        public float speed { get; set; } = 1f;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>The bool, or the trigger, of that name.</summary>
        public bool GetBool(string name)
        {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            layerWeights[layerIndex] = weight;
        }

        /// <summary>The weight last set on the layer; the base layer (0) is 1 until set, the others 0.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            if (layerWeights.TryGetValue(layerIndex, out weight))
            {
                return weight;
            }
            return layerIndex == 0 ? 1f : 0f;
        }

        /// <summary>Would play the named state; no animation runs here.</summary>
        public void Play(string stateName)
        {
        }

        /// <summary>
        /// Stops the animator, which Unity asks to write as enabled = false;
        /// here it is exactly that.
        /// </summary>
        [Obsolete("Use Animator.enabled = false instead.")]
        public void Stop()
        {
            enabled = false;
        }
    }
}
