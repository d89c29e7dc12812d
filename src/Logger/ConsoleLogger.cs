using System;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>Writes each line to standard error with the time, the level and the type's name.</summary>
    public sealed class ConsoleLogger(string typeName) : ILogger
    {
        public void Info(string message) => Write("INFO", message);

        public void Error(string message) => Write("ERROR", message);

        private void Write(string level, string message) => Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {typeName}: {message}");
    }
}
