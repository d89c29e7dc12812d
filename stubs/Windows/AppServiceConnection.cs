// Stand-in for a Windows type: its far end is the console, one JSON object of strings a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel.AppService
{
    /// <summary>A connection to an App Service.</summary>
    public sealed class AppServiceConnection
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string AppServiceName { get; set; }

        public string PackageFamilyName { get; set; }

        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;

        /// <summary>Opens the connection, then raises RequestReceived for each line of standard input.</summary>
        public IAsyncOperation<AppServiceConnectionStatus> OpenAsync()
        {
            if (string.IsNullOrEmpty(AppServiceName) || string.IsNullOrEmpty(PackageFamilyName))
            {
                return new CompletedOperation<AppServiceConnectionStatus>(AppServiceConnectionStatus.AppServiceUnavailable);
            }

            TextReader input = Console.In;
            new Thread(() => Read(input)) { IsBackground = true }.Start();
            return new CompletedOperation<AppServiceConnectionStatus>(AppServiceConnectionStatus.Success);
        }

        /// <summary>Writes the message to standard output as one JSON line.</summary>
        public IAsyncOperation<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            // Unlike Windows, where the returned AppServiceResponse carries the far end's Status
            // and Message, this stub writes the line and returns an empty response at once.
            Console.Out.WriteLine(JsonSerializer.Serialize(message, Options));
            return new CompletedOperation<AppServiceResponse>(new AppServiceResponse());
        }

        private void Read(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                ValueSet message = new ValueSet();
                try
                {
                    foreach (KeyValuePair<string, string> value in JsonSerializer.Deserialize<Dictionary<string, string>>(line))
                    {
                        message.Add(value.Key, value.Value);
                    }
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine("Skipped a line that is no JSON object of strings: " + exception.Message);
                    continue;
                }

                RequestReceived?.Invoke(this, new AppServiceRequestReceivedEventArgs { Request = new AppServiceRequest { Message = message } });
            }
        }
    }
}
