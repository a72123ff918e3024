using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Deepgram.CustomEventArgs;
using Deepgram.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using Timer = System.Timers.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeepgramApp.Tests
{
    // The program as its entry point starts it, driven through its controls. All windows share one STA
    // thread: Mono's WindowsFormsSynchronizationContext posts to the first UI thread of the process.
    public sealed class Window : IDisposable
    {
        private static readonly BlockingCollection<Action> Starts = new BlockingCollection<Action>();

        static Window()
        {
            var thread = new Thread(() =>
            {
                foreach (Action ended in Starts.GetConsumingEnumerable())
                {
                    typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
                    ended();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private readonly ManualResetEventSlim ended = new ManualResetEventSlim();

        public Window(bool keepSettings = false)
        {
            if (!keepSettings)
            {
                // Mono resets only the settings that have been read.
                _ = Properties.Settings.Default.Language;
                Properties.Settings.Default.Reset();
            }
            // Mono may still list the last test's closed window for a moment.
            var earlier = Application.OpenForms.OfType<Form1>().ToList();
            Starts.Add(ended.Set);
            Form = Wait.Until(() => Application.OpenForms.OfType<Form1>().FirstOrDefault(f => f.Visible && !earlier.Contains(f)));
        }

        public Form1 Form { get; }

        public string Result => Do(() => Get<TextBox>("resultTextBox").Text);

        public string Button => Do(() => Get<Button>("btnStart").Text);

        public T Get<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();

        public T Do<T>(Func<T> action) => (T)Form.Invoke(action);

        public void Do(Action action) => Form.Invoke(action);

        public T Field<T>(string name) => (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public void Click(string name) => Do(() => Get<Button>(name).PerformClick());

        public void Select(string comboBox, object item) => Do(() => Get<ComboBox>(comboBox).SelectedItem = item);

        // Types the chat server's password and presses Start.
        public void Listen()
        {
            Do(() => Get<TextBox>("textBoxPassword").Text = ChatServer.Password);
            Click("btnStart");
            Assert.True(Wait.Until(() => Button == "Stop Listening"), Result);
        }

        // A final transcript, as the live transcription client hands it to the window, off its thread.
        public void Hear(string words)
        {
            var alternative = new TranscriptAlternative { Transcript = words };
            var transcript = new TranscriptResult { IsFinal = true, Channel = new TranscriptChannel { Alternatives = new[] { alternative } } };
            typeof(Form1).GetMethod("HandleTranscriptReceived", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { null, new TranscriptReceivedEventArgs(transcript) });
        }

        public void Dispose()
        {
            if (Button == "Stop Listening")
            {
                Click("btnStart");
                Wait.Until(() => !Field<Timer>("inactivityTimer").Enabled);
            }
            Do(Form.Close);
            ended.Wait();
        }
    }

    // The chat server stand-in, run as the README runs it; servers.txt names it "Local". The program reads
    // servers.txt beside the running exe, which under dotnet test is the test host.
    public sealed class ChatServer : IDisposable
    {
        public const string Password = "secret";
        public static readonly string ServersFile = Path.Combine(Application.StartupPath, "servers.txt");
        private readonly Process process;
        private readonly List<JObject> messages = new List<JObject>();

        public ChatServer()
        {
            WriteServers();
            var listening = new ManualResetEventSlim();
            process = Process.Start(new ProcessStartInfo("mono", $"\"{AppContext.BaseDirectory}/ChatServer.exe\" {Password}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null || !e.Data.StartsWith("{"))
                {
                    listening.Set();
                    return;
                }
                lock (messages)
                {
                    messages.Add(JObject.Parse(e.Data));
                }
            };
            process.BeginOutputReadLine();
            listening.Wait(15000);
        }

        public static void WriteServers()
        {
            File.WriteAllText(ServersFile, "Local=localhost\nElsewhere=127.0.0.2\n");
        }

        public void Clear()
        {
            lock (messages)
            {
                messages.Clear();
            }
        }

        // The next message of this type that the server received, or null after the time.
        public JObject Next(string type, int milliseconds = 15000)
        {
            return Wait.Until(() =>
            {
                lock (messages)
                {
                    JObject message = messages.FirstOrDefault(m => (string)m["type"] == type);
                    messages.Remove(message);
                    return message;
                }
            }, milliseconds);
        }

        public void Dispose()
        {
            process.Kill();
            File.Delete(ServersFile);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ChatServer>
    {
    }

    public static class Wait
    {
        // The first value that isn't the default, or the default when the time runs out.
        public static T Until<T>(Func<T> value, int milliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            T result;
            while (EqualityComparer<T>.Default.Equals(result = value(), default(T)) && clock.ElapsedMilliseconds < milliseconds)
            {
                Thread.Sleep(50);
            }
            return result;
        }
    }

    public static class Sound
    {
        // The microphones that the stand-in lists: one per WAV file; none given, one that records silence.
        public static void Microphones(params string[] files)
        {
            Environment.SetEnvironmentVariable("MICROPHONE_WAV", files.Length == 0 ? null : string.Join(":", files));
        }

        public static string Speech(string name, string text)
        {
            string file = Path.Combine(Path.GetTempPath(), name + ".wav");
            Process.Start(new ProcessStartInfo("flite", $"-voice awb -t \"{text}\" -o \"{file}\"") { UseShellExecute = false }).WaitForExit();
            return file;
        }
    }
}
