/*
 * Runs a built program as "dotnet <dll> args" with standard input and output redirected. Output
 * lines are queued in order, except the exact IsAlive message, which only sets IsAlive. Send
 * writes a one-key JSON line; Next and Ask take the next queued line and assert it holds just the
 * expected key. Dispose kills the whole process tree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Torritix.SupportAssist.Client.AppWire.Tests
{
    /// <summary>A program of the build in its own process; IsAlive is set by its IsAlive lines, the others are read in turn.</summary>
    public sealed class RunningProgram : IDisposable
    {
        private readonly BlockingCollection<string> lines = new();

        private readonly Process process;

        public RunningProgram(string dll, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, dll), .. args]) { RedirectStandardInput = true, RedirectStandardOutput = true };
            process = Process.Start(info);
            process.OutputDataReceived += (sender, e) =>
            {
                // Kept out of the queue so IsAlive lines, whenever they come, never get between a
                // request and its reply.
                if (e.Data == "{\"IsAlive\":\"IsAlive\"}")
                {
                    IsAlive.Set();
                }
                else if (e.Data != null)
                {
                    lines.Add(e.Data);
                }
            };
            // Starts only after the handler is attached, so no line is lost.
            process.BeginOutputReadLine();
        }

        public ManualResetEventSlim IsAlive { get; } = new();

        public string NextLine()
        {
            // Fails the test after 40 seconds instead of hanging.
            Assert.True(lines.TryTake(out string line, 40000), "no line came");
            return line;
        }

        /// <summary>The value of the next line, which holds this key alone.</summary>
        public string Next(string key)
        {
            Dictionary<string, string> message = JsonSerializer.Deserialize<Dictionary<string, string>>(NextLine());
            // Fails on any other or extra key.
            Assert.Equal([key], message.Keys);
            return message[key];
        }

        public void Send(string key, string value) => process.StandardInput.WriteLine(JsonSerializer.Serialize(new Dictionary<string, string> { [key] = value }));

        public string Ask(string key, string value)
        {
            Send(key, value);
            return Next(key);
        }

        public void Dispose() => process.Kill(true);
    }
}
