namespace FENNELIN.RegionDataValues
{
    /// <summary>
    /// A region data value row of the FENNELIN model.
    /// </summary>
    public class RegionDataValuesModel
    {
        public int RegionID { get; set; }
        public int DictionaryID { get; set; }
        public string DataValue { get; set; }
        public int LayerID { get; set; }
    }
}
