namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// The kinds of map shape, named as the OGC geometry types.
    /// </summary>
    public enum MapMultiShapeType
    {
        Point,
        LineString,
        Polygon,
        MultiPoint,
        MultiLineString,
        MultiPolygon
    }
}
