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
        public static ITxClient startClient(string ip, int port, AddressFamily family) { return new TxClient(); }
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
                try
                {
                    var c = new TcpClient();
                    c.Connect(s.serverHost, s.socketPort);
                    tcp = c;
                    end = (IPEndPoint)c.Client.RemoteEndPoint;
                    EngineLoop.Post(() => StartResult?.Invoke(true, "connected"));
                    while (!closed)
                    {
                        string text = Framing.Read(c.GetStream());
                        if (text == null) break;
                        EngineLoop.Post(() => AcceptString?.Invoke(end, text));
                    }
                    c.Close();
                    if (closed) return;
                    EngineLoop.Post(() => EngineLost?.Invoke("connection closed"));
                }
                catch (Exception e)
                {
                    if (closed) return;
                    string msg = e.Message;
                    if (first) EngineLoop.Post(() => StartResult?.Invoke(false, msg));
                    else if (tcp != null) EngineLoop.Post(() => EngineLost?.Invoke(msg));
                }
                tcp = null;
                first = false;
                Thread.Sleep(1000);
                if (!closed) EngineLoop.Post(() => ReconnectionStart?.Invoke());
            }
        }
        public void CloseEngine()
        {
            closed = true;
            try { tcp?.Close(); } catch (Exception) { }
            EngineLoop.Post(() => EngineClose?.Invoke());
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
