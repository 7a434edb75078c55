namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// The share of a source region that is allocated to a target region.
    /// </summary>
    public class RegionDataAllocationsDTO
    {
        public int targetLayerID { get; set; }
        public int targetRegionID { get; set; }
        public int sourceLayerID { get; set; }
        public int sourceRegionID { get; set; }
        public double allocationRatio { get; set; }
        public double squareFootage { get; set; }
    }
}
