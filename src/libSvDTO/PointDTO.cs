/*
 * Holds one latitude and longitude pair, which BoundingBoxDTO uses for its two corners and
 * MapMultiShapeEntryDTO uses for its rings.
 */
namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// A map point in degrees.
    /// </summary>
    public class PointDTO
    {
        public double latitude { get; set; }
        public double longitude { get; set; }

        /// <summary>
        /// Leaves both coordinates at 0.
        /// </summary>
        public PointDTO()
        {
        }

        public PointDTO(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }
    }
}
