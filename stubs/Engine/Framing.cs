// The SanNiuSignal stand-in's framing, shared with the server stand-in: a 4-byte big-endian length,
// then the UTF-8 text.
using System.IO;
using System.Text;

namespace SanNiuSignal
{
    public static class Framing
    {
        public static void Write(Stream s, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16); frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
            body.CopyTo(frame, 4);
            lock (s) { s.Write(frame, 0, frame.Length); s.Flush(); }
        }
        /// <summary>Null when the other side closed.</summary>
        public static string Read(Stream s)
        {
            byte[] head = ReadExactly(s, 4);
            if (head == null) return null;
            int n = head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3];
            byte[] body = ReadExactly(s, n);
            return body == null ? null : Encoding.UTF8.GetString(body);
        }
        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = s.Read(b, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return b;
        }
    }
}
