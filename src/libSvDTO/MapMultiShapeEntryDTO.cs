using System.Collections.Generic;

namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One simple part of a map shape; points are latitude first. A line or a point keeps its
    /// points in ExteriorRing.
    /// </summary>
    public class MapMultiShapeEntryDTO
    {
        public MapMultiShapeType shapeType { get; set; }
        public List<PointDTO> ExteriorRing { get; set; }
        public List<List<PointDTO>> InteriorRings { get; set; }
    }
}
