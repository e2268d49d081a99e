// Stand-in of ArcObjects (ESRI.ArcGIS.Geometry): only what the plug-in and the ArcMap stand-in call.
// Each geometry holds a NetTopologySuite geometry, which does the geometric work.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Densify;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint = 1, esriGeometryPolyline = 3, esriGeometryPolygon = 4 }
    public enum esriGeometryDimension { esriGeometry0Dimension = 1 }
    public enum esriSegmentExtension { esriNoExtension }

    public interface IGeometry { }
    public interface IPoint : IGeometry { double X { get; } double Y { get; } void PutCoords(double x, double y); }
    public interface IEnvelope : IGeometry { double XMin { get; } double XMax { get; } double YMin { get; } double YMax { get; } }
    public interface IPointCollection { void AddPoint(IPoint point, ref object before, ref object after); int PointCount { get; } }
    public interface ISegmentCollection { int SegmentCount { get; } ILine get_Segment(int index); }
    public interface IProximityOperator { double ReturnDistance(IGeometry other); IPoint ReturnNearestPoint(IPoint point, esriSegmentExtension extension); }

    public interface ILine : IGeometry
    {
        IPoint FromPoint { get; }
        IPoint ToPoint { get; }
        double Length { get; }
        bool IsEmpty { get; }
        void PutCoords(IPoint from, IPoint to);
        void QueryPoint(esriSegmentExtension extension, double distanceAlong, bool asRatio, IPoint outPoint);
    }

    public interface ICurve : IGeometry
    {
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
    }

    public interface IPolycurve : ICurve { void Densify(double maxSegmentLength, double maxDeviation); }
    public interface IPolyline : IPolycurve { }
    public interface IPolygon : IPolycurve { }

    public interface ITopologicalOperator
    {
        IGeometry Boundary { get; }
        bool IsSimple { get; }
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        void Simplify();
    }

    /// <summary>A geometry held as the NetTopologySuite geometry G.</summary>
    public abstract class Shape : IGeometry, IClone, IProximityOperator
    {
        public static readonly GeometryFactory Factory = new GeometryFactory();
        public NG.Geometry G;

        /// <summary>The class that holds a NetTopologySuite geometry of this kind.</summary>
        public static Shape Wrap(NG.Geometry g) =>
            g is NG.Point ? new PointClass { G = g } : g is IPolygonal ? new PolygonClass { G = g }
            : g is ILineal ? new PolylineClass { G = g } : (Shape)new PointCollection { G = g };

        public IClone Clone()
        {
            var copy = (Shape)MemberwiseClone();
            copy.G = G.Copy();
            return copy;
        }

        public double ReturnDistance(IGeometry other) => G.Distance(((Shape)other).G);

        public IPoint ReturnNearestPoint(IPoint point, esriSegmentExtension extension) =>
            new PointClass(DistanceOp.NearestPoints(G, ((Shape)point).G)[0]);

        protected static Coordinate CoordinateOf(IPoint point) => ((Shape)point).G.Coordinate.Copy();
    }

    /// <summary>A point; empty until its coordinates are put.</summary>
    public class PointClass : Shape, IPoint
    {
        public PointClass() { G = Factory.CreatePoint(); }
        public PointClass(Coordinate c) { G = Factory.CreatePoint(c.Copy()); }

        public double X => G.Coordinate.X;
        public double Y => G.Coordinate.Y;
        public void PutCoords(double x, double y) => G = Factory.CreatePoint(new Coordinate(x, y));
    }

    /// <summary>A straight segment; empty until its end points are put.</summary>
    public class LineClass : Shape, ILine
    {
        public LineClass() { G = Factory.CreateLineString(); }

        public IPoint FromPoint => new PointClass(G.Coordinates[0]);
        public IPoint ToPoint => new PointClass(G.Coordinates[1]);
        public double Length => G.Length;
        public bool IsEmpty => G.IsEmpty;

        public void PutCoords(IPoint from, IPoint to) => G = Factory.CreateLineString(new[] { CoordinateOf(from), CoordinateOf(to) });

        /// <summary>The point at a distance along the segment; with no extension it stays between the end points.</summary>
        public void QueryPoint(esriSegmentExtension extension, double distanceAlong, bool asRatio, IPoint outPoint)
        {
            double along = asRatio ? distanceAlong * Length : distanceAlong;
            var c = new LengthIndexedLine(G).ExtractPoint(Math.Max(0, Math.Min(Length, along)));
            outPoint.PutCoords(c.X, c.Y);
        }
    }

    public class EnvelopeClass : IEnvelope { public double XMin { get; set; } public double XMax { get; set; } public double YMin { get; set; } public double YMax { get; set; } }

    /// <summary>A set of points, built point by point; also what a 0-dimension intersection gives.</summary>
    public class PointCollection : Shape, IPointCollection, ITopologicalOperator
    {
        public PointCollection() { G = Factory.CreateMultiPoint(); }

        protected virtual Coordinate[] Vertices => G.Coordinates;
        protected virtual NG.Geometry Make(Coordinate[] vertices) => Factory.CreateMultiPointFromCoords(vertices);

        public int PointCount => G.NumPoints;
        /// <summary>
        /// The before and after arguments are ignored and the point is always appended, whereas
        /// ArcObjects inserts it before or after the vertex they give.
        /// </summary>
        public void AddPoint(IPoint point, ref object before, ref object after) => G = Make(Vertices.Append(CoordinateOf(point)).ToArray());

        public IGeometry Boundary => Wrap(G.Boundary);
        public bool IsSimple => G.IsSimple;
        public void Simplify() => G = G.Union();

        /// <summary>
        /// The resultDimension is not read: the result is always a point set of every vertex of the
        /// NetTopologySuite intersection, so an overlapping stretch gives all its vertices as
        /// points, whereas ArcObjects returns a polyline or polygon when a higher dimension is
        /// asked for.
        /// </summary>
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) =>
            new PointCollection { G = Factory.CreateMultiPointFromCoords(G.Intersection(((Shape)other).G).Coordinates) };
    }

    /// <summary>A polyline or polygon: its segments are its lines, or its polygon's rings.</summary>
    public abstract class Polycurve : PointCollection, IPolycurve, ISegmentCollection
    {
        NG.Geometry segmentsOf;
        List<ILine> segments;

        NG.Geometry Lines => G is IPolygonal ? G.Boundary : G;

        /// <summary>The segments of G, made again only when G has changed.</summary>
        List<ILine> Segments()
        {
            if (segmentsOf == G) return segments;
            var lines = Lines;
            segments = new List<ILine>();
            segmentsOf = G;
            for (int i = 0; i < lines.NumGeometries; i++)
            {
                var cs = lines.GetGeometryN(i).Coordinates;
                for (int j = 1; j < cs.Length; j++)
                    segments.Add(new LineClass { G = Factory.CreateLineString(new[] { cs[j - 1].Copy(), cs[j].Copy() }) });
            }
            return segments;
        }

        public int SegmentCount => Segments().Count;
        public ILine get_Segment(int index) => Segments()[index];

        /// <summary>
        /// The maxDeviation value is not passed on, because NetTopologySuite's Densifier splits by
        /// segment length alone; ArcObjects also uses it to bound how far densified curved segments
        /// may stray.
        /// </summary>
        public void Densify(double maxSegmentLength, double maxDeviation) => G = Densifier.Densify(G, maxSegmentLength);

        /// <summary>The nearest point on the lines, or on the polygon's rings, to inPoint.</summary>
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide)
        {
            var lines = Lines;
            var p = CoordinateOf(inPoint);
            var location = new LocationIndexedLine(lines).Project(p);
            var c = location.GetCoordinate(lines);
            var segment = location.GetSegment(lines);
            outPoint.PutCoords(c.X, c.Y);
            distanceAlongCurve = LengthLocationMap.GetLength(lines, location) / (asRatio ? lines.Length : 1);
            distanceFromCurve = c.Distance(p);
            bRightSide = Orientation.Index(segment.P0, segment.P1, p) == OrientationIndex.Clockwise;
        }
    }

    public class PolylineClass : Polycurve, IPolyline
    {
        protected override NG.Geometry Make(Coordinate[] vertices) => vertices.Length < 2 ? base.Make(vertices) : Factory.CreateLineString(vertices);
    }

    public class PolygonClass : Polycurve, IPolygon
    {
        protected override Coordinate[] Vertices => G is NG.Polygon ? G.Coordinates.Take(G.NumPoints - 1).ToArray() : G.Coordinates;
        protected override NG.Geometry Make(Coordinate[] vertices) => vertices.Length < 3 ? base.Make(vertices) : Factory.CreatePolygon(vertices.Append(vertices[0]).ToArray());
    }
}
