// Stand-in for the engine's animation and audio (UnityEngine): an Animator keeps bool, float and
// int parameters and a current state whose normalized time grows with time in it (a state lasts
// one second here); AudioSource keeps its clip, loop, volume and whether it plays.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>An animator controller; its state names stand in for the states a controller asset holds.</summary>
    public class RuntimeAnimatorController : Object
    {
        public string[] states = new string[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public int shortNameHash { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        string state;
        float progress, lastTime;
        float speedValue = 1f;

        public float speed { get { Advance(0); return speedValue; } set { Advance(0); speedValue = value; } }

        void Advance(float extra)
        {
            progress += (Time.time - lastTime) * speedValue + extra * speedValue;
            lastTime = Time.time;
        }

        /// <summary>Enters the state from its start; playing the current state again keeps it running.</summary>
        public void Play(string stateName)
        {
            Advance(0);
            if (state == stateName) return;
            state = stateName;
            progress = 0;
        }

        public void Update(float deltaTime) => Advance(deltaTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance(0);
            return new AnimatorStateInfo { normalizedTime = progress, shortNameHash = state == null ? 0 : StringToHash(state) };
        }

        public bool HasState(int layerIndex, int stateID) =>
            runtimeAnimatorController != null && runtimeAnimatorController.states.Any(s => StringToHash(s) == stateID);

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;

        /// <summary>The CRC-32 of the name's UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float volumeValue = 1f;
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Debug.Log("PlayOneShot " + clip.name + " volume " + volumeScale);
    }
}
