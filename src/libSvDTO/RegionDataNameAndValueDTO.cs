namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One data value of a region with the name of its field.
    /// </summary>
    public class RegionDataNameAndValueDTO
    {
        public string fieldName { get; set; }
        public string dataValue { get; set; }
    }
}
