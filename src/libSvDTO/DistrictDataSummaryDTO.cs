namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// The sum of one dictionary field over a district.
    /// </summary>
    public class DistrictDataSummaryDTO
    {
        public int dictionaryID { get; set; }
        public long dataValueSum { get; set; }
    }
}
