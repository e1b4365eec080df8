namespace VELRAZO
{
    /// <summary>
    /// Address and login of the alarm panel.
    /// </summary>
    public class InceptionDevice
    {
        public string IpAddress { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public bool IsConnected { get; set; }
    }
}
