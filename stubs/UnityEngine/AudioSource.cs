// Stand-in for Unity's UnityEngine.AudioSource: there is no audio device, so what would play is
// written to the log.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!mute) Debug.Log("[sound] " + (clip != null ? clip.name : name));
        }

        public void PlayOneShot(AudioClip sound)
        {
            if (!mute) Debug.Log("[sound] " + (sound != null ? sound.name : name));
        }

        public void Stop() => isPlaying = false;
    }
}
