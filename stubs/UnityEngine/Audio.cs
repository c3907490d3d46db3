// Stand-in of the Unity engine: sound state only, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float volumeValue = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// This stub never clears isPlaying; Unity clears it once a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }

        public void Play()
        {
            time = 0;
            isPlaying = true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
