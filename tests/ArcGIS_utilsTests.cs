using System;
using System.IO;
using System.Runtime.InteropServices;
using ArcMap;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

// ArcGIS_utils' public calls as a library, on grid files in a folder of their own.
public class ArcGIS_utilsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own random folder, and
    /// Dispose deletes it recursively with all its grids.
    /// </summary>
    readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    public void Dispose() => Directory.Delete(folder, true);

    string GridFile(string name) => Path.Combine(folder, name + ".asc");

    IRaster Grid(string name, string cells)
    {
        File.WriteAllText(GridFile(name), "ncols 2\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 1\n" + cells + "\n");
        // OpenRasterDataset returns null when name.asc is missing; casting that null to IRaster
        // yields null rather than throwing.
        return (IRaster)((IRasterWorkspace)new RasterWorkspaceFactoryClass().OpenFromFile(folder, 0)).OpenRasterDataset(name);
    }

    [Fact]
    public void CreateFieldFromRasterTypesTheFieldByThePixelTypeAndReplacesIt()
    {
        var wells = new FeatureClass(esriGeometryType.esriGeometryPoint, new IGeometry[0]);
        var layer = new RasterLayer { Name = "dem" };
        // The cells "1 2" are both whole numbers, so the raster reads as PT_LONG and the field is
        // expected to be an integer.
        layer.CreateFromRaster(Grid("dem", "1 2"));
        ArcGIS_utils.CreateFieldFromRaster(layer, wells, "MAX");
        Assert.Equal(esriFieldType.esriFieldTypeInteger, wells.Fields.get_Field(wells.FindField("dem_MAX")).Type);
        layer.CreateFromRaster(Grid("dem", "1.5 2"));
        ArcGIS_utils.CreateFieldFromRaster(layer, wells, "MAX");
        Assert.Equal(esriFieldType.esriFieldTypeDouble, wells.Fields.get_Field(wells.FindField("dem_MAX")).Type);
        // There are still two fields after two calls, so the second call replaces dem_MAX instead
        // of adding another one.
        Assert.Equal(2, wells.Fields.FieldCount);
    }

    [Fact]
    public void DensifyPolyLineSplitsTheBoundaryIntoSegmentsOfTheLength()
    {
        using (var host = new MxApplication(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample"), null))
        {
            ILayer boundary = ArcGIS_utils.GetLayer(host.Map, "boundary");
            ArcGIS_utils.DensifyPolyLine(host, boundary, 10);
            // sides of 100 and 90
            var shape = ((IFeatureLayer)boundary).FeatureClass.Search(null, false).NextFeature().Shape;
            // The perimeter is 2 × (100 + 90) = 380; cut into pieces of 10, that gives 38
            // segments.
            Assert.Equal(38, ((ISegmentCollection)shape).SegmentCount);
        }
    }

    [Fact]
    public void RastersAreSavedAndMovedAsGridFiles()
    {
        IRaster temporary = Grid("temporary", "1 2");
        Assert.True(ArcGIS_utils.MakeRasterPermanent(temporary, folder, "saved"));
        Assert.Equal(File.ReadAllText(GridFile("temporary")), File.ReadAllText(GridFile("saved")));
        Grid("old", "3 4");
        // saved already exists at this point, so the move is expected to overwrite it and delete
        // the source grid.
        Assert.True(ArcGIS_utils.MoveRaster("old", folder, "saved"));
        Assert.False(File.Exists(GridFile("old")));
        Assert.EndsWith("3 4\n", File.ReadAllText(GridFile("saved")));
    }

    [Fact]
    public void TheSpatialAnalystLicenceIsRefused()
    {
        Assert.Throws<COMException>(() => ArcGIS_utils.CheckSpatialAnalystLicense());
    }
}
