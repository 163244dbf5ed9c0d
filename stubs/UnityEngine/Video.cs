// Stand-in for Unity's video (UnityEngine.Video): a clip is a blank asset, the player keeps its state
// and shows no frames.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public VideoClip() { }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare() { isPrepared = true; }
        public void Play() { isPrepared = true; isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}
