namespace PelvoZa.LibDTO
{
    /// <summary>
    /// A named shape as well-known text with its center point.
    /// </summary>
    public class ShapeDTO
    {
        public string name { get; set; }
        public string wkt { get; set; }
        public double centerLngX { get; set; }
        public double centerLatY { get; set; }
    }
}
