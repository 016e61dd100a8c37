namespace AlreLix.Classes
{
    /// <summary>
    /// Single effort figure per diameter, without the bar/Melmeren split.
    /// </summary>
    public class InstallationEffortValue
    {
        public int Diameter { get; set; }
        public double Effort { get; set; }
    }
}
