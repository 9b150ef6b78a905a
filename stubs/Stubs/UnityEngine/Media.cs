// Stand-in for the Unity engine: sprites, audio clips and audio sources. The art and the sounds
// are missing: a sprite or a clip is a blank placeholder named after the path it was asked for,
// and playing a clip writes "[audio] <clip>" to the log.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        /// <summary>A blank placeholder clip lasts one second.</summary>
        internal float length = 1;
    }

    public class AudioSource : Component
    {
        double startedAt = double.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }

        public bool isPlaying => clip != null && (loop || Simulation.realtime < startedAt + clip.length);

        public void Play()
        {
            startedAt = Simulation.realtime;
            Simulation.Write("audio", clip?.name);
        }
    }
}
