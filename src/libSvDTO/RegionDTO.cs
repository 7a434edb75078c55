namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One region with its center point.
    /// </summary>
    public class RegionDTO
    {
        public int regionID { get; set; }
        public double centerLatY { get; set; }
        public double centerLngX { get; set; }
    }
}
