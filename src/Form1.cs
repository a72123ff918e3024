using Deepgram;
using Deepgram.CustomEventArgs;
using Deepgram.Interfaces;
using Deepgram.Models;
using Gma.System.MouseKeyHook;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DeepgramApp
{

    public partial class Form1 : Form
    {
        private ConcurrentQueue<byte[]> audioBuffer = new ConcurrentQueue<byte[]>();
        private ConcurrentQueue<string> unsentMessages = new ConcurrentQueue<string>();
        private DeepgramClient deepgramClient;
        private ILiveTranscriptionClient deepgramLive;
        private WaveInEvent waveIn;
        private string deepgramAPIKey = "YOUR_DEEPGRAM_API_KEY";
        private bool isRecording = false;
        private bool mouseDown = false;
        private IKeyboardMouseEvents globalMouseHook;
        private bool listenOnRightClick = false;
        private TcpClient tcpClient;
        private NetworkStream tcpStream;
        private int tcpServerPort = 8000;
        private Dictionary<string, string> languageModelMapping;
        private Dictionary<string, string> serverMapping;
        private bool transcriptionComplete = false;
        private bool predictedTranscriptSent = false;
        private StringBuilder accumulatedTranscripts = new StringBuilder();
        private bool clearTextOnNextTranscript = false;
        private ComboBox personalityComboBox;
        private Timer sendTimer;
        private Timer inactivityTimer;
        private string savedKeyword = string.Empty;
        private const string defaultPersonality = "Standard";

        public Form1()
        {
            InitializeComponent();
            InitializeSendTimer();
            InitializeSendDelayDropdown();
            InitializeAudioDeviceList();
            InitializeLanguageDropdown();
            InitializeServerDropdown();
            InitializeGlobalMouseHook();
            InitializePersonalityDropdown();
            LoadSettings();
            if (!IsDebugModeEnabled())
            {
                inputTextBox.Visible = false;
                sendButton.Visible = false;
                // Move resultTextBox up by 30
                resultTextBox.Location = new Point(resultTextBox.Location.X, resultTextBox.Location.Y - 30);

                // Make resultTextBox 70 taller
                resultTextBox.Size = new Size(resultTextBox.Size.Width, resultTextBox.Size.Height + 70);
            }
            this.FormClosing += Form1_FormClosing;
            InitializeInactivityTimer();
            SetStartButtonText();
        }

        private bool IsDebugModeEnabled()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }


        private void InactivityTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                if (isRecording)
                {
                    StopMicrophoneStream();
                    resultTextBox.Text = "Connection was idle for 10 minutes and has been closed. To continue press \"Press Here to Start Listening\"";
                    resultTextBox.Enabled = true;
                }
                btnStart.Text = "Press Here to Start Listening";
                btnStart.BackColor = SystemColors.Control; // Reset to default color
                btnStart.Enabled = true;
            }));
        }



        private void ReconnectToDeepgram()
        {
            // Stop the microphone stream if it's currently recording
            StopMicrophoneStream();

            // Restart the microphone stream and reconnect to Deepgram
            StartMicrophoneStream();
        }
        private void SendTimerElapsedManualCall()
        {
            // Check if cross-thread operation is needed
            if (sendDelayComboBox.InvokeRequired)
            {
                sendDelayComboBox.Invoke(new MethodInvoker(() => {
                    ProcessSendOptions();
                }));
            }
            else
            {
                ProcessSendOptions();
            }

            // Restart the send timer for continuous speech
            sendTimer.Stop();
            sendTimer.Start();
        }
        private void SendTimerElapsed(object sender, ElapsedEventArgs e)
        {
            SendTimerElapsedManualCall();
        }

        private void ProcessSendOptions()
        {
            // Get the accumulated transcripts
            string accumulatedTranscriptsVal = accumulatedTranscripts.ToString();
            string keyword = keywordTextBox.Text;


            bool send_immediately= sendDelayComboBox.SelectedIndex == 0;
            bool delay_5= sendDelayComboBox.SelectedIndex == 1;
            bool delay_10 = sendDelayComboBox.SelectedIndex == 2;
            bool delay_15 = sendDelayComboBox.SelectedIndex == 3;
            bool keyword_only = sendDelayComboBox.SelectedIndex == 4;
            bool keyword_or_5 = sendDelayComboBox.SelectedIndex == 5;
            bool contains_keyword = ContainsKeyword(accumulatedTranscriptsVal, keyword);

            // Check if "Send Immediately" is selected
            if (send_immediately || keyword_only && contains_keyword || keyword_or_5 && contains_keyword)
            {
                // Remove the keyword from the accumulated transcripts and send the result immediately
                string finalTranscript = RemoveKeywordAndClean(accumulatedTranscriptsVal, keyword);
                SendDeepgramResultToTcpClient(finalTranscript);
                this.Invoke(new MethodInvoker(() =>
                {
                    resultTextBox.Enabled = false;
                    resultTextBox.ForeColor = Color.Black;
                    resultTextBox.BackColor = SystemColors.Control;
                }));

                // Stop the send timer after sending the transcript
                sendTimer.Stop();
                return;
            }
            // Check if a delay option is selected and its interval is set
            if (keyword_or_5 && sendTimer.Interval >= 1500 ||
                delay_5 && sendTimer.Interval >= 1500 ||
                delay_10 && sendTimer.Interval >= 2000 ||
                delay_15 && sendTimer.Interval >= 2500)
            {
                // Send the accumulated transcripts
                SendDeepgramResultToTcpClient(accumulatedTranscriptsVal);
                this.Invoke(new MethodInvoker(() =>
                {
                    resultTextBox.Enabled = false;
                    resultTextBox.ForeColor = Color.Black;
                    resultTextBox.BackColor = SystemColors.Control;
                }));
            }
        }

        private bool ContainsKeyword(string transcript, string keyword)
        {
            // Construct a regex pattern to check for the whole word keyword
            string pattern = @"\b" + Regex.Escape(keyword) + @"\b";
            return Regex.IsMatch(transcript, pattern, RegexOptions.IgnoreCase);
        }

        private string RemoveKeywordAndClean(string transcript, string keyword)
        {
            // Remove the keyword
            string result = Regex.Replace(transcript, @"\b" + Regex.Escape(keyword) + @"\b", "", RegexOptions.IgnoreCase);

            // Remove spaces before punctuation
            result = Regex.Replace(result, @"\s+([.,!?])", "$1");

            // Remove commas that precede other punctuation
            result = Regex.Replace(result, @",\s*([.!?])", "$1");

            // Remove extra spaces
            result = Regex.Replace(result, @"\s{2,}", " ");

            return result.Trim();
        }

        private void InitializeInactivityTimer()
        {
            inactivityTimer = new System.Timers.Timer(600000); // 10 minutes in milliseconds
            inactivityTimer.Elapsed += InactivityTimerElapsed;
            inactivityTimer.AutoReset = false;
        }

        private void InitializeSendTimer()
        {
            sendTimer = new Timer();
            sendTimer.Elapsed += SendTimerElapsed;
        }

        private void InitializeSendDelayDropdown()
        {
            sendDelayComboBox.SelectedIndex = 1; // Default to 0.5s after user stops speaking
            sendTimer.Interval = 1500; // Set initial value for the 0.5s delay option

            sendDelayComboBox.SelectedIndexChanged += SendDelayComboBox_SelectedIndexChanged;
        }

        private void SendDelayComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Update the sendTimer interval based on the selected index
            switch (sendDelayComboBox.SelectedIndex)
            {
                case 0: // Send Immediately
                    sendTimer.Interval = 500; // Minimum interval
                    break;
                case 1: // 0.5s Delay
                    sendTimer.Interval = 1500;
                    break;
                case 2: // 1s Delay
                    sendTimer.Interval = 2000;
                    break;
                case 3: // 1.5s Delay
                    sendTimer.Interval = 2500;
                    break;
                case 4: // After Keyword Only
                    sendTimer.Interval = 50; // Check frequently for the keyword
                    break;
                case 5: // After Keyword or 0.5s
                    sendTimer.Interval = 1500;
                    break;
            }
            
            if (sendDelayComboBox.SelectedIndex == 4 || sendDelayComboBox.SelectedIndex == 5)
            {
                // Enable keywordTextBox
                keywordLabel.Enabled = true;
                keywordTextBox.Enabled = true;

                // Recall the saved text if keywordTextBox is empty
                if (string.IsNullOrEmpty(keywordTextBox.Text) && !string.IsNullOrEmpty(savedKeyword))
                {
                    keywordTextBox.Text = savedKeyword;
                }
                if (string.IsNullOrEmpty(keywordTextBox.Text))
                {
                    keywordTextBox.Text = @"Jenny";
                }
            }
            else
            {
                // Save the current text if keywordTextBox has text
                if (!string.IsNullOrEmpty(keywordTextBox.Text))
                {
                    savedKeyword = keywordTextBox.Text;
                    keywordTextBox.Text = "";
                }

                // Disable keywordTextBox
                keywordLabel.Enabled = false;
                keywordTextBox.Enabled = false;
            }
        }

        private string GetPersonalitiesFolder()
        {
            return Path.Combine(Path.GetDirectoryName(AppContext.BaseDirectory), "personalities");
        }


        private void InitializePersonalityDropdown()
        {
            try
            {
                string directoryPath = GetPersonalitiesFolder();

                // Ensure the directory exists
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // Get all subdirectories
                string[] directories = Directory.GetDirectories(directoryPath);

                // Populate the ComboBox with directory names

                personalityComboBox.Items.Add(defaultPersonality); // Add the default personality at the top
                foreach (var directory in directories)
                {
                    string title = Path.GetFileName(directory);
                    personalityComboBox.Items.Add(title);
                }

                // Set default value
                if (directories.Length > 0)
                {
                    personalityComboBox.SelectedIndex = 0; // Default to the first title
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"An error occurred: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void PersonalityComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (personalityComboBox.SelectedItem.ToString() == defaultPersonality)
            {
                return;
            }
            RestartServerConnection();
            await Task.Delay(1000); // Wait for the connection to restart

            // Get all .txt files in the directory
            string[] txtFiles = Directory.GetFiles(GetPersonalitiesFolder() + '/' + personalityComboBox.SelectedItem.ToString(), "*.txt");

            var payloadContent = new List<string>();
            var filesList = new List<object>();

            // Iterate through the files
            foreach (var file in txtFiles)
            {
                string filename = Path.GetFileNameWithoutExtension(file);
                string fileContent = File.ReadAllText(file);
                payloadContent.Add(fileContent);

                // Add the file content to a list for JSON serialization
                var fileEntry = new
                {
                    title = filename,
                    content = fileContent,
                    imageSrc = "none"
                };
                filesList.Add(fileEntry);
            }
            string jsonString = JsonConvert.SerializeObject(new
            {
                type = "personality_selected",
                payload = payloadContent,
                personalities = filesList,
                secret = textBoxSecretKey.Text,
                password = textBoxPassword.Text
            });

            // Send the message using the SendToTcpClient method
            SendToTcpClient(jsonString);
        }

        private void InitializeServerDropdown()
        {
            serverMapping = new Dictionary<string, string>();

            string debugFilePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "servers.txt");

            if (File.Exists(debugFilePath))
            {
                // Load servers from servers.txt
                AddDevelopmentServers(debugFilePath);
            }
            else
            {
                // Default server mappings
                serverMapping.Add("US Server", "us.server.example");
                serverMapping.Add("EU Server", "eu.server.example");
                serverMapping.Add("Global Server", "global.server.example");
            }

            foreach (var server in serverMapping.Keys)
            {
                comboBoxServer.Items.Add(server);
            }

            comboBoxServer.SelectedIndex = 0; // Default to the first server
        }

        private void AddDevelopmentServers(string debugFilePath)
        {

            string[] lines = File.ReadAllLines(debugFilePath);
            foreach (string line in lines)
            {
                string[] parts = line.Split('=');
                if (parts.Length == 2)
                {
                    string serverName = parts[0].Trim();
                    string serverAddress = parts[1].Trim();

                    if (!serverMapping.ContainsKey(serverName)) serverMapping.Add(serverName, serverAddress);
                }
            }
        }

        private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            RestartServerConnection();
        }

        private string GetCurrentServer()
        {
            return serverMapping[comboBoxServer.SelectedItem.ToString()];
        }

        private async void RestartServerConnection()
        {
            bool wasRecording = isRecording;

            if (wasRecording)
            {
                StopMicrophoneStream();
                await Task.Delay(1000); // Wait for the streams to stop
            }

            if (tcpClient != null)
            {
                CloseTcpClient();
            }

            InitializeTcpClient(GetCurrentServer(), tcpServerPort);

            if (wasRecording)
            {
                await Task.Delay(500); // Wait for the TCP connection to be established before sending data
                StartMicrophoneStream();
            }
        }



        private void InitializeLanguageDropdown()
        {
            languageModelMapping = new Dictionary<string, string>
            {
                { "Bulgarian", "bg" },
                { "Catalan", "ca" },
                { "Chinese", "zh" },
                { "Chinese (Mandarin, Simplified)", "zh-CN" },
                { "Chinese (Mandarin, Simplified, General)", "zh-Hans" },
                { "Chinese (Mandarin, Traditional)", "zh-TW" },
                { "Chinese (Mandarin, Traditional, General)", "zh-Hant" },
                { "Czech", "cs" },
                { "Danish", "da" },
                { "Danish (Denmark)", "da-DK" },
                { "Dutch", "nl" },
                { "English (United States)", "en-US" },
                { "English (Australia)", "en-AU" },
                { "English (United Kingdom)", "en-GB" },
                { "English (New Zealand)", "en-NZ" },
                { "English (India)", "en-IN" },
                { "Estonian", "et" },
                { "Finnish", "fi" },
                { "Flemish", "nl-BE" },
                { "French", "fr" },
                { "French (Canada)", "fr-CA" },
                { "German", "de" },
                { "German (Switzerland)", "de-CH" },
                { "Greek", "el" },
                { "Hindi", "hi" },
                { "Hindi (Latin)", "hi-Latn" },
                { "Hungarian", "hu" },
                { "Indonesian", "id" },
                { "Italian", "it" },
                { "Japanese", "ja" },
                { "Korean", "ko" },
                { "Korean (South Korea)", "ko-KR" },
                { "Latvian", "lv" },
                { "Lithuanian", "lt" },
                { "Malay", "ms" },
                { "Norwegian", "no" },
                { "Polish", "pl" },
                { "Portuguese", "pt" },
                { "Portuguese (Brazil)", "pt-BR" },
                { "Romanian", "ro" },
                { "Russian", "ru" },
                { "Slovak", "sk" },
                { "Spanish", "es" },
                { "Spanish (Latin America)", "es-419" },
                { "Swedish", "sv" },
                { "Swedish (Sweden)", "sv-SE" },
                { "Tamil", "ta" },
                { "Tamasheq", "taq" },
                { "Thai", "th" },
                { "Thai (Thailand)", "th-TH" },
                { "Turkish", "tr" },
                { "Ukrainian", "uk" },
                { "Vietnamese", "vi" },

            };

            foreach (var language in languageModelMapping.Keys.OrderBy(l => l).ToList())
            {
                comboBoxLanguage.Items.Add(language);
            }


            // Default to English US
            comboBoxLanguage.SelectedIndex = comboBoxLanguage.FindStringExact("English (United States)");
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save the current settings
            SaveSettings();
        }

        private async void RestartTranscription()
        {
            // Only restart if recording is already in progress

            if (isRecording)
            {
                StopMicrophoneStream();
                // Show a message to indicate that the transcription is restarting
                btnStart.Text = "Restarting...";
                btnStart.Enabled = false;
                // Wait for a short time to allow the UI to update, for the message to show on the screen
                await Task.Delay(2000);

                // Start the transcription again
                StartMicrophoneStream();
                // Re-enable the button after the transcription has been restarted
                btnStart.Enabled = true;
                SetStartButtonText();
            }
        }
        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Restart the transcription with the new translation settings
            RestartTranscription();
        }

        private void comboBoxAudioSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Restart the transcription with the new translation settings
            RestartTranscription();
        }

        private void InitializeAudioDeviceList()
        {
            int waveInDevices = WaveIn.DeviceCount;

            for (int waveInDevice = 0; waveInDevice < waveInDevices; waveInDevice++)
            {
                WaveInCapabilities deviceInfo = WaveIn.GetCapabilities(waveInDevice);
                comboBoxAudioSource.Items.Add(deviceInfo.ProductName);
            }

            // Optionally, select the first audio device as the default
            if (comboBoxAudioSource.Items.Count > 0)
            {
                comboBoxAudioSource.SelectedIndex = 0;
            }
        }

        private void InitializeGlobalMouseHook()
        {
            globalMouseHook = Hook.GlobalEvents();
            globalMouseHook.MouseDown += GlobalMouseHook_MouseDown;
            globalMouseHook.MouseUp += GlobalMouseHook_MouseUp;
        }

        private void GlobalMouseHook_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mouseDown = true;
                if (listenOnRightClick && !isRecording)
                {
                    StartMicrophoneStream();
                    btnStart.Enabled = true;
                    SetStartButtonText();
                }
            }
        }

        private void GlobalMouseHook_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                mouseDown = false;
                if (listenOnRightClick && isRecording)
                {
                    StopMicrophoneStream();
                    SetStartButtonText();
                }
            }
        }

        private void checkboxListenOnRightClick_CheckedChanged(object sender, EventArgs e)
        {
            listenOnRightClick = checkboxListenOnRightClick.Checked;
            SetStartButtonText();
        }

        private void SetStartButtonText()
        {
            if (checkboxListenOnRightClick.Checked)
            {
                if (isRecording)
                {
                    btnStart.Text = "Listening";
                    btnStart.BackColor = System.Drawing.Color.Red;
                }
                else
                {
                    btnStart.Text = "Hold the Right Mouse Button to Listen";
                    btnStart.BackColor = SystemColors.Control;
                }
            }
            else
            {
                if (isRecording)
                {
                    btnStart.Text = "Stop Listening";
                    btnStart.BackColor = System.Drawing.Color.Red;
                }
                else
                {
                    btnStart.Text = "Press Here to Start Listening";
                    btnStart.BackColor = SystemColors.Control;
                }
            }
        }
        private async Task<string> ReadDataFromServerAsync(NetworkStream stream)
        {
            var buffer = new byte[1024];
            var data = new StringBuilder();

            try
            {
                while (true)
                {
                    int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        throw new Exception("Connection closed by the server. Incorrect password?");
                    }

                    var receivedData = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    data.Append(receivedData);

                    // Try to parse the received data as JSON
                    try
                    {
                        JObject.Parse(data.ToString());

                        // If parsing succeeds, return the received data
                        return data.ToString();
                    }
                    catch (JsonReaderException)
                    {
                        // Parsing failed, continue reading data until a complete JSON object is received
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async void btnStart_Click(object sender, EventArgs e)
        {
            if (!isRecording)
            {
                resultTextBox.Text = "Validating Password....";
                resultTextBox.Enabled = true;
                bool passwordValid = await ValidatePasswordAsync();

                if (!passwordValid)
                {
                    // Password is incorrect, show an error message and return
                    resultTextBox.Text = "Incorrect password!";
                    MessageBox.Show("Incorrect password. Please check your credentials.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }


            // Check if the checkbox is checked
            if (!checkboxListenOnRightClick.Checked)
            {
                if (!isRecording)
                {
                    // Start live transcription
                    StartMicrophoneStream();
                    btnStart.Text = "Stop";
                    btnStart.BackColor = System.Drawing.Color.Red;
                }
                else
                {
                    // Stop live transcription
                    StopMicrophoneStream();
                }

                SetStartButtonText();
            }
        }
        private async Task<JObject> WaitForServerResponseAsync()
        {
            try
            {
                if (tcpClient != null && tcpClient.Connected && tcpStream != null)
                {
                    string receivedData = await ReadDataFromServerAsync(tcpStream);
                    if (!string.IsNullOrEmpty(receivedData))
                    {
                        JObject jsonObject = JObject.Parse(receivedData);
                        var messageType = jsonObject["type"]?.ToString();

                        if (messageType == "password_message")
                        {
                            return jsonObject;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Connection closed by the server"))
                {
                    return null;
                }
            }

            return null;
        }

        private async Task<bool> ValidatePasswordAsync()
        {
            try
            {
                RestartServerConnection();
                await Task.Delay(1000); // Wait for the handshake to be sent 

                string jsonString = JsonConvert.SerializeObject(new
                {
                    type = "handshake",
                    payload = "deepgram_vam",
                    secret = textBoxSecretKey.Text,
                    password = textBoxPassword.Text
                });

                SendToTcpClient(jsonString);

                // Wait for the server response without blocking the UI
                JObject response = await WaitForServerResponseAsync();

                // Process the server response

                if (response != null && response.ContainsKey("type") && response["type"].ToString() == "password_message" && response.ContainsKey("payload") && response["payload"].ToString() == textBoxPassword.Text)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Connection closed by the server"))
                {
                    return false;
                }
            }

            return false;
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            // Debug input
            string input = inputTextBox.Text;
            SendDeepgramResultToTcpClient(input);
        }

        private async void StartMicrophoneStream()
        {
            sendTimer.Start();

            if (!isRecording)
            {
                Invoke(new MethodInvoker(() => resultTextBox.Clear()));
                // Start recording
                isRecording = true;



                waveIn = new WaveInEvent();
                waveIn.DeviceNumber = comboBoxAudioSource.SelectedIndex;
                waveIn.WaveFormat = new WaveFormat(16000, 1);
                waveIn.DataAvailable += OnDataAvailable;
                waveIn.StartRecording();

                isRecording = true;

                // Initialize Deepgram DeepgramClient with API key
                var credentials = new Credentials(deepgramAPIKey); // Replace with your actual API key
                deepgramClient = new DeepgramClient(credentials);
                deepgramLive = deepgramClient.CreateLiveTranscriptionClient();


                // Set up Deepgram event handlers
                deepgramLive.ConnectionOpened += HandleConnectionOpened;
                deepgramLive.ConnectionClosed += HandleConnectionClosed;
                deepgramLive.ConnectionError += HandleConnectionError;
                deepgramLive.TranscriptReceived += HandleTranscriptReceived;

                string selectedLanguage = comboBoxLanguage.SelectedItem.ToString();
                string language = languageModelMapping[selectedLanguage];
                string model = languageModelMapping.ContainsValue(language) ? "nova-2" : "base";

                var options = new LiveTranscriptionOptions
                {
                    Punctuate = true,
                    Encoding = "linear16",
                    Language = language,
                    Model = model,
                    SampleRate = 16000,
                    Channels = 1,
                    InterimResults = false,
                    Utterances = false,
                    VADTurnoff = 100
                };


                await deepgramLive.StartConnectionAsync(options);

                inactivityTimer.Start();
            }
        }

        private void InitializeTcpClient(string server, int port)
        {
            try
            {
                tcpStream?.Close();
                tcpClient?.Close();
                tcpClient = new TcpClient();
                tcpClient.BeginConnect(server, port, ar =>
                {
                    if (tcpClient.Connected)
                    {
                        tcpStream = tcpClient.GetStream();
                        SendVAMHandshake();

                        // Send what was held back while the connection was down
                        while (tcpClient.Connected && unsentMessages.TryDequeue(out string unsentMessage))
                        {
                            SendToTcpClient(unsentMessage);
                        }
                    }
                }, null);
            }
            catch (Exception)
            {
                // Ignore errors during TCP client initialization and connection.
            }
        }

        private void SendVAMHandshake()
        {
            try
            {
                string jsonString = JsonConvert.SerializeObject(new
                {
                    type = "handshake",
                    payload = "deepgram_vam",
                    secret = textBoxSecretKey.Text,
                    password = textBoxPassword.Text
                });

                SendToTcpClient(jsonString);
            }
            catch (Exception)
            {
                // Ignore errors while sending the handshake.
            }
        }

        private void SendDeepgramResultToTcpClient(string message)
        {
            if (message.Length > 0)
            {
                // Clear the accumulated transcripts
                accumulatedTranscripts.Clear();

                string jsonString = JsonConvert.SerializeObject(new
                {
                    type = "deepgram_message",
                    payload = message,
                    secret = textBoxSecretKey.Text,
                    password = textBoxPassword.Text,
                    source = "deepgram_app"
                });

                // Send the full JSON message to the server
                SendToTcpClient(jsonString);

                // Clear text and set font to black after the send timer
                clearTextOnNextTranscript = true;
            }
        }

        private void SendPredictedTranscriptToTcpClient()
        {
            // Get the accumulated transcripts
            string predictedTranscript = accumulatedTranscripts.ToString();

            // Only send the predicted transcript if it's not empty
            if (!string.IsNullOrEmpty(predictedTranscript))
            {
                string jsonString = JsonConvert.SerializeObject(new
                {
                    type = "deepgram_predicted",
                    payload = predictedTranscript,
                    secret = textBoxSecretKey.Text,
                    password = textBoxPassword.Text
                });

                // Send the full JSON message to the server
                SendToTcpClient(jsonString);
            }
        }
        private void SendToTcpClient(string jsonString)
        {
            // Check if the TCP client is still connected, and re-initialize it if necessary

            if (tcpClient == null || !tcpClient.Connected || tcpStream == null || !tcpStream.CanWrite)
            {

                InitializeTcpClient(GetCurrentServer(), tcpServerPort);
            }

            if (tcpClient == null || !tcpClient.Connected)
            {
                unsentMessages.Enqueue(jsonString);
                return;
            }

            if (tcpStream == null || !tcpStream.CanWrite)
            {
                unsentMessages.Enqueue(jsonString);
                return; // Not connected yet: send it once the connection is made
            }

            // Send JSON string to the server
            byte[] data = Encoding.UTF8.GetBytes(jsonString);

            // Send the length of the JSON message first
            int jsonLength = data.Length;
            byte[] lengthBuffer = new byte[]
            {
                (byte)(jsonLength >> 24),
                (byte)(jsonLength >> 16),
                (byte)(jsonLength >> 8),
                (byte)jsonLength
            };

            try
            {
                // Send the length of the JSON message first
                tcpStream.Write(lengthBuffer, 0, lengthBuffer.Length);

                // Send the actual JSON message
                tcpStream.Write(data, 0, data.Length);
            }
            catch (IOException)
            {
                // The connection dropped: reconnect, and send the message once it is made
                CloseTcpClient();
                SendToTcpClient(jsonString);
            }
        }

        private string RemovePunctuation(StringBuilder input)
        {
            StringBuilder sb = new StringBuilder();
            var text = input.ToString();

            foreach (char c in text)
            {
                if (!char.IsPunctuation(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString().Trim().ToLower();
        }
        private async void StopMicrophoneStream()
        {
            sendTimer.Stop(); //Stop the waiting, but never set the text to black or send whatever is in the buffer.

            if (isRecording)
            {
                isRecording = false;
                waveIn.StopRecording();

                // Wait for all audio to be sent before finishing the connection
                while (!audioBuffer.IsEmpty)
                {
                    await Task.Delay(100);
                }

                await deepgramLive.FinishAsync();

                transcriptionComplete = true;

                // Check if the accumulated transcripts match the end command keyword
                string transcript = RemovePunctuation(accumulatedTranscripts);

                // Send whatever is in the buffer for the 10 minute mode
                if (transcript != "retry last" && transcript != "edit last" && sendDelayComboBox.SelectedIndex != 0)
                {
                    SendDeepgramResultToTcpClient(accumulatedTranscripts.ToString());
                }

                // Clear the accumulated transcripts
                this.Invoke(new MethodInvoker(() =>
                {
                    accumulatedTranscripts.Clear();
                }));

                inactivityTimer.Stop();
            }
        }
        private bool IsSingleCharacterAbbreviation(string transcript)
        {

            // Check if the accumulated transcripts end with a single-character abbreviation followed by a dot
            List<string> keywords = new List<string>();
            keywords.Add("Mr");
            keywords.Add("Ms");
            keywords.Add("Dr");
            keywords.Add("M");
            keywords.Add("D");

            foreach (var keyword in keywords)
            {
                if (transcript.EndsWith(keyword + "."))
                {
                    return true;
                }
            }
            return false;
        }
        private string CreateRetryLastMessage()
        {
            string jsonString = JsonConvert.SerializeObject(new
            {
                type = "retry",
                payload = "retry last",
                secret = textBoxSecretKey.Text,
                password = textBoxPassword.Text
            });
            return jsonString;
        }

        private string CreateEditLastMessage()
        {
            string jsonString = JsonConvert.SerializeObject(new
            {
                type = "edit",
                payload = "edit last",
                secret = textBoxSecretKey.Text,
                password = textBoxPassword.Text
            });
            return jsonString;
        }
        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            if (isRecording)
            {
                if (!checkboxListenOnRightClick.Checked || mouseDown)
                {
                    // Copy the recorded data
                    byte[] buffer = new byte[e.BytesRecorded];
                    Array.Copy(e.Buffer, buffer, e.BytesRecorded);

                    // Enqueue the buffer
                    audioBuffer.Enqueue(buffer);
                }
            }
        }

        private void ProcessTranscription(string cleanedTranscripts, string transcript)
        {
            if (sendDelayComboBox.SelectedIndex == 0)
            {
                //for send immediate
                if (accumulatedTranscripts.Length > 11)
                {
                    SendDeepgramResultToTcpClient(accumulatedTranscripts.ToString());
                    this.Invoke(new MethodInvoker(() =>
                    {
                        resultTextBox.Enabled = false;
                        resultTextBox.ForeColor = Color.Black;
                        resultTextBox.BackColor = System.Drawing.Color.White;
                    }));
                }
                else
                {
                    sendTimer.Stop();
                    sendTimer.Start();
                }
            }
            else
            {
                // Restart the send timer only if transcript has been finalized.
                sendTimer.Stop();
                sendTimer.Start();
            }
        }

        public class ReconnectForm : Form
        {
            public bool ShouldReconnect { get; private set; }

            public ReconnectForm()
            {
                // Set up the form
                this.StartPosition = FormStartPosition.CenterScreen;
                this.Text = "Inactivity Alert";
                this.Size = new System.Drawing.Size(400, 200);

                // Add a label
                var label = new Label
                {
                    Text = "Connection was idle for 10 minutes and has been closed. To restart speech-to-text, press Reconnect.",
                    AutoSize = false,
                    Size = new System.Drawing.Size(350, 60),
                    Location = new System.Drawing.Point(25, 20),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter
                };
                this.Controls.Add(label);

                // Add a button
                var button = new Button
                {
                    Text = "Reconnect",
                    Size = new System.Drawing.Size(100, 30),
                    Location = new System.Drawing.Point(150, 100)
                };
                button.Click += (s, e) =>
                {
                    ShouldReconnect = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                };
                this.Controls.Add(button);
            }
        }

        private void HandleTranscriptReceived(object sender, TranscriptReceivedEventArgs e)
        {
            var transcript = "";

            if (e.Transcript.IsFinal && e.Transcript.Channel.Alternatives.First().Transcript.Length > 0)
            {
                transcript += e.Transcript.Channel.Alternatives.First().Transcript;

                this.Invoke(new MethodInvoker(() =>
                {
                    if (clearTextOnNextTranscript)
                    {
                        resultTextBox.Clear();
                        clearTextOnNextTranscript = false;
                    }
                    if (resultTextBox.Enabled == true)
                    {
                        resultTextBox.Clear();
                        resultTextBox.Enabled = false;
                    }

                    resultTextBox.ForeColor = Color.Black;
                    resultTextBox.BackColor = Color.White;
                    resultTextBox.AppendText(transcript + " ");
                    accumulatedTranscripts.Append(transcript + " ");
                }));
                //Handle end scenarios

                var cleanedTranscripts = RemovePunctuation(accumulatedTranscripts);

                // Reset the inactivityTimer whenever a final transcript is received
                if (!string.IsNullOrWhiteSpace(transcript))
                {
                    inactivityTimer.Stop();
                    inactivityTimer.Start();
                }

                if (cleanedTranscripts == "retry last")
                {
                    accumulatedTranscripts.Clear();
                    SendToTcpClient(CreateRetryLastMessage());
                    return;
                }
                else if (cleanedTranscripts == "edit last")
                {
                    accumulatedTranscripts.Clear();
                    SendToTcpClient(CreateEditLastMessage());
                    return;
                }

                int selectedIndex = -1; // Initialize a variable to hold the selected index

                // Check if we need to switch threads to access the UI control
                this.Invoke(new MethodInvoker(() => { selectedIndex = sendDelayComboBox.SelectedIndex; }));
                if (selectedIndex == 5)
                {

                    if (ContainsKeyword(cleanedTranscripts, keywordTextBox.Text))
                    {
                        // Ensure sending is forceful if we have a hit for a keyword
                        SendTimerElapsedManualCall();
                        return;
                    }
                }


                if (sendDelayComboBox.InvokeRequired)
                {
                    sendDelayComboBox.Invoke(new MethodInvoker(() => { ProcessTranscription(cleanedTranscripts, transcript); }));
                }
                else
                {
                    ProcessTranscription(cleanedTranscripts, transcript);
                }
            }
        }

        private async void HandleConnectionOpened(object sender, ConnectionOpenEventArgs e)
        {
            try
            {
                while (isRecording || !audioBuffer.IsEmpty)
                {
                    // Only send while the right mouse button is held down or holding is not required, and what is left after stopping
                    if (!checkboxListenOnRightClick.Checked || mouseDown || !isRecording)
                    {
                        if (audioBuffer.TryDequeue(out byte[] buffer))
                        {
                            // Send audio data while button is depressed or button is not required
                            deepgramLive.SendData(buffer);

                            // Wait 50ms to smooth over sendData so any text being sent is natural and not awkward pieces
                            await Task.Delay(50);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void HandleConnectionClosed(object sender, ConnectionClosedEventArgs e)
        {
        }

        private void HandleConnectionError(object sender, ConnectionErrorEventArgs e)
        {
        }

        private void CloseTcpClient()
        {
            if (tcpStream != null)
            {
                tcpStream.Close();
                tcpStream = null;
            }

            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }
        private void SaveSettings()
        {
            Properties.Settings.Default.Language = comboBoxLanguage.SelectedItem.ToString();
            Properties.Settings.Default.SecretKey = textBoxSecretKey.Text;
            Properties.Settings.Default.Password = textBoxPassword.Text;
            Properties.Settings.Default.ListenOnRightClick = checkboxListenOnRightClick.Checked;
            Properties.Settings.Default.SelectedMicrophone = comboBoxAudioSource.SelectedItem.ToString();
            Properties.Settings.Default.SelectedServer = comboBoxServer.SelectedItem.ToString();
            Properties.Settings.Default.SendDelayIndex = sendDelayComboBox.SelectedIndex;
            Properties.Settings.Default.Keyword = keywordTextBox.Text;
            Properties.Settings.Default.Save();
        }

        private void LoadSettings()
        {
            // Load settings for most fields
            comboBoxLanguage.SelectedItem = Properties.Settings.Default.Language;
            textBoxSecretKey.Text = Properties.Settings.Default.SecretKey;
            textBoxPassword.Text = Properties.Settings.Default.Password;
            checkboxListenOnRightClick.Checked = false;

            // Load selected microphone and server settings
            string selectedMicrophone = Properties.Settings.Default.SelectedMicrophone;
            if (!string.IsNullOrEmpty(selectedMicrophone))
            {
                comboBoxAudioSource.SelectedItem = selectedMicrophone;
            }

            string selectedServer = Properties.Settings.Default.SelectedServer;
            if (!string.IsNullOrEmpty(selectedServer))
            {
                comboBoxServer.SelectedItem = selectedServer;
            }

            // Load selected send delay index
            sendDelayComboBox.SelectedIndex = Properties.Settings.Default.SendDelayIndex;

            // Update state keyword textbox
            keywordTextBox.Text = Properties.Settings.Default.Keyword;

            // Display help text
            resultTextBox.Enabled = true;
            resultTextBox.AppendText("You must SELECT THE SAME SERVER you are using to AI Chat (US, EU, or Global Server)!\r\n\r\nMake sure you have selected the correct microphone, then press the button:\r\n\"Press Here to Start Listening\"\r\n\r\nYou will occasionally need to download updated versions of this app.");

        }

        private void KeywordTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Prevent space keypress
            if (e.KeyChar == (char)Keys.Space)
            {
                e.Handled = true; // This will prevent the space character from being entered
            }
        }
    }


}
