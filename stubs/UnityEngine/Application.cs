// Stand-in for UnityEngine: Application, Time, Input, Debug, Resources, WWW, TouchScreenKeyboard,
// coroutine yield types and the small enums the game switches on. Engine (Engine.cs) feeds them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum RuntimePlatform { Android = 11 }
    public enum SystemLanguage { Chinese = 6, English = 10 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>From the machine's locale (LANG): zh* is Chinese, anything else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unity reads the device's language and knows many more SystemLanguage values;
                // here only Chinese or English, chosen from LANG.
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("zh", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Chinese : SystemLanguage.English;
            }
        }

        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("data");
        public static int loadedLevel { get { return Engine.LoadedLevel; } }
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        /// <summary>
        /// Unity loads asynchronously over several frames; here the level is built at the end of
        /// the current frame, as with LoadLevel.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index) { Engine.LoadLevel(index); return new AsyncOperation(index); }
        public static void Quit() { Engine.QuitRequested = true; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try { h(condition, stackTrace, type); }
                catch (Exception) { } // a failing log handler must not loop back into logging
            }
        }

        /// <summary>Drops the handlers that belong to scripts (Engine.Reset); the host's stay.</summary>
        internal static void DropScriptHandlers()
        {
            if (logMessageReceived == null) return;
            foreach (LogCallback h in logMessageReceived.GetInvocationList())
                if (h.Target is MonoBehaviour) logMessageReceived -= h;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Only logMessageReceived handlers get the message, with the .NET trace of this call;
        /// Unity would also write it to the console and log.
        /// </summary>
        public static void LogError(object message) { Application.Log(Convert.ToString(message), Environment.StackTrace, LogType.Error); }
        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s, where Unity measures how long the last frame took.
        /// </summary>
        public static float deltaTime { get { return 1f / Engine.FramesPerSecond; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>Touches and the Escape key come from the host through Engine.Touch / Engine.Escape.</summary>
    public static class Input
    {
        public static int touchCount { get { return Engine.touches.Count; } }
        public static Touch GetTouch(int index) { return Engine.touches[index]; }
        /// <summary>
        /// Only Escape, during the one frame after Engine.Escape; Unity reports every key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && Engine.escapeDown; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        private readonly int level;
        internal AsyncOperation(int level) { this.level = level; }
        public bool isDone { get { return Engine.LoadedLevel == level && !Engine.LevelPending; } }
    }

    /// <summary>Assets come from the Resources folder next to the binaries.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (string ext in new[] { ".json", ".txt", ".bytes", ".png" })
                if (File.Exists(basePath + ext)) found = new TextAsset(File.ReadAllBytes(basePath + ext)) { name = name };
            if (found == null && File.Exists(basePath + ".mat")) found = new Material((Shader)null) { name = name };
            if (found != null) cache[path] = found;
            return found;
        }
    }

    /// <summary>Reads file: URLs; anything else fails as with no network. Done on the frame after it starts.</summary>
    public class WWW
    {
        private readonly int startFrame;
        private readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            startFrame = Engine.frame;
            data = ReadFile(url);
        }

        /// <summary>The bytes of a file: URL (file:/path or file:///path), else null as with no network.</summary>
        internal static byte[] ReadFile(string url)
        {
            if (url == null || !url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return null;
            Uri uri;
            try { return File.ReadAllBytes(Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url.Substring(5)); }
            catch (Exception) { return null; } // an unreadable file fails as a missing host does: no bytes
        }

        public string url { get; private set; }
        public bool isDone { get { return Engine.frame > startFrame; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }
    }

    public enum TouchScreenKeyboardType { Default }

    /// <summary>Opening takes the app's focus (OnApplicationFocus(false) next frame); Engine.Type finishes it.</summary>
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool done { get; internal set; }
        public bool active { get; set; }

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            this.text = text ?? "";
            active = true;
            Engine.KeyboardOpened(this);
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            return new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
        }
    }
}
