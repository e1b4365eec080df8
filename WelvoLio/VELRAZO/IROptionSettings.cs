namespace VELRAZO
{
    /// <summary>
    /// The selected area and the PIN requirements of the alarm panel driver.
    /// </summary>
    public class IROptionSettings
    {
        public string AreaID { get; set; } = string.Empty;

        public string AreaName { get; set; } = string.Empty;

        public int ReportingID { get; set; }

        public bool DisarmPinRequired { get; set; }

        public bool QuickArmPinRequired { get; set; }

        public bool AdvancedArmPinRequired { get; set; }
    }
}
