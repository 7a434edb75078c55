namespace FENNELIN.Regions
{
    /// <summary>
    /// A region row of the FENNELIN model.
    /// </summary>
    public class RegionsModel
    {
        public int RegionID { get; set; }
        public double CenterLatY { get; set; }
        public double CenterLngX { get; set; }
    }
}
