namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// A geography list entry.
    /// </summary>
    public class GeographyListDTO
    {
        public int geogWkb { get; set; }
    }
}
