// Stand-in for the intrusion-alarm panel library (InnerRangeHardware): an area's identity as the panel reports it.
// The panel is held in memory, loaded from a JSON data file (see Hardware).

namespace InnerRangeHardware.Entity
{
    public class EntityInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int ReportingID { get; set; }

        public override string ToString()
        {
            return string.Format("{0} '{1}' (reporting id {2})", Id, Name, ReportingID);
        }
    }
}
