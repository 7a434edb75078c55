/*
 * Plain settable properties for one report line with no checks; the statewide figures are kept as
 * text, not as numbers.
 */
namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One line of the ACS district summary report.
    /// </summary>
    public class ACSDistrictSummaryReportDefinitionDTO
    {
        public string detailDesc { get; set; }
        public int dictionaryID { get; set; }
        public string tableID { get; set; }
        public string header { get; set; }
        public int level { get; set; }
        public int parentDictionaryID { get; set; }
        public string stateWide { get; set; }
        public string stateWidePercent { get; set; }
        public string subject_area { get; set; }
    }
}
