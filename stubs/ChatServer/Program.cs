// Stand-in for the chat server that the program sends its transcripts to, another program that can't
// be had here. Run as `mono ChatServer.exe PASSWORD [PORT]` (port 8000 by default); it listens on
// localhost only and prints each message that it receives, one line each.
// Each message is a 4-byte big-endian length, then that many bytes of UTF-8 JSON with type, payload,
// secret and password. A message with another password gets its connection closed; the first
// "handshake" of a connection is answered with a password_message, as plain JSON.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ChatServer
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            string password = args[0];
            int port = args.Length > 1 ? int.Parse(args[1]) : 8000;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"Listening on localhost:{port}");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    try
                    {
                        Serve(client, password);
                    }
                    catch (IOException)
                    {
                        // The program went away without closing the connection, with a reply still unread.
                    }
                }).Start();
            }
        }

        private static void Serve(TcpClient client, string password)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                bool answered = false;
                byte[] length = new byte[4];
                while (ReadFully(stream, length))
                {
                    byte[] data = new byte[length[0] << 24 | length[1] << 16 | length[2] << 8 | length[3]];
                    if (!ReadFully(stream, data))
                    {
                        return;
                    }

                    string json = Encoding.UTF8.GetString(data);
                    Console.WriteLine(json);
                    JObject message = JObject.Parse(json);
                    if ((string)message["password"] != password)
                    {
                        return;
                    }

                    if ((string)message["type"] == "handshake" && !answered)
                    {
                        byte[] reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { type = "password_message", payload = password }));
                        stream.Write(reply, 0, reply.Length);
                        answered = true;
                    }
                }
            }
        }

        private static bool ReadFully(NetworkStream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
            {
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
