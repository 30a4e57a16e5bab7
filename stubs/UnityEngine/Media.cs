// Stand-in for UnityEngine: Animation/AnimationClip (a clip plays for one simulated second; a clip
// the scene added with curves poses their last keys when it starts) and AudioSource/AudioClip
// (state only, nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
    }

    /// <summary>Curves on a Transform's localScale.x/y/z are kept (path, axis, last key).</summary>
    public class AnimationClip : Object
    {
        internal readonly List<KeyValuePair<string, float>> poses = new List<KeyValuePair<string, float>>();
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            poses.Add(new KeyValuePair<string, float>(relativePath + "|" + propertyName, curve.keys[curve.keys.Length - 1].value));
        }
    }

    public class Animation : Behaviour
    {
        private string playing;
        private int endFrame;
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public AnimationClip clip { get; set; }

        public bool Play() { return Play(clip != null ? clip.name : ""); }
        /// <summary>
        /// This stub returns true for any name, even one with no clip, unlike Unity, which returns
        /// false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            playing = animation ?? "";
            endFrame = Time.frameCount + Engine.FramesPerSecond;
            AnimationClip added;
            if (clips.TryGetValue(playing, out added))
                foreach (KeyValuePair<string, float> pose in added.poses)
                {
                    string[] at = pose.Key.Split('|');
                    Transform t = transform;
                    foreach (string name in at[0].Split('/'))
                    {
                        Transform next = null;
                        foreach (Transform c in t) if (c.name == name) { next = c; break; }
                        t = next;
                        if (t == null) break;
                    }
                    if (t == null) continue;
                    Vector3 s = t.localScale;
                    if (at[1] == "localScale.x") s.x = pose.Value; else if (at[1] == "localScale.y") s.y = pose.Value; else if (at[1] == "localScale.z") s.z = pose.Value;
                    t.localScale = s;
                }
            return true;
        }
        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
        public void Stop() { playing = null; }
        public bool isPlaying { get { return playing != null && Time.frameCount < endFrame && gameObject.activeInHierarchy; } }
        public bool IsPlaying(string name) { return isPlaying && playing == name; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        private bool playing;
        public float volume { get; set; } = 1;
        /// <summary>True from Play() until Stop(): clips have no length here.</summary>
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>
        /// The body is empty in this stub, so a one-shot changes no state, unlike Unity, which
        /// plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}
