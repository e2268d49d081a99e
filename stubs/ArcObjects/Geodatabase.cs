// Stand-in of ArcObjects (ESRI.ArcGIS.Geodatabase): only what the plug-in and the ArcMap stand-in call.
// Feature classes, features, fields, cursors and selection sets are held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType { esriFieldTypeInteger = 1, esriFieldTypeDouble = 3, esriFieldTypeString = 4 }
    public enum esriSpatialRelEnum { esriSpatialRelIntersects = 1 }

    public interface IField { string Name { get; } esriFieldType Type { get; } }
    public interface IFields { int FieldCount { get; } IField get_Field(int index); int FindField(string name); }
    public interface ITable { IFields Fields { get; } }
    public interface IQueryFilter { }
    public interface ICursor { }
    public interface IFeatureCursor { IFeature NextFeature(); }
    public interface ISelectionSet { void Search(IQueryFilter filter, bool recycling, out ICursor cursor); }

    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new esriFieldType Type { get; set; }
        int Precision { set; }
        int Length { set; }
        int Scale { set; }
        string Name_2 { set; }
        esriFieldType Type_2 { set; }
        int Length_2 { set; }
        bool Required_2 { set; }
    }

    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface IFeature
    {
        IGeometry Shape { get; }
        IGeometry ShapeCopy { get; }
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        void Store();
    }

    public interface IFeatureClass
    {
        esriGeometryType ShapeType { get; }
        IFields Fields { get; }
        int FindField(string name);
        void AddField(IField field);
        void DeleteField(IField field);
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
    }

    public class FieldClass : IFieldEdit
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public int Precision { get; set; }
        public int Length { get; set; }
        public int Scale { get; set; }
        public bool Required { get; set; }
        public string Name_2 { set => Name = value; }
        public esriFieldType Type_2 { set => Type = value; }
        public int Length_2 { set => Length = value; }
        public bool Required_2 { set => Required = value; }
    }

    public class Fields : IFields
    {
        public readonly List<IField> List = new List<IField>();

        public int FieldCount => List.Count;
        public IField get_Field(int index) => List[index];
        public int FindField(string name) => List.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class SpatialFilterClass : ISpatialFilter
    {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    /// <summary>A feature: its shape and its values, kept by field, so that fields added later are there too.</summary>
    public class Feature : IFeature
    {
        readonly Dictionary<IField, object> values = new Dictionary<IField, object>();

        public Feature(IFields fields, IGeometry shape) { Fields = fields; Shape = shape; }

        public IGeometry Shape { get; }
        public IGeometry ShapeCopy => (IGeometry)((IClone)Shape).Clone();
        public IFields Fields { get; }
        /// <summary>
        /// A field with no value set gives null here, whereas ArcObjects gives DBNull.Value for a
        /// null field value.
        /// </summary>
        public object get_Value(int index) => values.TryGetValue(Fields.get_Field(index), out var value) ? value : null;
        public void set_Value(int index, object value) => values[Fields.get_Field(index)] = value;
        /// <summary>Values and shape are kept in memory as they are set: nothing is left to write.</summary>
        public void Store() { }
    }

    /// <summary>A feature class in memory, with an FID field numbering its features.</summary>
    public class FeatureClass : IFeatureClass
    {
        readonly Fields fields = new Fields();
        public readonly List<IFeature> Features = new List<IFeature>();

        public FeatureClass(esriGeometryType shapeType, IEnumerable<IGeometry> shapes)
        {
            ShapeType = shapeType;
            // Only an FID field is made, numbered from 0 in shape order; a feature class in
            // ArcObjects also lists its shape field among its fields, so none appears in Fields
            // here.
            fields.List.Add(new FieldClass { Name = "FID", Type = esriFieldType.esriFieldTypeInteger });
            foreach (var shape in shapes)
            {
                var feature = new Feature(fields, shape);
                feature.set_Value(0, Features.Count);
                Features.Add(feature);
            }
        }

        public esriGeometryType ShapeType { get; }
        public IFields Fields => fields;
        public int FindField(string name) => fields.FindField(name);
        public void AddField(IField field) => fields.List.Add(field);
        public void DeleteField(IField field) => fields.List.Remove(field);
        /// <summary>
        /// Recycling is ignored: each fetch gives the one object this class holds for that feature,
        /// so two cursors hand out the same objects, whereas a recycling cursor in ArcObjects
        /// refills a single object on every fetch.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling) => new FeatureCursor(Features, filter);
    }

    /// <summary>The features, of those given, whose shape intersects the spatial filter's geometry, or all of them.</summary>
    public class FeatureCursor : IFeatureCursor, ICursor
    {
        readonly IEnumerator<IFeature> features;

        public FeatureCursor(IEnumerable<IFeature> features, IQueryFilter filter)
        {
            var spatial = filter as ISpatialFilter;
            // SpatialRel and GeometryField are not read, and every spatial filter is applied as an
            // intersects test against each shape.
            this.features = features.Where(f => spatial == null || ((Shape)f.Shape).G.Intersects(((Shape)spatial.Geometry).G))
                .ToList().GetEnumerator();
        }

        public IFeature NextFeature() => features.MoveNext() ? features.Current : null;
    }

    public class SelectionSet : ISelectionSet
    {
        public readonly List<IFeature> Features = new List<IFeature>();

        public void Search(IQueryFilter filter, bool recycling, out ICursor cursor) => cursor = new FeatureCursor(Features, filter);
    }

    // Rasters: DataSourcesRaster implements these on ESRI ASCII grid files.
    public interface IPnt { double X { get; set; } double Y { get; set; } void SetCoords(double x, double y); }
    public interface IPixelBlock { object GetVal(int plane, int x, int y); }
    public interface IRaster { void Read(IPnt topLeft, IPixelBlock block); }
    public interface IWorkspace { }
    public interface IWorkspaceFactory { IWorkspace OpenFromFile(string fileName, int hWnd); }
    public interface IDataset { void Delete(); }
    public interface IRasterDataset { IDataset Copy(string name, IWorkspace workspace); }
    public interface ITemporaryDataset { IDataset MakePermanentAs(string name, IWorkspace workspace, string format); }
}
