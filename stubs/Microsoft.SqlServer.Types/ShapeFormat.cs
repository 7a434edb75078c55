// Part of the Microsoft.SqlServer.Types stand-in: the text and UDT byte forms that SqlGeometry and
// SqlGeography share. The UDT bytes are the SRID, then the well-known binary.
using System.Data.SqlTypes;
using System.IO;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace Microsoft.SqlServer.Types
{
    internal static class ShapeFormat
    {
        internal static Geometry FromText(SqlChars taggedText, int srid)
        {
            Geometry shape = new WKTReader().Read(new string(taggedText.Value));
            shape.SRID = srid;
            return shape;
        }

        internal static void Write(BinaryWriter w, Geometry shape)
        {
            w.Write(shape.SRID);
            w.Write(new WKBWriter().Write(shape));
        }

        internal static Geometry Read(BinaryReader r)
        {
            int srid = r.ReadInt32();
            Geometry shape = new WKBReader().Read(r.BaseStream);
            shape.SRID = srid;
            return shape;
        }
    }
}
