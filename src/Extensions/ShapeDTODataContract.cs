using System;
using System.Data;
using Microsoft.SqlServer.Types;
using PelvoZa.libSvCommonUtilities;
using PelvoZa.LibDTO;

namespace PelvoZa.DataAccess.Extensions
{
    public class ShapeDTODataContract
    {
        public static ShapeDTO DataContract(IDataReader rdr)
        {
            ShapeDTO shape = new ShapeDTO
            {
                name = rdr["name"].ToString(),
                wkt = rdr["wkt"].ToString(),
                centerLngX = Convert.ToDouble(rdr["centerLngX"]),
                centerLatY = Convert.ToDouble(rdr["centerLatY"])
            };
            return (shape);
        }
    }
}
