// Stand-in for the Unity engine, not the engine: logging, gizmos, saved preferences, quitting, the
// platform's leaderboard service, input, the top-down camera, renderers, sound and UI. There is no
// sound device: each play, stop, one-shot, mixer change and snapshot transition prints one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogWarning(object message) => Host.Print("Warning: " + message);
        public static void LogError(object message) => Host.Print("Error: " + message);
    }

    /// <summary>Takes the editor's drawing calls and draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Kept in a small file in the working directory, or where PLAYERPREFS_PATH says.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        private static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int v) ? v : 0;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Application
    {
        /// <summary>Sends OnApplicationQuit to every behaviour and ends the host's loop.</summary>
        public static void Quit() => Host.Quit();
    }

    /// <summary>The platform's leaderboard service: scores are kept in memory under their board's id.</summary>
    public static class Social
    {
        internal static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out List<long> list))
            {
                scores[board] = list = new List<long>();
            }
            list.Add(score);
            callback(true);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(scores.TryGetValue(leaderboardID, out List<long> list)
                ? list.Select(v => (IScore)new Score { leaderboardID = leaderboardID, value = v }).ToArray()
                : new IScore[0]);
        }

        private sealed class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public DateTime date => DateTime.MinValue;
            public string formattedValue => value.ToString();
            public string userID => "";
            public int rank => 0;
            public void ReportScore(Action<bool> callback) => Social.ReportScore(value, leaderboardID, callback);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static Vector3? pendingClick;
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static bool mouseDown;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void Queue(Vector3 click) => pendingClick = click;

        internal static void Queue(KeyCode key) => pendingKeys.Add(key);

        internal static void NextFrame()
        {
            mouseDown = pendingClick.HasValue;
            mousePosition = pendingClick ?? mousePosition;
            pendingClick = null;
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Clear()
        {
            pendingClick = null;
            pendingKeys.Clear();
            NextFrame();
        }
    }

    /// <summary>An orthographic camera looking straight down at 10 pixels a unit on an 800x600 screen.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Host.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 400) / 10f, p.y - position.z, p.z + (position.y - 300) / 10f);
        }
    }

    public class Texture2D : Object { }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        private float playedAt = -1;

        /// <summary>True from Play until the clip's length has passed in real time, or until Stop.</summary>
        public bool isPlaying => playedAt >= 0 && clip != null && (loop || Time.realtimeSinceStartup < playedAt + clip.length);

        public void Play()
        {
            playedAt = Time.realtimeSinceStartup;
            Host.Print("audio: " + name + " plays " + clip?.name + (loop ? " (loop)" : "") + Output());
        }

        public void Stop()
        {
            playedAt = -1;
            Host.Print("audio: " + name + " stops");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Host.Print("audio: " + name + " plays one shot " + oneShot?.name + Output());
        }

        private string Output() => outputAudioMixerGroup == null ? "" : " on " + outputAudioMixerGroup.name;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>A mixer asset with its exposed parameters and their values.</summary>
        public AudioMixer(string name, params (string, float)[] parameters)
        {
            this.name = name;
            foreach (var (key, value) in parameters)
            {
                exposed[key] = value;
            }
        }

        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name ?? "", out value);
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name ?? ""))
            {
                return false;
            }
            exposed[name] = value;
            Host.Print("audio: mixer " + this.name + " sets " + name + " to " + value.ToString("0.00"));
            return true;
        }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
            Host.Print("audio: snapshot " + name + " in " + timeToReach.ToString("0.00") + " s");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                Host.Safe(() => call());
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => clicked;

        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }

    public enum UserScope { Global, FriendsOnly }

    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount)
        {
            from = fromValue;
            count = valueCount;
        }
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
        void ReportScore(Action<bool> callback);
    }

    public interface ILeaderboard
    {
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
        void LoadScores(Action<bool> callback);
        void SetUserFilter(string[] userIDs);
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
    }
}
