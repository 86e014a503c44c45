// Stand-in for the SanNiuSignal socket client: a real TCP client with its events, connecting to the
// socket address of stubs/settings.json (not the address the code names), reconnecting after a lost
// link. Its events are raised on the player loop's thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace SanNiuSignal
{
    public delegate void AcceptStringHandler(IPEndPoint end, string text);
    public interface ITxClient
    {
        event AcceptStringHandler AcceptString;
        event Action<IPEndPoint> dateSuccess;
        event Action EngineClose;
        event Action<string> EngineLost;
        event Action ReconnectionStart;
        event Action<bool, string> StartResult;
        void StartEngine();
        void CloseEngine();
        void sendMessage(string text);
    }

    public static class TxStart
    {
        static readonly System.Collections.Generic.List<TxClient> clients = new System.Collections.Generic.List<TxClient>();
        public static ITxClient startClient(string ip, int port, AddressFamily family) { var c = new TxClient(); lock (clients) clients.Add(c); return c; }
        /// <summary>A fresh start of the player: every socket it opened is closed, with no events.</summary>
        internal static void CloseAll()
        {
            lock (clients) { foreach (TxClient c in clients) c.Stop(); clients.Clear(); }
        }
    }

    class TxClient : ITxClient
    {
        public event AcceptStringHandler AcceptString;
        public event Action<IPEndPoint> dateSuccess;
        public event Action EngineClose;
        public event Action<string> EngineLost;
        public event Action ReconnectionStart;
        public event Action<bool, string> StartResult;
        TcpClient tcp;
        IPEndPoint end;
        volatile bool closed;

        public void StartEngine() { new Thread(Run) { IsBackground = true }.Start(); }
        void Run()
        {
            bool first = true;
            while (!closed)
            {
                Stubs.Settings s = Stubs.Settings.Current;
                bool connected = false;
                string lost = "connection closed";
                try
                {
                    var c = new TcpClient();
                    c.Connect(s.serverHost, s.socketPort);
                    if (closed) { c.Close(); return; }
                    tcp = c;
                    end = (IPEndPoint)c.Client.RemoteEndPoint;
                    connected = true;
                    EngineLoop.Post(() => StartResult?.Invoke(true, "connected"));
                    for (string text; !closed && (text = Framing.Read(c.GetStream())) != null;)
                    {
                        string message = text;
                        EngineLoop.Post(() => AcceptString?.Invoke(end, message));
                    }
                }
                catch (Exception e)
                {
                    lost = e.Message;
                    if (!connected && first && !closed) EngineLoop.Post(() => StartResult?.Invoke(false, lost));
                }
                if (closed) return;
                if (connected) EngineLoop.Post(() => EngineLost?.Invoke(lost));
                try { tcp?.Close(); } catch (Exception) { }
                tcp = null;
                first = false;
                Thread.Sleep(1000);
                if (!closed) EngineLoop.Post(() => ReconnectionStart?.Invoke());
            }
        }
        public void CloseEngine()
        {
            Stop();
            EngineLoop.Post(() => EngineClose?.Invoke());
        }
        internal void Stop()
        {
            closed = true;
            try { tcp?.Close(); } catch (Exception) { }
        }
        public void sendMessage(string text)
        {
            TcpClient c = tcp;
            if (c == null) return;
            try { Framing.Write(c.GetStream(), text); dateSuccess?.Invoke(end); }
            catch (Exception e) { Debug.Log("send failed: " + e.Message); }
        }
    }
}
