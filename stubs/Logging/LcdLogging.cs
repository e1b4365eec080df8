// Stand-in for the maker's logging library (Lcd.Logging.Abstractions): the log levels, the logger
// interface the driver framework hands around, and a logger that writes one line per call to the console.
using System;
using System.Globalization;

namespace Lcd.Logging.Abstractions
{
    public enum LogEventLevel
    {
        Verbose,
        Debug,
        Information,
        Warning,
        Error,
        Fatal
    }

    public interface ILcdLogger
    {
        void Event(LogEventLevel level, string message);

        void Exception(Exception ex, string message, params object[] args);
    }

    /// <summary>Writes <c>[source] LEVEL message</c> lines to Console.Out.</summary>
    public class ConsoleLcdLogger : ILcdLogger
    {
        private readonly string source;

        public ConsoleLcdLogger(string source)
        {
            this.source = source;
        }

        public void Event(LogEventLevel level, string message)
        {
            Write(level, message);
        }

        public void Exception(Exception ex, string message, params object[] args)
        {
            string text = Format(message, args);

            if (ex != null)
                text = string.IsNullOrEmpty(text) ? ex.Message : text + " " + ex.Message;

            Write(LogEventLevel.Error, text);
        }

        private void Write(LogEventLevel level, string message)
        {
            Console.Out.WriteLine("[{0}] {1} {2}", source, level.ToString().ToUpperInvariant(), message);
        }

        private static string Format(string message, object[] args)
        {
            if (message == null)
                return string.Empty;

            if (args == null || args.Length == 0)
                return message;

            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, args);
            }
            catch (FormatException)
            {
                return message;
            }
        }
    }
}
