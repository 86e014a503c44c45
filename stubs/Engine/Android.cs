// Stand-in for the Android side: AndroidJavaClass/AndroidJavaObject and the client's activity
// (location, distance, the native map, the photo picker and WeChat pay). Plain: it answers from
// stubs/settings.json the way the phone would, through UnitySendMessage on the loop's thread.
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        public AndroidJavaObject() { }
        internal AndroidJavaObject(object target) { this.target = target; }
        public void Call(string method, params object[] args) { Invoke(method, args); }
        public T Call<T>(string method, params object[] args) { return (T)Convert.ChangeType(Invoke(method, args), typeof(T), CultureInfo.InvariantCulture); }
        object Invoke(string method, object[] args)
        {
            // Here a method is matched by name and argument count on a C# object, with arguments
            // converted by ChangeType; Unity calls the Java method through JNI.
            MethodInfo m = target?.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + method);
            ParameterInfo[] ps = m.GetParameters();
            object[] conv = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) conv[i] = Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
            return m.Invoke(target, conv);
        }
        public T GetStatic<T>(string field)
        {
            // Only currentActivity is answered here, and any other field gives default(T); Unity
            // reads the Java static field.
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject(Stubs.Activity.Current);
            return default(T);
        }
        /// <summary>
        /// Dispose does nothing here; Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored here; Unity looks up that Java class.
        /// </summary>
        public AndroidJavaClass(string className) { }
    }
}

namespace Stubs
{
    /// <summary>The UnitySendMessage of the native side, handed to the loop's thread.</summary>
    public static class Native
    {
        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Debug.Log("UnitySendMessage: no object " + objectName); return; }
            go.SendMessage(method, arg);
        }
        public static void Post(string objectName, string method, string arg) { EngineLoop.Post(() => Send(objectName, method, arg)); }
    }

    /// <summary>The app's Android activity as the phone runs it.</summary>
    public class Activity
    {
        static Activity current;
        public static Activity Current
        {
            get
            {
                if (current == null)
                {
                    current = new Activity();
                    Settings s = Settings.Current;
                    Native.Post("RecivierManager", "Recivier_LocationInfo", Fmt(s.latitude) + "," + Fmt(s.longitude) + "," + s.city);
                }
                return current;
            }
        }
        public static void Reset() { current = null; PayNextOrder = false; LastMap = null; }
        /// <summary>Billing answers unpaid; only a test's own call sets this to pay the next order.</summary>
        public static bool PayNextOrder;
        public static string LastMap;
        static string Fmt(double d) { return d.ToString(CultureInfo.InvariantCulture); }

        public string GetAddress() { return Settings.Current.address; }
        public string GetCoordinate() { return Fmt(Settings.Current.latitude) + "," + Fmt(Settings.Current.longitude); }
        /// <summary>Metres from the phone's position (haversine).</summary>
        public float GetDistance(double lat, double lng)
        {
            Settings s = Settings.Current;
            double r = 6371000, p1 = s.latitude * Math.PI / 180, p2 = lat * Math.PI / 180;
            double dp = p2 - p1, dl = (lng - s.longitude) * Math.PI / 180;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return (float)(2 * r * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
        public void OpenAMap(string markers, int type, int distance, int isSelectCoordinate)
        {
            LastMap = markers;
            EngineLoop.Print("OpenAMap " + distance + " " + isSelectCoordinate + " " + markers);
        }
        public void OpenAMap(string markers, int type) { OpenAMap(markers, type, 0, 0); }
        public void sendMsg(int i) { EngineLoop.Print("sendMsg " + i); }
        public void OpenCamera(string picType, string openType)
        {
            EngineLoop.Print("OpenCamera " + picType + " " + openType);
            Native.Post("RecivierManager", "Recivier_PicFilePath", Settings.Current.photo + "," + picType);
        }
        public void WeixinPay(string appid, string partnerid, string prepayid, string noncestr, string timestamp, string package, string sign)
        {
            EngineLoop.Print("WeixinPay " + prepayid);
            if (!PayNextOrder) { Native.Post("RecivierManager", "Recivier_AppPayCallback", "-2"); return; }
            PayNextOrder = false;
            System.Threading.Tasks.Task.Run(async () =>
            {
                using (var c = new HttpClient())
                    await c.PostAsync(Settings.Current.HttpBase + "/pay.weixin.example/pay/notify", new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("prepayid", prepayid) }));
                Native.Post("RecivierManager", "Recivier_AppPayCallback", "0");
            });
        }
    }
}
