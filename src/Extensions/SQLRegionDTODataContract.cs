using PelvoZa.DataAccess.DTO;
using System;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class SQLRegionDTODataContract
    {
        public static SQLRegionDTO DataContract(IDataReader rdr)
        {
            SQLRegionDTO item = new SQLRegionDTO
            {
                regionID = (int)rdr["regionID"],
                centerLngX = Convert.ToDouble(rdr["centerLngX"]),
                centerLatY = Convert.ToDouble(rdr["centerLatY"]),
                mapGeom = (Microsoft.SqlServer.Types.SqlGeometry)rdr["mapGeom"]
            };
            return item;
        }
    }

}
