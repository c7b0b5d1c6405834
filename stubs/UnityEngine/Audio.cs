// Stand-in for the Unity engine (UnityEngine 4.x API): audio. Nothing is heard: clips are blank
// and sources keep their state (clip, loop, volume, playing) for the game to read back.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public AudioClip clip { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying { get; private set; }
        internal AudioClip lastOneShot { get; private set; } // the last clip fired with PlayOneShot

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public sealed class AudioListener : Behaviour
    {
        // Pauses every source but those with ignoreListenerPause; with no sound output, the flag is the state.
        public static bool pause { get; set; }
    }
}
