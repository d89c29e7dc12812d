/*
 * Each call returns a new ConsoleLogger tagged with the type's Name.
 */
using System;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>Hands out the loggers.</summary>
    public static class LogManager
    {
        public static ILogger GetLogger(Type type) => new ConsoleLogger(type.Name);
    }
}
