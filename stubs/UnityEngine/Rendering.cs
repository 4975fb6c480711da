// Stands in for the Unity engine: cameras, renderers, lights, animation and particles. Nothing is drawn
// or animated: these parts hold what they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Maps the world to the screen as a camera looking down its z does: orthographic, or in perspective
    // (fieldOfView, vertical) when not orthographic; a viewport point's z is its distance along the view.
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.SceneObjects(typeof(Camera), true))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        /// <summary>
        /// A new camera here starts orthographic with a size of 1, while a Unity camera starts in
        /// perspective with an orthographic size of 5; the field of view of 60 matches.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 1f;
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The view's height and width at distance z.
        float HeightAt(float z) { return orthographic ? 2f * orthographicSize : 2f * z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
        float WidthAt(float z) { return HeightAt(z) * Screen.width / Screen.height; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            return new Vector3(p.x / WidthAt(p.z) + 0.5f, p.y / HeightAt(p.z) + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            return transform.TransformPoint(new Vector3((position.x - 0.5f) * WidthAt(z), (position.y - 0.5f) * HeightAt(z), z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        /// <summary>
        /// Scales by the whole screen and ignores rect, as the aspect in WidthAt does; Unity maps
        /// the viewport onto the camera's pixel rect, so the two differ for any rect but the full
        /// screen.
        /// </summary>
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (!orthographic)
                return new Ray(transform.position, ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
            return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false in this stub; in Unity it is true while any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public Material sharedMaterial { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // The renderer's own copy of its shared material, as the engine gives.
        public Material material
        {
            get
            {
                if (_material == null)
                    _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                sharedMaterial = _material;
                return _material;
            }
            set { _material = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    // Comes with the default sprite material, as in the engine.
    public sealed class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }

        public Sprite sprite { get; set; }
    }

    public sealed class Light : Behaviour
    {
    }

    public sealed class ParticleSystem : Component
    {
        public float playbackSpeed { get; set; } = 1f;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float weight { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public string name { get; internal set; }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    // Holds its clips; playing marks a clip playing, and nothing moves.
    public sealed class Animation : Behaviour, IEnumerable<AnimationState>
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        string _playing;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            _states.Add(new AnimationState { clip = clip, name = newName });
        }

        public void RemoveClip(AnimationClip clip) { _states.RemoveAll(s => s.clip == clip); }

        public void RemoveClip(string clipName) { _states.RemoveAll(s => s.name == clipName); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            if (this[animation] == null) return false;
            _playing = animation;
            return true;
        }

        /// <summary>
        /// Stays true until Stop or a Play of another clip, since no time passes; in Unity it turns
        /// false once a clip that does not loop has ended.
        /// </summary>
        public bool IsPlaying(string name) { return _playing == name; }

        public void Stop() { _playing = null; }

        /// <summary>
        /// Does nothing here; Unity applies the current animation states to the object at once.
        /// </summary>
        public void Sample() { }

        public IEnumerator<AnimationState> GetEnumerator() { return _states.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;

        public bool IsName(string name) { return _name == name; }
    }

    public sealed class Animator : Behaviour
    {
        string _state;

        public void Play(string stateName) { _state = stateName; }

        /// <summary>
        /// Ignores layerIndex and shows the state from the last Play at once; in Unity a Play takes
        /// effect at the animator's next update.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { _name = _state }; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // A curve through its keys (Hermite between each two, as the engine evaluates).
    public sealed class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                     + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
