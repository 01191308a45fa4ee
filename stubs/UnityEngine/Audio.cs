// Stand-in for the Unity engine (UnityEngine): audio (AudioClip, AudioSource, AudioListener, AudioReverbFilter): nothing is heard; a source "plays" its clip for the clip's length in real time.
namespace UnityEngine
{
    public enum AudioReverbPreset { Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User }

    public class AudioClip : Object
    {
        // The engine reads a clip's length from its sound data; here the start program or a test sets it.
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing, started;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panLevel { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerVolume { get; set; }
        float time;
        public bool isPlaying => playing;
        public void Play() { if (clip == null) return; playing = true; time = 0f; }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() => playing = false;
        // A one-shot mixes in beside the clip and does not change what the source plays.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        internal override bool Ticks => true;
        internal override void Tick(float deltaTime)
        {
            if (!started) { started = true; if (playOnAwake && clip != null) Play(); }
            if (!playing) return;
            time += Engine.DeltaTime * pitch;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length; else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
        public float reverbLevel { get; set; }
    }
}
