// Stand-in for the Unity engine (UnityEngine, .Video, .SocialPlatforms): plain holders for effects,
// media and attributes; the phone's Java side and the social platform log what they are asked.
using System;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here; Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public sealed class LineRenderer : Component
    {
        public Material material { get; } = new Material();
        public float startWidth { set { } }
        public float endWidth { set { } }
        public void SetPositions(Vector3[] positions) { }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { }
        }

        public struct MainModule
        {
            public MinMaxGradient startColor { set { } }
        }

        public struct ShapeModule
        {
            public float radius { set { } }
            public Vector3 position { set { } }
        }

        /// <summary>
        /// Each read gives a fresh module whose setters do nothing, so colour, radius and position
        /// never reach the system, unlike Unity, where module setters change the particle system.
        /// </summary>
        public MainModule main { get { return new MainModule(); } }
        public ShapeModule shape { get { return new ShapeModule(); } }
        public void Play() { }
    }

    // Logs what it plays; a muted source plays nothing audible.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { set { } }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!mute) Engine.Log("[audio] " + (loop ? "music " : "") + clip?.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute) Engine.Log("[audio] " + clip?.name);
        }
    }

    // The phone's Java classes: each call is logged, objects answer for objects.
    public class AndroidJavaObject
    {
        protected readonly string mName;
        public AndroidJavaObject(string name) { mName = name; }

        public void Call(string methodName, params object[] args)
        {
            Engine.Log("[android] " + mName + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            // Only AndroidJavaObject results are built, named after the first argument or else the
            // method; any other T gives default, where Unity returns the Java method's value.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(args.FirstOrDefault()?.ToString() ?? methodName) : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
        }

        static string Describe(object arg) { return arg is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : arg?.ToString(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Video
{
    // Prepares at once; there is no video to show, so the texture is a blank placeholder.
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public Texture texture { get; private set; }

        /// <summary>
        /// prepareCompleted fires inside Prepare itself, before it returns, whereas Unity raises it
        /// later once preparation finishes.
        /// </summary>
        public void Prepare()
        {
            texture = new Texture { name = "video" };
            prepareCompleted?.Invoke(this);
        }

        public void Play() { }
        public void Pause() { }
        public void Stop() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { AllTime }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    // The platform's player signs in at once; scores and progress are logged and accepted.
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Engine.Log("[social] signed in");
                callback?.Invoke(true);
            }
        }

        public static ILocalUser localUser { get; private set; } = new LocalUser();
        internal static void SignOut() { localUser = new LocalUser(); }

        public static void ShowLeaderboardUI() { Engine.Log("[social] leaderboards"); }
        public static void ShowAchievementsUI() { Engine.Log("[social] achievements"); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Log("[social] score " + score + " to " + board);
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Log("[social] achievement " + achievementID + " at " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
            callback?.Invoke(true);
        }
    }
}
