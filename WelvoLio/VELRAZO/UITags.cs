namespace VELRAZO
{
    /// <summary>
    /// Property keys of the alarm panel driver: ZALNONEX sets them, the UI classes bind to them.
    /// </summary>
    public static class UITags
    {
        // Properties the UI writes back (SetDriverPropertyValue case labels)

        public const string HOSTNAME = "HostName";

        public const string USERNAME = "UserName";

        public const string PASS = "Password";

        public const string KEYPAD_PIN = "KeypadPin";

        public const string DISARM_PIN_REQ = "DisarmPinRequired";

        public const string QUARM_PIN_REQ = "QuickArmPinRequired";

        public const string ADARM_PIN_REQ = "AdvancedArmPinRequired";

        // Properties the driver shows

        public static readonly string CONNECTIONTYPE = "ConnectionType";

        public static readonly string TEXTLINE1 = "TextLine1";

        public static readonly string TEXTLINE2 = "TextLine2";

        public static readonly string TEXTLINE3 = "TextLine3";

        public static readonly string TEXTLINE11 = "TextLine11";

        public static readonly string TEXTLINE15 = "TextLine15";

        public static readonly string ArmIcon = "ArmIcon";

        public static readonly string MESSAGE = "Message";

        public static readonly string IROK = "PanelReady";

        public static readonly string IRERR = "PanelNotReady";

        public static readonly string VIS_PIN = "KeypadVisible";

        public static readonly string VIS_DISARMED = "AreaSelectedVisible";

        public static readonly string VIS_INFO_TEXT = "InfoTextVisible";

        public static readonly string VIS_MESSAGE_LINE = "MessageLineVisible";

        public static readonly string VIS_ALARM_FEEDBACK = "AlarmFeedbackVisible";

        public static readonly string VIS_ARM_MESSAGES = "ArmMessagesVisible";

        /// <summary>
        /// Key of activity message line <paramref name="number"/> (1 = newest).
        /// </summary>
        public static string ArmMessageLine(int number)
        {
            return "ArmMessage" + number;
        }
    }
}
