/*
 * Samples a random clip of an Animation by hand, at a fixed rate, and only while one of the given
 * renderers is visible. Init takes the clips off the component. Update then moves the time
 * forward, switches to a new random clip when the current one ends, and samples when the frame
 * index changes. AllowSampling turns sampling off for every instance at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
    public static bool AllowSampling = true;
    private float _length;
    private Animation _animation;
    private float _time;
    private int _currentFrame;
    private float _frameDelay;
    private AnimationState _animationState;
    private Renderer[] _renderers;
    private int _sampleRate = 15;

    private readonly List<AnimationClip> _clips = new List<AnimationClip>();

    public void Init(Animation anim, Renderer[] renderers, int sampleRate, bool randomize = true)
    {
        foreach (AnimationState animState in anim)
            _clips.Add(animState.clip);

        if (_clips.Count == 0)
        {
            // With no clips there is nothing to sample, so the component removes itself before any
            // field is set up.
            Destroy(this);
            return;
        }

        _sampleRate = sampleRate;
        _frameDelay = 1f/_sampleRate;
        _renderers = renderers;
        _animation = anim;
        _animation.Stop();
        // Taking every clip off lets NextClip keep at most one clip on the component at a time.
        _clips.ForEach(_animation.RemoveClip);
        _animation.clip = null;
        _animationState = NextClip(randomize);

        SampleCurrentState(_time);
    }

    private AnimationState NextClip(bool randomize)
    {
        if (_animation.clip != null)
            _animation.RemoveClip(_animation.clip);

        // The int overload of Random.Range leaves out the upper bound, so every index is valid,
        // and the same clip can be picked again.
        var clip = _clips[Random.Range(0, _clips.Count)];

        _animation.AddClip(clip, clip.name);
        _animation.clip = clip;
        _animation.playAutomatically = false;
        var state = _animation[clip.name];
        state.weight = 1.0f;
        state.enabled = true;

        _length = state.length;

        if (randomize)
            _time = Random.value*_length;

        return state;
    }

    void Update()
    {
        if (!AllowSampling)
            return;

        if (_animation == null || _renderers.Length == 0)
            return;

        var visible = false;

        for (var i = 0; i < _renderers.Length; i++)
            visible |= _renderers[i].isVisible;


        _time += Time.deltaTime;

        // Going past the clip length resets the time, swaps the clip and clears visible, so no
        // sample is taken on this tick.
        if (_time > _length)
        {
            _time = 0;
            _animationState = NextClip(false);
            visible = false;
        }

        // For example, at 15 samples per second the delay is about 0.0667 s, so a time of 0.5
        // gives frame 7; a sample is taken only when this number changes.
        var frame = Mathf.FloorToInt(_time/_frameDelay);

        if (frame == _currentFrame || !visible)
            return;

        _currentFrame = frame;

        SampleCurrentState(_time);
    }

    private void SampleCurrentState(float time)
    {
        if (_animationState == null)
            return;

        _animationState.enabled = true;
        _animationState.time = time;
        _animation.Sample();
        _animationState.enabled = false;
    }
}
