// The one settings file of the stand-ins (stubs/settings.json): where the server stand-in listens,
// the phone's position and address, the photo the picker returns, the WeChat profile and versions.
using System;
using System.IO;
using LitJson;

namespace Stubs
{
    public class Settings
    {
        public string serverHost = "127.0.0.1";
        public int httpPort, socketPort;
        public double latitude, longitude;
        public string city = "", address = "", photo = "";
        public string openid = "", unionid = "", nickname = "", headimgurl = "";
        public int sex;
        public string appVersion = "1.0", offeredVersion = "1.0";
        public string serverData = "";

        static Settings current;
        /// <summary>Read from CLIENT_SETTINGS, else from stubs/settings.json above the program.</summary>
        public static Settings Current
        {
            get { return current ?? (current = Load(Locate())); }
            set { current = value; }
        }
        public string HttpBase { get { return httpPort == 0 ? null : "http://" + serverHost + ":" + httpPort; } }
        public static string Locate()
        {
            string env = Environment.GetEnvironmentVariable("CLIENT_SETTINGS");
            if (!string.IsNullOrEmpty(env)) return env;
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string f = Path.Combine(d.FullName, "stubs", "settings.json");
                if (File.Exists(f)) return f;
            }
            throw new FileNotFoundException("stubs/settings.json not found");
        }
        public static Settings Load(string file)
        {
            Settings s = JsonMapper.ToObject<Settings>(File.ReadAllText(file));
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!Path.IsPathRooted(s.photo)) s.photo = Path.Combine(dir, s.photo);
            if (!Path.IsPathRooted(s.serverData)) s.serverData = Path.Combine(dir, s.serverData);
            return s;
        }
    }
}
