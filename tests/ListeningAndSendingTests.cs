/*
 * Drives the application's main window end to end against a shared chat server fixture. Each test
 * opens a Window and starts listening or types text, then feeds it speech clips or heard phrases.
 * It then waits on server.Next for the message type it expects and checks its payload, password or
 * timing. A null from server.Next with a timeout is how a test shows that nothing was sent in that
 * time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using Timer = System.Timers.Timer;

namespace DeepgramApp.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these tests never share the server
    /// or its port at once.
    /// </summary>
    [Collection("Program")]
    public class ListeningAndSendingTests
    {
        /// <summary>
        /// Set once per test instance; Next blocks until a message of the given type arrives, or
        /// returns null after the given timeout.
        /// </summary>
        private readonly ChatServer server;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test: it resets the
        /// microphones with no speech and drops messages left over from earlier tests.
        /// </summary>
        public ListeningAndSendingTests(ChatServer server)
        {
            this.server = server;
            Sound.Microphones();
            server.Clear();
        }

        [Fact]
        public void StartShowsTheSpokenWordsAndSendsThemAfterTheDelay()
        {
            // One microphone that plays the "story" clip, whose recognized text is looked for
            // below.
            Sound.Microphones(Sound.Speech("story", "Good morning. Tell me a story about the sea."));
            using (var window = new Window())
            {
                // A wrong password makes Start fail: an Error dialog opens, the result box shows
                // the message and the button goes back to its idle text.
                window.Do(() => window.Get<TextBox>("textBoxPassword").Text = "wrong");
                window.Click("btnStart");
                Form error = Wait.Until(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Error"));
                Assert.NotNull(error);
                error.Invoke(new Action(error.Close));
                Assert.Equal("Incorrect password!", window.Result);
                Assert.Equal("Press Here to Start Listening", window.Button);

                window.Listen();
                Assert.True(Wait.Until(() => window.Result.Contains("story about the sea")));
                // The clock starts once the text is on screen, so the 500 to 3000 ms range
                // measures the app's send delay and not the recognition time.
                var clock = Stopwatch.StartNew();
                JObject sent = server.Next("deepgram_message");
                Assert.InRange(clock.ElapsedMilliseconds, 500, 3000);
                Assert.Contains("story about the sea", (string)sent["payload"]);
                Assert.Equal(ChatServer.Password, (string)sent["password"]);
            }
        }

        [Fact]
        public void SendDelaysAndKeywordsDecideWhenWordsAreSent()
        {
            using (var window = new Window())
            {
                window.Listen();
                TextBox keyword = window.Get<TextBox>("keywordTextBox");

                // Immediate sends keep the trailing space of the heard text and arrive within a
                // second.
                window.Select("sendDelayComboBox", "Send Immediately");
                var clock = Stopwatch.StartNew();
                window.Hear("tell me a story about the sea");
                Assert.Equal("tell me a story about the sea ", (string)server.Next("deepgram_message")["payload"]);
                Assert.InRange(clock.ElapsedMilliseconds, 0, 1000);

                window.Select("sendDelayComboBox", "1s Delay");
                clock.Restart();
                window.Hear("good morning");
                Assert.Equal("good morning ", (string)server.Next("deepgram_message")["payload"]);
                // With the 1s setting the message comes no sooner than 1900 ms after the words are
                // heard; the keyword box stays disabled outside the keyword modes.
                Assert.InRange(clock.ElapsedMilliseconds, 1900, 4000);
                Assert.False(window.Do(() => keyword.Enabled));

                // Keyword mode enables the box with "Jenny" as its default keyword.
                window.Select("sendDelayComboBox", "After Keyword Only");
                Assert.True(window.Do(() => keyword.Enabled));
                Assert.Equal("Jenny", window.Do(() => keyword.Text));
                window.Hear("tell me a story");
                // Without the keyword nothing is sent for 2 s; once it is heard, the pending words
                // go out joined, with the keyword and trailing space removed.
                Assert.Null(server.Next("deepgram_message", 2000));
                window.Hear("about the sea Jenny");
                Assert.Equal("tell me a story about the sea", (string)server.Next("deepgram_message")["payload"]);

                // A keyword at the start sends the words after it within a second.
                window.Select("sendDelayComboBox", "After Keyword or 0.5s");
                clock.Restart();
                window.Hear("Jenny what time is it");
                Assert.Equal("what time is it", (string)server.Next("deepgram_message")["payload"]);
                Assert.InRange(clock.ElapsedMilliseconds, 0, 1000);

                var space = new KeyPressEventArgs(' ');
                // OnKeyPress is protected, so it is called through reflection; Handled set to true
                // shows that the keyword box refuses a space.
                window.Do(() => typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(keyword, new object[] { space }));
                Assert.True(space.Handled);
            }
        }

        [Fact]
        public void RetryLastAndEditLastSendTheirCommandsInstead()
        {
            using (var window = new Window())
            {
                window.Listen();
                // Spoken commands lose their case and final period and go out as their own message
                // types; no deepgram_message follows within 2.5 s.
                window.Hear("Retry last.");
                Assert.Equal("retry last", (string)server.Next("retry")["payload"]);
                window.Hear("edit last");
                Assert.Equal("edit last", (string)server.Next("edit")["payload"]);
                Assert.Null(server.Next("deepgram_message", 2500));
            }
        }

        [Fact]
        public void StopSendsWhatIsLeftUnlessSendingImmediately()
        {
            using (var window = new Window())
            {
                window.Listen();
                // Pressing the button stops listening; words still waiting out their 1.5 s delay
                // are sent within 2 s of the stop.
                window.Select("sendDelayComboBox", "1.5s Delay");
                window.Hear("tell me a story");
                window.Click("btnStart");
                Assert.Equal("tell me a story ", (string)server.Next("deepgram_message", 2000)["payload"]);
                Assert.Equal("Press Here to Start Listening", window.Button);

                window.Listen();
                window.Select("sendDelayComboBox", "Send Immediately");
                window.Hear("hello");
                window.Click("btnStart");
                // After the stop in immediate mode, no deepgram_message arrives within 2 s.
                Assert.Null(server.Next("deepgram_message", 2000));
            }
        }

        [Fact]
        public void ChangingMicrophoneOrLanguageRestartsTheTranscription()
        {
            // Two microphones, each with its own clip; the second one is chosen below as
            // "weather.wav".
            Sound.Microphones(Sound.Speech("story", "Good morning. Tell me a story about the sea."),
                Sound.Speech("weather", "What is the weather like today?"));
            using (var window = new Window())
            {
                window.Listen();
                Assert.True(Wait.Until(() => window.Result.Contains("story")));

                window.Select("comboBoxAudioSource", "weather.wav");
                // The button reads "Restarting..." as soon as the choice changes, then "Stop
                // Listening" once the new transcription runs.
                Assert.Equal("Restarting...", window.Button);
                Assert.True(Wait.Until(() => window.Result.Contains("weather")));
                Assert.Equal("Stop Listening", window.Button);

                window.Select("comboBoxLanguage", "English (United Kingdom)");
                Assert.Equal("Restarting...", window.Button);
                // A language change clears the result box before the new words appear.
                Assert.True(Wait.Until(() => window.Result == ""));
                Assert.True(Wait.Until(() => window.Result.Contains("weather")));
                Assert.Equal("Stop Listening", window.Button);
            }
        }

        [Fact]
        public void ChoosingAnotherServerConnectsToItsAddress()
        {
            var elsewhere = new TcpListener(IPAddress.Parse("127.0.0.2"), 8000);
            elsewhere.Start();
            try
            {
                using (var window = new Window())
                {
                    // Waits for the first handshake on the local server, so the switch comes after
                    // the window's first connection.
                    server.Next("handshake");
                    window.Select("comboBoxServer", "Elsewhere");
                    // Pending turns true once a connection is waiting; it is accepted and closed
                    // at once.
                    Assert.True(Wait.Until(() => elsewhere.Pending(), 5000));
                    elsewhere.AcceptTcpClient().Close();

                    window.Select("comboBoxServer", "Local");
                    // Switching back produces a new handshake on the local server within 5 s.
                    Assert.NotNull(server.Next("handshake", 5000));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the port is freed for later tests.
                elsewhere.Stop();
            }
        }

        [Fact]
        public void ChoosingAPersonalitySendsItsFiles()
        {
            // Each file in a personality folder is sent: its text in payload and its name without
            // the extension as a title.
            string folder = Path.Combine(Path.GetDirectoryName(AppContext.BaseDirectory), "personalities", "Pirate");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "greeting.txt"), "Ahoy!");
            File.WriteAllText(Path.Combine(folder, "manner.txt"), "Talk like a pirate.");
            try
            {
                using (var window = new Window())
                {
                    window.Do(() => window.Get<TextBox>("textBoxPassword").Text = ChatServer.Password);
                    window.Select("personalityComboBox", "Pirate");
                    JObject sent = server.Next("personality_selected");
                    // Both lists are sorted before comparing, because the test does not depend on
                    // the order the files are sent in.
                    Assert.Equal(new[] { "Ahoy!", "Talk like a pirate." }, sent["payload"].Select(content => (string)content).OrderBy(content => content));
                    Assert.Equal(new[] { "greeting", "manner" }, sent["personalities"].Select(file => (string)file["title"]).OrderBy(title => title));
                }
            }
            finally
            {
                // Deletes the whole personalities folder, not only Pirate.
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        [Fact]
        public void SendButtonSendsTheTypedText()
        {
            using (var window = new Window())
            {
                window.Listen();
                window.Do(() => window.Get<TextBox>("inputTextBox").Text = "hello from the keyboard");
                window.Click("sendButton");
                Assert.Equal("hello from the keyboard", (string)server.Next("deepgram_message")["payload"]);

                // An empty input box sends nothing.
                window.Do(() => window.Get<TextBox>("inputTextBox").Text = "");
                window.Click("sendButton");
                Assert.Null(server.Next("deepgram_message", 2000));

                // The server drops the connection on a wrong password; the next message goes over a new one.
                window.Do(() => { window.Get<TextBox>("textBoxPassword").Text = "wrong"; window.Get<TextBox>("inputTextBox").Text = "refused"; });
                window.Click("sendButton");
                // The refused message still reaches the server, which sees it before closing the
                // connection; the next send with the right password gets through.
                Assert.Equal("refused", (string)server.Next("deepgram_message")["payload"]);
                window.Do(() => { window.Get<TextBox>("textBoxPassword").Text = ChatServer.Password; window.Get<TextBox>("inputTextBox").Text = "hello again"; });
                window.Click("sendButton");
                Assert.Equal("hello again", (string)server.Next("deepgram_message")["payload"]);
            }
        }

        [Fact]
        public void IdleListeningStopsWithItsMessage()
        {
            using (var window = new Window())
            {
                // The private timer is cut to 2 s; the message still says 10 minutes because its
                // text is fixed.
                window.Field<Timer>("inactivityTimer").Interval = 2000;
                window.Listen();
                Assert.True(Wait.Until(() => window.Result.StartsWith("Connection was idle for 10 minutes")));
                Assert.Equal("Press Here to Start Listening", window.Button);
                // The private recording flag is cleared along with the button text.
                Assert.False(window.Field<bool>("isRecording"));
            }
        }
    }
}
