using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Stubs.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start for one test: the scene, PlayerPrefs and the client's static state reset, the
/// server stand-in on free ports, and the host's main scene built.
/// </summary>
public sealed class World : IDisposable
{
    public GameServer Server;

    public World(Action<World> beforeStart = null, bool build = true)
    {
        SanNiuSignal.ITxClient old = TongXing.TxClient;
        if (old != null) old.CloseEngine();
        EngineLoop.Reset();
        EngineLoop.Echo = Environment.GetEnvironmentVariable("CLIENT_TEST_ECHO") != null;
        Stubs.Activity.Reset();
        UICamera.pointerOnWidget = false;
        Application.Quitting = false;
        string dir = Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(dir, "persistent");
        Application.streamingAssetsPath = Path.Combine(dir, "streaming");
        Stubs.Settings settings = Stubs.Settings.Load(Stubs.Settings.Locate());
        Server = GameServer.Start(0, 0, settings.serverData);
        settings.httpPort = Server.HttpPort;
        settings.socketPort = Server.SocketPort;
        Stubs.Settings.Current = settings;
        if (beforeStart != null) beforeStart(this);
        ResetStatics(typeof(Constant).Assembly);
        if (build) MainScene.Build();
    }

    static System.Collections.Generic.Dictionary<FieldInfo, object> firstValues;

    /// <summary>Every static field of the client back to its first value, as at a new start. A type
    /// initializer runs once a process, so the first values are kept and collections made anew.</summary>
    static void ResetStatics(Assembly a)
    {
        if (firstValues == null)
        {
            firstValues = new System.Collections.Generic.Dictionary<FieldInfo, object>();
            foreach (Type t in a.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
            }
        }
        foreach (var kv in firstValues)
        {
            object v = kv.Value;
            if (v is System.Collections.IEnumerable && !(v is string)) v = Activator.CreateInstance(v.GetType());
            kv.Key.SetValue(null, v);
        }
    }

    /// <summary>The server stand-in comes back on the same ports.</summary>
    public void Restart()
    {
        Server.Stop();
        Server = GameServer.Start(Server.HttpPort, Server.SocketPort, Stubs.Settings.Current.serverData);
    }

    /// <summary>A login kept from an earlier run of the app.</summary>
    public static void StoredLogin(World w)
    {
        PlayerPrefs.SetString(Constant.loginSuccess, "true");
        PlayerPrefs.SetString(Constant.weixinOpenID, "wx-union-0001");
        PlayerPrefs.SetString(Constant.nickName, "微信用户");
        PlayerPrefs.SetString(Constant.giveType, "1");
        PlayerPrefs.SetString(Constant.headImageUrl, "http://avatar.example/head/wx-union-0001");
    }

    public void Dispose()
    {
        if (TongXing.TxClient != null) TongXing.TxClient.CloseEngine();
        Server.Stop();
        EngineLoop.Reset();
    }

    public static bool Until(Func<bool> condition, float seconds = 20f) { return EngineLoop.RunUntil(condition, seconds); }
    public static void Wait(float seconds) { EngineLoop.RunFor(seconds); }
    public static GameObject Find(string nameOrPath) { return GameObject.Find(nameOrPath); }
    public static T Panel<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>A tap on the widget a frame later, as a finger comes after the screen; false when it cannot be tapped.</summary>
    public static bool Click(string nameOrPath) { EngineLoop.Frame(0.05f); return UICamera.Click(GameObject.Find(nameOrPath)); }
    public static void Type(string nameOrPath, string text) { GameObject.Find(nameOrPath).GetComponent<UIInput>().value = text; }
    public static string Label(string nameOrPath) { GameObject g = GameObject.Find(nameOrPath); return g == null ? null : g.GetComponent<UILabel>().text; }

    /// <summary>The text TipsManager shows now.</summary>
    public static string Tip { get { return Label("UITipsPanel(Clone)/message"); } }
    /// <summary>A button of the native map (Recivier_ClickBtn "name,count").</summary>
    public static void MapButton(string arg) { Stubs.Native.Send("RecivierManager", "Recivier_ClickBtn", arg); }
    public static bool Active<T>() where T : UnityEngine.Object { return Panel<T>() != null; }
    /// <summary>How many active objects bear this name.</summary>
    public static int Rows(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }
    public static bool Printed(string start) { lock (EngineLoop.Printed) return EngineLoop.Printed.Any(l => l.StartsWith(start)); }
    /// <summary>The log holds no exception from the client's code.</summary>
    public static void NoException() { Assert.False(Printed("Exception"), "an exception was logged"); }

    /// <summary>The start until the guide panel is gone and the native map shows the city's markers.</summary>
    public static void UntilMap() { Assert.True(Until(() => Stubs.Activity.LastMap != null && GameObject.Find("UIGuidePanel(Clone)") == null, 30)); }
}
