using System.Collections.Generic;

namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// A map shape: its type and one entry for each simple part.
    /// </summary>
    public class MapMultiShapeDTO
    {
        public MapMultiShapeType shapeType { get; set; }
        public List<MapMultiShapeEntryDTO> shapeList { get; set; } = new List<MapMultiShapeEntryDTO>();
    }
}
