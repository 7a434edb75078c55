namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One census shape with its parent and layer; -1 marks no parent or no layer.
    /// </summary>
    public class CensusGeometryDTO
    {
        public int uogID { get; set; }
        public string doj00 { get; set; }
        public int parentUogID { get; set; }
        public int layerID { get; set; }
        public int uogType { get; set; }
    }
}
