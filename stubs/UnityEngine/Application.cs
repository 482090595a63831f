// Stand-in for Unity's UnityEngine.Application: Quit asks the host's frame loop to end.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer, WindowsEditor, OSXEditor, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Vietnamese, Unknown }

    public static class Application
    {
        public static bool isQuitting { get; internal set; }
        /// <summary>
        /// These values are fixed here, unlike Unity, where they report the running platform, build
        /// and device.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "0.7";
        public static string identifier => "com.game.lanebattle";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath => PlayerPrefs.Folder;

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// The URL is only logged; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[open url] " + url);
    }
}
