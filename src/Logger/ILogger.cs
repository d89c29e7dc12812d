namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>Writes a type's log lines.</summary>
    public interface ILogger
    {
        void Info(string message);

        void Error(string message);
    }
}
