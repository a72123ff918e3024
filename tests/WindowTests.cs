/*
 * Checks what the window shows when it opens and what it keeps from one run to the next, using the
 * Window and ChatServer helpers. The first test fills the lists from the environment: microphones
 * from MICROPHONE_WAV, servers from servers.txt and personalities from folders beside the test
 * assembly. The second test closes one window and opens another on the saved settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DeepgramApp.Tests
{
    [Collection("Program")]
    public class WindowTests
    {
        /// <summary>
        /// This is the folder the program reads personalities from, beside the test assembly;
        /// GetDirectoryName only trims the trailing separator of BaseDirectory.
        /// </summary>
        private static readonly string Personalities = Path.Combine(Path.GetDirectoryName(AppContext.BaseDirectory), "personalities");

        /// <summary>
        /// Reads the item texts on the window's own thread, where its controls must be used.
        /// </summary>
        private static string[] Items(Window window, string comboBox)
        {
            return window.Do(() => window.Get<ComboBox>(comboBox).Items.Cast<object>().Select(item => item.ToString()).ToArray());
        }

        [Fact]
        public void StartsWithEveryListFilled()
        {
            // The files need not exist, because the microphone list uses only their names and no
            // recording is started here.
            Sound.Microphones("/tmp/desk.wav", "/tmp/headset.wav");
            Directory.CreateDirectory(Path.Combine(Personalities, "Pirate"));
            try
            {
                using (var window = new Window())
                {
                    Assert.Equal(new[] { "desk.wav", "headset.wav" }, Items(window, "comboBoxAudioSource"));
                    Assert.Equal(0, window.Do(() => window.Get<ComboBox>("comboBoxAudioSource").SelectedIndex));
                    string[] languages = Items(window, "comboBoxLanguage");
                    // The language list is expected in sorted order.
                    Assert.Equal(languages.OrderBy(language => language), languages);
                    Assert.Equal("English (United States)", window.Do(() => window.Get<ComboBox>("comboBoxLanguage").SelectedItem));
                    Assert.Equal(new[] { "Local", "Elsewhere" }, Items(window, "comboBoxServer"));
                    // Standard comes first, then the names of the personality folders.
                    Assert.Equal(new[] { "Standard", "Pirate" }, Items(window, "personalityComboBox"));
                    Assert.Equal("0.5s Delay", window.Do(() => window.Get<ComboBox>("sendDelayComboBox").SelectedItem));
                    Assert.False(window.Do(() => window.Get<TextBox>("keywordTextBox").Enabled));
                    Assert.Equal("Press Here to Start Listening", window.Button);
                }

                // Without servers.txt the program falls back to three built-in servers.
                File.Delete(ChatServer.ServersFile);
                using (var window = new Window())
                {
                    Assert.Equal(new[] { "US Server", "EU Server", "Global Server" }, Items(window, "comboBoxServer"));
                }
            }
            finally
            {
                // Restores servers.txt for the shared ChatServer fixture and removes the
                // personalities folder again.
                ChatServer.WriteServers();
                Directory.Delete(Personalities, true);
            }
        }

        [Fact]
        public void ClosingSavesTheChoicesForTheNextStart()
        {
            Sound.Microphones("/tmp/desk.wav", "/tmp/headset.wav");
            // Closing the window at the end of this block is what saves these choices.
            using (var window = new Window())
            {
                window.Select("comboBoxLanguage", "French");
                window.Select("comboBoxAudioSource", "headset.wav");
                window.Select("comboBoxServer", "Elsewhere");
                window.Select("sendDelayComboBox", "After Keyword Only");
                window.Do(() =>
                {
                    window.Get<TextBox>("textBoxSecretKey").Text = "id-7";
                    window.Get<TextBox>("textBoxPassword").Text = "pass";
                    window.Get<TextBox>("keywordTextBox").Text = "Computer";
                });
            }

            // Reload reads the saved settings back from storage, and keepSettings stops the new
            // window from resetting them first.
            Properties.Settings.Default.Reload();
            using (var window = new Window(keepSettings: true))
            {
                Assert.Equal("French", window.Do(() => window.Get<ComboBox>("comboBoxLanguage").SelectedItem));
                Assert.Equal("headset.wav", window.Do(() => window.Get<ComboBox>("comboBoxAudioSource").SelectedItem));
                Assert.Equal("Elsewhere", window.Do(() => window.Get<ComboBox>("comboBoxServer").SelectedItem));
                Assert.Equal("After Keyword Only", window.Do(() => window.Get<ComboBox>("sendDelayComboBox").SelectedItem));
                Assert.Equal("id-7", window.Do(() => window.Get<TextBox>("textBoxSecretKey").Text));
                Assert.Equal("pass", window.Do(() => window.Get<TextBox>("textBoxPassword").Text));
                Assert.Equal("Computer", window.Do(() => window.Get<TextBox>("keywordTextBox").Text));
            }
        }
    }
}
