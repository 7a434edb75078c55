// Stand-in for OpenGisGeometryType from Microsoft.SqlServer.Types: the geometry kinds that
// SqlGeometryBuilder is asked to build.
namespace Microsoft.SqlServer.Types
{
    public enum OpenGisGeometryType
    {
        Polygon = 3
    }
}
