namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One part of the data dictionary tree.
    /// </summary>
    public class DataDictionaryPartDTO
    {
        public int dataID { get; set; }
        public string dataItem { get; set; }
        public bool isData { get; set; }
        public int parent { get; set; }
        public bool isChildRequired { get; set; }
    }
}
