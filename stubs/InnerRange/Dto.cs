// Stand-in for the intrusion-alarm panel library (InnerRangeHardware): the request/response types and the
// area enums of its API. The panel itself is held in memory, loaded from a JSON data file (see Hardware).
using System;

namespace InnerRangeHardware.DTO
{
    /// <summary>What a control request asks an area to do.</summary>
    public enum AreaControlTypes
    {
        ArmAway,
        ArmStay,
        ArmSleep,
        Disarmed,
        QuickDisarm
    }

    /// <summary>An area's state as a set of flags (the <c>state</c> number in the data file).</summary>
    [Flags]
    public enum AreaPublicState
    {
        Armed = 1,
        Alarm = 2,
        ArmReady = 4,
        Disarmed = 8,
        EntryDelay = 16,
        ExitDelay = 32,
        SleepArmed = 64,
        StayArmed = 128,
        WalkTestActive = 256
    }

    public enum IRApiActivityType
    {
        SetArea
    }

    public class IRApiControlArea
    {
        public IRApiActivityType Type { get; set; }

        public AreaControlTypes AreaControlType { get; set; }

        /// <summary>Kept as given; the stand-in panel does not refuse to arm an unsealed area.</summary>
        public bool SealCheck { get; set; }

        /// <summary>When arming: the area goes through its exit delay before it is armed.</summary>
        public bool ExitDelay { get; set; }

        public bool ExecuteAsOtherUser { get; set; }

        public string OtherUserPIN { get; set; }
    }

    public class ReConnectRequestDTO
    {
        public string IPAddress { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    public class ActivityResponse
    {
        public string Message { get; set; }
    }

    public class AreasActivityResponseDTO
    {
        public ActivityResponse Response { get; set; }
    }
}
