namespace FENNELIN.RegionDataAllocations
{
    /// <summary>
    /// A region data allocation row of the FENNELIN model.
    /// </summary>
    public class RegionDataAllocationsModel
    {
        public int TargetLayerID { get; set; }
        public int TargetRegionID { get; set; }
        public int SourceLayerID { get; set; }
        public int SourceRegionID { get; set; }
        public double AllocationRatio { get; set; }
        public double SquareFootage { get; set; }
    }
}
