/*
 * Supplies base locations for content: a server address, the Textures folder under streaming
 * assets, and the persistent data folder, which is read once and then cached.
 */
using UnityEngine;

namespace DLC
{
    public static class Location
    {
        public const string PingServer = "http://ping-server.example/";
        public static string Server
        {
            get
            {
                // The variable is read again on every access; when GAME_SERVER is unset the fixed
                // fallback address is returned.
                return System.Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://203.0.113.10";
            }
        }

        public static string Prepackaged
        {
            get
            {
                return FileUtils.CombinePath(Application.streamingAssetsPath, "Textures");
            }
        }

        private static string _localPrefix;

        public static string Local
        {
            get
            {
                // Filled on the first read; later reads return the cached string.
                if (_localPrefix == null)
                {
                    _localPrefix = Application.persistentDataPath;
                }
                return _localPrefix;
            }
        }
    }
}
