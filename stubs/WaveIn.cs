// Stand-in for NAudio.WinMM's WaveIn, WaveInEvent and WaveInCapabilities, which call Windows' winmm.dll:
// there is no sound device here. Each WAV file named in MICROPHONE_WAV (paths separated by ':') is one
// microphone, named by the file's name, that says the file and then records silence; when the variable
// is unset, there is one microphone that records silence.
using System;
using System.IO;
using System.Threading;

namespace NAudio.Wave
{
    public static class WaveIn
    {
        public static int DeviceCount => Files().Length;

        public static WaveInCapabilities GetCapabilities(int devNumber)
        {
            return new WaveInCapabilities { ProductName = Path.GetFileName(Files()[devNumber] ?? "Silence") };
        }

        internal static string[] Files()
        {
            string files = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            return string.IsNullOrEmpty(files) ? new string[] { null } : files.Split(':');
        }
    }

    public class WaveInCapabilities
    {
        public string ProductName { get; set; }
    }

    public class WaveInEvent
    {
        private volatile bool recording;

        public int DeviceNumber { get; set; }
        public WaveFormat WaveFormat { get; set; }
        public event EventHandler<WaveInEventArgs> DataAvailable;

        // Every 100 ms, on its own thread: the next 100 ms of the device's file, then silence.
        public void StartRecording()
        {
            byte[] sound = new byte[0];
            string file = WaveIn.Files()[DeviceNumber];
            if (file != null)
            {
                using (var reader = new WaveFileReader(file))
                {
                    sound = new byte[reader.Length];
                    reader.Read(sound, 0, sound.Length);
                }
            }

            recording = true;
            new Thread(() =>
            {
                int size = WaveFormat.AverageBytesPerSecond / 10;
                for (int position = 0; recording; position = Math.Min(position + size, sound.Length))
                {
                    byte[] buffer = new byte[size];
                    Array.Copy(sound, position, buffer, 0, Math.Min(size, sound.Length - position));
                    DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, size));
                    Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
        }

        public void StopRecording()
        {
            recording = false;
        }
    }
}
