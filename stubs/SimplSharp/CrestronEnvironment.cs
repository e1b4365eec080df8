// Stand-in for the controller SDK's program environment (Crestron.SimplSharp.CrestronEnvironment): the
// program status event (raised by the host through RaiseProgramStatus, e.g. Stopping when the example quits)
// and the system information this machine can give (free memory).
using System;
using System.Globalization;
using System.IO;

namespace Crestron.SimplSharp
{
    public delegate void ProgramStatusEventHandler(eProgramStatusEventType programEventType);

    public enum eProgramStatusEventType
    {
        Stopping
    }

    public static class CrestronEnvironment
    {
        private static readonly SystemInfoData systemInfo = new SystemInfoData();

        public static event global::Crestron.SimplSharp.ProgramStatusEventHandler ProgramStatusEventHandler;

        public static SystemInfoData SystemInfo => systemInfo;

        /// <summary>
        /// Host entry point: tells the program its status changed (the controller does this when it stops the program).
        /// Every subscriber is called; one that throws is logged and does not stop the others.
        /// </summary>
        public static void RaiseProgramStatus(eProgramStatusEventType type)
        {
            global::Crestron.SimplSharp.ProgramStatusEventHandler handlers = ProgramStatusEventHandler;
            if (handlers == null)
            {
                return;
            }

            foreach (global::Crestron.SimplSharp.ProgramStatusEventHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(type);
                }
                catch (Exception ex)
                {
                    ErrorLog.Error("Program status handler failed on {0}: {1}", type, ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// What the controller tells about itself.
    /// </summary>
    public sealed class SystemInfoData
    {
        internal SystemInfoData()
        {
        }

        /// <summary>
        /// Free memory in bytes, read at each call: MemAvailable of /proc/meminfo, else what the runtime reports.
        /// </summary>
        public long RamFree
        {
            get
            {
                long available;
                if (TryReadMemAvailable(out available))
                {
                    return available;
                }

                GCMemoryInfo info = GC.GetGCMemoryInfo();
                return Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
            }
        }

        private static bool TryReadMemAvailable(out long bytes)
        {
            bytes = 0;
            try
            {
                const string file = "/proc/meminfo";
                if (!File.Exists(file))
                {
                    return false;
                }

                foreach (string line in File.ReadLines(file))
                {
                    if (!line.StartsWith("MemAvailable:", StringComparison.Ordinal))
                    {
                        continue;
                    }

                    string[] parts = line.Substring("MemAvailable:".Length).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    long value;
                    if (parts.Length > 0 && long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        bool kilobytes = parts.Length < 2 || string.Equals(parts[1], "kB", StringComparison.OrdinalIgnoreCase);
                        bytes = kilobytes ? value * 1024 : value;
                        return true;
                    }

                    return false;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return false;
        }
    }
}
