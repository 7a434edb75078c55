namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// The census shape IDs of a district, as text.
    /// </summary>
    public class DistrictGeographyDTO
    {
        public string uogids { get; set; }
    }
}
