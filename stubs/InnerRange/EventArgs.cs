// Stand-in for the intrusion-alarm panel library (InnerRangeHardware): the arguments of its monitor (area state)
// and activity (event log lines) events. The panel is held in memory, loaded from a JSON data file (see Hardware).
using System;
using System.Collections.Generic;

namespace InnerRangeHardware.EventArg
{
    /// <summary>An area's new state.</summary>
    public class MonitorData
    {
        public string Id { get; set; }

        public int ReportingId { get; set; }

        public int PublicState { get; set; }

        public override string ToString()
        {
            return string.Format("area {0} (reporting id {1}) state {2}", Id, ReportingId, PublicState);
        }
    }

    public class InnerRangeMonitorEventArgs : EventArgs
    {
        /// <summary>Id of the Hardware connection that reports the change.</summary>
        public string ID { get; set; }

        public MonitorData data { get; set; }
    }

    public class InnerRangeActivityEventArgs : EventArgs
    {
        /// <summary>Id of the area the activity lines belong to.</summary>
        public string UnityIdentifier { get; set; }

        /// <summary>The new activity lines (strings), oldest first.</summary>
        public List<object> Messages { get; set; }
    }
}
