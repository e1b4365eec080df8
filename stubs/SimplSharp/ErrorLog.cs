// Stand-in for the controller SDK's error log (Crestron.SimplSharp.ErrorLog): writes each entry to standard
// error with its level as prefix, formatted as CrestronConsole.PrintLine formats.
using System;

namespace Crestron.SimplSharp
{
    public static class ErrorLog
    {
        public static void Error(string message, params object[] args)
        {
            Write("Error", message, args);
        }

        public static void Notice(string message, params object[] args)
        {
            Write("Notice", message, args);
        }

        private static void Write(string level, string message, object[] args)
        {
            Console.Error.WriteLine("{0}: {1}", level, ConsoleText.Format(message, args));
        }
    }
}
