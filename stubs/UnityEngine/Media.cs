// Stand-in for UnityEngine: Animation/AnimationClip (a clip plays for one simulated second) and
// AudioSource/AudioClip (state only, nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        private string playing;
        private int endFrame;

        public AnimationClip clip { get; set; }

        public bool Play() { return Play(clip != null ? clip.name : ""); }
        public bool Play(string animation)
        {
            playing = animation ?? "";
            endFrame = Time.frameCount + Engine.FramesPerSecond;
            return true;
        }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public bool isPlaying { get { return playing != null && Time.frameCount < endFrame && gameObject.activeInHierarchy; } }
        public bool IsPlaying(string name) { return isPlaying && playing == name; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        private bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>True from Play() until Stop(): clips have no length here.</summary>
        public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
