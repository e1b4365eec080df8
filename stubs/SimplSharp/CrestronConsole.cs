// Stand-in for the controller SDK's console (Crestron.SimplSharp.CrestronConsole): prints lines to standard
// output, keeps a table of the console commands programs add, and runs one of them for
// SendControlSystemCommand, handing back everything it printed during that call.
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

namespace Crestron.SimplSharp
{
    /// <summary>
    /// A console command's body; it receives the text typed after the command name.
    /// </summary>
    public delegate void ConsoleCommandFunction(string args);

    public enum ConsoleAccessLevelEnum
    {
        AccessProgrammer
    }

    public static class CrestronConsole
    {
        internal const string BadCommandText = "Bad or Incomplete Command";

        private static readonly ConcurrentDictionary<string, ConsoleCommand> commands =
            new ConcurrentDictionary<string, ConsoleCommand>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The output buffer of the SendControlSystemCommand call running on this logical thread of control.
        /// </summary>
        private static readonly AsyncLocal<CaptureBuffer> capture = new AsyncLocal<CaptureBuffer>();

        public static void PrintLine(string message)
        {
            WriteLine(message ?? string.Empty);
        }

        public static void PrintLine(string format, params object[] args)
        {
            WriteLine(ConsoleText.Format(format, args));
        }

        /// <summary>
        /// Adds a console command. Returns false when the name is empty, the function missing or the name taken.
        /// </summary>
        public static bool AddNewConsoleCommand(ConsoleCommandFunction function, string name, string help, ConsoleAccessLevelEnum access)
        {
            if (function == null || string.IsNullOrWhiteSpace(name) || name.Trim().IndexOf(' ') >= 0)
            {
                return false;
            }

            return commands.TryAdd(name.Trim(), new ConsoleCommand(function, help, access));
        }

        /// <summary>
        /// Runs the console command named by the first word of <paramref name="command"/> with the rest as its
        /// arguments; <paramref name="response"/> receives what it printed. An unknown command answers
        /// "Bad or Incomplete Command".
        /// </summary>
        public static void SendControlSystemCommand(string command, ref string response)
        {
            string text = (command ?? string.Empty).Trim();
            int space = text.IndexOfAny(new[] { ' ', '\t' });
            string name = space < 0 ? text : text.Substring(0, space);
            string args = space < 0 ? string.Empty : text.Substring(space + 1).Trim();

            ConsoleCommand entry;
            if (name.Length == 0 || !commands.TryGetValue(name, out entry))
            {
                response = BadCommandText + "\r\n";
                return;
            }

            CaptureBuffer previous = capture.Value;
            CaptureBuffer buffer = new CaptureBuffer();
            capture.Value = buffer;
            try
            {
                entry.Function(args);
            }
            catch (Exception ex)
            {
                buffer.Append("Error: " + ex.Message);
            }
            finally
            {
                capture.Value = previous;
                response = buffer.Close();
            }
        }

        private static void WriteLine(string line)
        {
            CaptureBuffer buffer = capture.Value;
            if (buffer != null && buffer.Append(line))
            {
                return;
            }

            Console.Out.WriteLine(line);
        }

        private sealed class ConsoleCommand
        {
            public ConsoleCommand(ConsoleCommandFunction function, string help, ConsoleAccessLevelEnum access)
            {
                Function = function;
                Help = help;
                Access = access;
            }

            public ConsoleCommandFunction Function { get; }

            public string Help { get; }

            public ConsoleAccessLevelEnum Access { get; }
        }

        /// <summary>
        /// Collects the lines printed during one command; once closed (the call returned) it takes no more,
        /// so lines printed later by work the command started go to standard output.
        /// </summary>
        private sealed class CaptureBuffer
        {
            private readonly StringBuilder text = new StringBuilder();
            private bool closed;

            public bool Append(string line)
            {
                lock (text)
                {
                    if (closed)
                    {
                        return false;
                    }

                    text.Append(line).Append("\r\n");
                    return true;
                }
            }

            public string Close()
            {
                lock (text)
                {
                    closed = true;
                    return text.ToString();
                }
            }
        }
    }

    internal static class ConsoleText
    {
        /// <summary>
        /// string.Format; a text that is not a valid format string is given back followed by its arguments.
        /// Without arguments the text is given back as it is.
        /// </summary>
        internal static string Format(string format, object[] args)
        {
            format = format ?? string.Empty;
            if (args == null || args.Length == 0)
            {
                return format;
            }

            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                StringBuilder text = new StringBuilder(format);
                foreach (object arg in args)
                {
                    text.Append(' ').Append(arg);
                }

                return text.ToString();
            }
        }
    }
}
