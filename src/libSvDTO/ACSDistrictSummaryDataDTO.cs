namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One ACS summary value of a district.
    /// </summary>
    public class ACSDistrictSummaryDataDTO
    {
        public int dictionaryID { get; set; }
        public string dataValue { get; set; }
    }
}
