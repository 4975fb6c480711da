/*
 * One sound channel of the SoundManager (music, effects, ambience...): the clip it plays, its
 * volume, priority and looping, and the play position, which runs on while it plays.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour
{
    public AudioClip Clip { get; set; }

    public bool Loop { get; set; }

    public int Priority { get; set; }

    public float Volume { get; set; }

    /// <summary>The play position in seconds.</summary>
    public float Time { get; set; }

    public bool IsPlaying { get; private set; }

    public void Play()
    {
        IsPlaying = Clip != null;
    }

    public void Stop()
    {
        IsPlaying = false;
        Time = 0f;
    }

    private void Update()
    {
        if (IsPlaying)
            Time += UnityEngine.Time.deltaTime;
    }
}
