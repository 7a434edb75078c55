namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One data value of a region, from one source layer's dictionary entry.
    /// </summary>
    public class RegionDataDTO
    {
        public int sourceLayerID { get; set; }
        public int dictionaryID { get; set; }
        public int regionID { get; set; }
        public string dataValue { get; set; }
    }
}
