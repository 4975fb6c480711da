// Stands in for the Unity engine: audio. Nothing is played: a clip is a named holder, loaded at once.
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
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
