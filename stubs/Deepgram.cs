// Stand-in for Deepgram's .NET SDK (live transcription): the SDK is not served here and its cloud
// service can't be reached. The live client does the recognition with Debian's pocketsphinx
// (pocketsphinx_continuous), which has a US English model only: it is used whatever Language says.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Deepgram.CustomEventArgs;
using Deepgram.Interfaces;
using Deepgram.Models;

namespace Deepgram
{
    public class Credentials
    {
        /// <summary>
        /// This stub drops the key, unlike the SDK, which uses it to authenticate with the Deepgram
        /// service.
        /// </summary>
        public Credentials(string apiKey)
        {
        }
    }

    public class DeepgramClient
    {
        public DeepgramClient(Credentials credentials)
        {
        }

        public ILiveTranscriptionClient CreateLiveTranscriptionClient()
        {
            return new LiveTranscriptionClient();
        }
    }

    public class LiveTranscriptionClient : ILiveTranscriptionClient
    {
        private Process recognizer;
        private Task reading = Task.CompletedTask;

        public event EventHandler<ConnectionOpenEventArgs> ConnectionOpened;
        public event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;
        public event EventHandler<ConnectionErrorEventArgs> ConnectionError;
        public event EventHandler<TranscriptReceivedEventArgs> TranscriptReceived;

        // Raises every event off the caller's thread, as a network client does.
        public Task StartConnectionAsync(LiveTranscriptionOptions options)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Only SampleRate of the options is used here, unlike the SDK, which passes
                    // Punctuate, Model, InterimResults, Utterances and the rest on to the service.
                    recognizer = Process.Start(new ProcessStartInfo("pocketsphinx_continuous",
                        $"-infile /dev/stdin -samprate {options.SampleRate} -logfn /dev/null")
                    {
                        UseShellExecute = false,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    });
                }
                catch (Exception)
                {
                    ConnectionError?.Invoke(this, new ConnectionErrorEventArgs());
                    return;
                }

                // Each line that pocketsphinx prints is one finished utterance.
                reading = Task.Run(() =>
                {
                    string line;
                    while ((line = recognizer.StandardOutput.ReadLine()) != null)
                    {
                        var alternative = new TranscriptAlternative { Transcript = line.Trim() };
                        // Every result here is final, even when InterimResults is set, unlike the
                        // service, which then also sends interim results.
                        var result = new TranscriptResult { IsFinal = true, Channel = new TranscriptChannel { Alternatives = new[] { alternative } } };
                        TranscriptReceived?.Invoke(this, new TranscriptReceivedEventArgs(result));
                    }
                });
                Task.Run(() => ConnectionOpened?.Invoke(this, new ConnectionOpenEventArgs()));
            });
        }

        // 16-bit PCM, as the options said.
        public void SendData(byte[] data)
        {
            recognizer.StandardInput.BaseStream.Write(data, 0, data.Length);
            recognizer.StandardInput.BaseStream.Flush();
        }

        public async Task FinishAsync()
        {
            recognizer?.StandardInput.Close();
            await reading.ConfigureAwait(false);
            ConnectionClosed?.Invoke(this, new ConnectionClosedEventArgs());
        }
    }
}

namespace Deepgram.Interfaces
{
    public interface ILiveTranscriptionClient
    {
        event EventHandler<ConnectionOpenEventArgs> ConnectionOpened;
        event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;
        event EventHandler<ConnectionErrorEventArgs> ConnectionError;
        event EventHandler<TranscriptReceivedEventArgs> TranscriptReceived;

        Task StartConnectionAsync(LiveTranscriptionOptions options);
        void SendData(byte[] data);
        Task FinishAsync();
    }
}

namespace Deepgram.Models
{
    public class LiveTranscriptionOptions
    {
        public bool Punctuate { get; set; }
        public string Encoding { get; set; }
        public string Language { get; set; }
        public string Model { get; set; }
        public int SampleRate { get; set; }
        public int Channels { get; set; }
        public bool InterimResults { get; set; }
        public bool Utterances { get; set; }
        public int VADTurnoff { get; set; }
    }

    public class TranscriptResult
    {
        public bool IsFinal { get; set; }
        public TranscriptChannel Channel { get; set; }
    }

    public class TranscriptChannel
    {
        public TranscriptAlternative[] Alternatives { get; set; }
    }

    public class TranscriptAlternative
    {
        public string Transcript { get; set; }
    }
}

namespace Deepgram.CustomEventArgs
{
    public class ConnectionOpenEventArgs : EventArgs
    {
    }

    public class ConnectionClosedEventArgs : EventArgs
    {
    }

    public class ConnectionErrorEventArgs : EventArgs
    {
    }

    public class TranscriptReceivedEventArgs : EventArgs
    {
        public TranscriptReceivedEventArgs(TranscriptResult transcript)
        {
            Transcript = transcript;
        }

        public TranscriptResult Transcript { get; }
    }
}
