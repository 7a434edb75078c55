using Microsoft.SqlServer.Types;

namespace PelvoZa.LibDTO
{
    /// <summary>
    /// A region's geography, read to be reduced and written back.
    /// </summary>
    public class RegionShapeForReductionDTO
    {
        public int regionID { get; set; }
        public SqlGeography mapGeog { get; set; }
    }
}
