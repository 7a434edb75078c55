namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// A map box given by its north-west and south-east corners.
    /// </summary>
    public class BoundingBoxDTO
    {
        public PointDTO northWest { get; set; }
        public PointDTO southEast { get; set; }

        public BoundingBoxDTO(double north, double west, double south, double east)
        {
            northWest = new PointDTO(north, west);
            southEast = new PointDTO(south, east);
        }
    }
}
