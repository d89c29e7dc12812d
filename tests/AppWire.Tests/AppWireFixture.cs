/*
 * Builds the shared test environment: a temp folder with a self-signed localhost certificate and
 * key, and an xdg-open script that appends each argument to an "opened" file. It puts the script
 * first on PATH, points XDG_DATA_HOME at the folder, starts the echo server on free http and https
 * ports, reads both URLs from its log and starts AppWire with the ws URL and certificate path.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Torritix.SupportAssist.Client.AppWire.Tests
{
    /// <summary>The stand-in server on ws and wss, and AppWire started with its URL and certificate; xdg-open and the user's data go to Folder.</summary>
    public sealed class AppWireFixture : IDisposable
    {
        public AppWireFixture()
        {
            Directory.CreateDirectory(Folder);
            string key = Folder + "/key.pem";
            using RSA rsa = RSA.Create(2048);
            using X509Certificate2 certificate = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            // Kestrel loads these PEM files through the Default Path and KeyPath settings below;
            // validity spans yesterday to tomorrow.
            File.WriteAllText(CertificatePath, certificate.ExportCertificatePem());
            File.WriteAllText(key, rsa.ExportPkcs8PrivateKeyPem());
            File.WriteAllText(Folder + "/xdg-open", $"#!/bin/sh\necho \"$1\" >> {Folder}/opened\n");
            File.SetUnixFileMode(Folder + "/xdg-open", UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Child processes inherit this environment, so AppWire's shell execution finds this
            // script and its LocalApplicationData lands under Folder.
            Environment.SetEnvironmentVariable("PATH", Folder + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);

            // Port 0 lets the system pick free ports, which Kestrel reports in "Now listening on:"
            // lines.
            Server = new RunningProgram("WebSocketServer.dll", "--urls", "http://127.0.0.1:0;https://127.0.0.1:0",
                "--Kestrel:Certificates:Default:Path=" + CertificatePath, "--Kestrel:Certificates:Default:KeyPath=" + key);
            while (WssUrl == null)
            {
                string line = Server.NextLine();
                if (line.Contains("Now listening on: http"))
                {
                    string url = "ws" + line.Split("http")[1];
                    if (url.StartsWith("wss"))
                    {
                        WssUrl = url;
                    }
                    else
                    {
                        WsUrl = url;
                    }
                }
            }

            AppWire = new RunningProgram("AppWire.dll", WsUrl, CertificatePath, "SupportAssistUI");
        }

        /// <summary>
        /// Initialized before the constructor body runs, so the constructor can use it.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "AppWire.Tests." + Guid.NewGuid());

        public string CertificatePath => Folder + "/cert.pem";

        public RunningProgram Server { get; }

        public string WsUrl { get; }

        public string WssUrl { get; }

        public RunningProgram AppWire { get; }

        public void Dispose()
        {
            AppWire.Dispose();
            Server.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
