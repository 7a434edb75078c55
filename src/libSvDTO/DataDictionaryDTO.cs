namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One field of a layer's data dictionary.
    /// </summary>
    public class DataDictionaryDTO
    {
        public int dictionaryID { get; set; }
        public string fieldName { get; set; }
        public string dataSource { get; set; }
        public string dataType { get; set; }
        public string detailDesc { get; set; }
        public bool isDisplay { get; set; }
    }
}
