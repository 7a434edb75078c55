namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// A district's shape as compressed well-known text.
    /// </summary>
    public class DistrictShapeDTO
    {
        public string districtShape { get; set; }
    }
}
