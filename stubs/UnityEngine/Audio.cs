// Stands in for the Unity engine: audio. Nothing is played: a clip is a named holder, loaded at once
// and of no length.
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public sealed class AudioClip : Object
    {
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public float length { get { return 0f; } }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
