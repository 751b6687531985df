// Stand-in for the Unity engine: Application, platform and device facts, PlayerPrefs, Resources
// and Debug. There is no browser and no scene: OpenURL and LoadLevel print and record the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ScreenOrientation
    {
        Portrait,
        LandscapeLeft
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.OSXEditor;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Stand-in only: what OpenURL and LoadLevel were asked, in order.
        public static readonly List<string> OpenedURLs = new List<string>();
        public static readonly List<string> LoadedLevels = new List<string>();

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "PersistentData")).FullName; }
        }

        public static void OpenURL(string url)
        {
            // Only logs and records the URL, unlike Unity, which asks the system to open it.
            Debug.Log("OpenURL " + url);
            OpenedURLs.Add(url);
        }

        public static void LoadLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            LoadedLevels.Add(name);
            Host.LoadLevel();
        }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "Stand-in PC"; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1000 by 800 in this stub. Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1000; } }
        public static int height { get { return 800; } }
        public static float dpi { get { return 96f; } }
        public static ScreenOrientation orientation { get { return ScreenOrientation.LandscapeLeft; } }
    }

    // Kept in a file in persistentDataPath, one "key<TAB>value" a line, written by Save.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }

        public string text { get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
    }

    // Reads Assets/Ixdalor/Resources/<name>.* under the current directory.
    public static class Resources
    {
        public static Object Load(string path)
        {
            var file = Path.Combine(Directory.GetCurrentDirectory(), "Assets/Ixdalor/Resources", path);
            var dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            // Every match loads as a TextAsset. Unity gives each imported asset its own type.
            var found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault();
            return found == null ? null : new TextAsset(File.ReadAllBytes(found)) { name = Path.GetFileName(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
