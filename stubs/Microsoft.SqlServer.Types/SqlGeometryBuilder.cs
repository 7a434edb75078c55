// Stand-in for SqlGeometryBuilder from Microsoft.SqlServer.Types: collects the figures of one
// polygon, the first as its shell and the rest as its holes, and constructs it through
// NetTopologySuite.
using System.Collections.Generic;
using NetTopologySuite.Geometries;

namespace Microsoft.SqlServer.Types
{
    public class SqlGeometryBuilder
    {
        private readonly GeometryFactory factory = new GeometryFactory();
        private readonly List<LinearRing> figures = new List<LinearRing>();
        private List<Coordinate> figure;
        private int srid;

        public SqlGeometry ConstructedGeometry { get; private set; }

        public void SetSrid(int srid)
        {
            this.srid = srid;
        }

        public void BeginGeometry(OpenGisGeometryType type)
        {
            figures.Clear();
        }

        public void BeginFigure(double x, double y)
        {
            figure = new List<Coordinate> { new Coordinate(x, y) };
        }

        public void AddLine(double x, double y)
        {
            figure.Add(new Coordinate(x, y));
        }

        public void EndFigure()
        {
            figures.Add(factory.CreateLinearRing(figure.ToArray()));
        }

        public void EndGeometry()
        {
            Polygon polygon = factory.CreatePolygon(figures[0], figures.GetRange(1, figures.Count - 1).ToArray());
            polygon.SRID = srid;
            ConstructedGeometry = new SqlGeometry(polygon);
        }
    }
}
