// Stand-in for UnityEngine.Video.VideoPlayer: remembers that it was told to play; nothing is decoded.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
