namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One dictionary field of a layer.
    /// </summary>
    public class LayerFieldDataDTO
    {
        public int layerID { get; set; }
        public int dictionaryID { get; set; }
        public string fieldName { get; set; }
    }
}
