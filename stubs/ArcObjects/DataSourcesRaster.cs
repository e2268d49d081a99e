// Stand-in of ArcObjects (ESRI.ArcGIS.DataSourcesRaster): only what the plug-in and the ArcMap stand-in call.
// A raster workspace is a folder; a raster dataset in it is an ESRI ASCII grid file, name.asc.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public enum rstPixelType { PT_UCHAR = 3, PT_CHAR = 4, PT_LONG = 8, PT_FLOAT = 9, PT_DOUBLE = 10 }

    public interface IRasterProps { IEnvelope Extent { get; } int Width { get; } int Height { get; } rstPixelType PixelType { get; } }
    public interface IRasterBand { IRasterDataset RasterDataset { get; } }
    public interface IRasterBandCollection { IRasterBand Item(int index); }
    public interface IRawPixels { IPixelBlock CreatePixelBlock(IPnt size); }
    public interface IRasterWorkspace { IRasterDataset OpenRasterDataset(string name); }

    public class DblPntClass : IPnt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public void SetCoords(double x, double y) { X = x; Y = y; }
    }

    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new RasterWorkspace(fileName);
    }

    public class RasterWorkspace : IWorkspace, IRasterWorkspace
    {
        readonly string folder;

        public RasterWorkspace(string folder) { this.folder = folder; }

        public string PathOf(string name) => Path.Combine(folder, name + ".asc");
        /// <summary>The grid name.asc, or null when there is none.</summary>
        public IRasterDataset OpenRasterDataset(string name) => File.Exists(PathOf(name)) ? new RasterDataset(PathOf(name)) : null;
    }

    /// <summary>An ESRI ASCII grid file, read whole: the dataset, its raster and its one band.
    /// Its pixel type is PT_LONG when every cell is written as a whole number, else PT_FLOAT.</summary>
    public class RasterDataset : IRasterDataset, IDataset, ITemporaryDataset, IRaster, IRasterProps, IRasterBandCollection, IRasterBand, IRawPixels
    {
        public readonly string FileName;
        public readonly double XMin, YMin, CellSize, NoData = double.NaN;
        /// <summary>The cell values by row, the top row first, then by column.</summary>
        public readonly double[,] Cells;

        public RasterDataset(string fileName)
        {
            FileName = fileName;
            var words = File.ReadAllText(fileName).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var header = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            for (; char.IsLetter(words[i][0]); i += 2)
                header[words[i]] = double.Parse(words[i + 1], CultureInfo.InvariantCulture);
            Width = (int)header["ncols"];
            Height = (int)header["nrows"];
            CellSize = header["cellsize"];
            XMin = header.TryGetValue("xllcorner", out var x) ? x : header["xllcenter"] - CellSize / 2;
            YMin = header.TryGetValue("yllcorner", out var y) ? y : header["yllcenter"] - CellSize / 2;
            if (header.TryGetValue("nodata_value", out var noData)) NoData = noData;
            Cells = new double[Height, Width];
            for (int row = 0; row < Height; row++)
                for (int col = 0; col < Width; col++, i++)
                    Cells[row, col] = double.Parse(words[i], CultureInfo.InvariantCulture);
            PixelType = words.Skip(i - Width * Height).Any(w => w.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) ? rstPixelType.PT_FLOAT : rstPixelType.PT_LONG;
        }

        public int Width { get; }
        public int Height { get; }
        public rstPixelType PixelType { get; }
        public IEnvelope Extent => new EnvelopeClass { XMin = XMin, XMax = XMin + Width * CellSize, YMin = YMin, YMax = YMin + Height * CellSize };
        public IRasterBand Item(int index) => this;
        IRasterDataset IRasterBand.RasterDataset => this;
        public IPixelBlock CreatePixelBlock(IPnt size) => new PixelBlock((int)size.X, (int)size.Y);

        /// <summary>Fills the block with the cells from the pixel topLeft on: null for NoData or outside the grid.</summary>
        public void Read(IPnt topLeft, IPixelBlock block)
        {
            var values = ((PixelBlock)block).Values;
            int col0 = (int)Math.Floor(topLeft.X), row0 = (int)Math.Floor(topLeft.Y);
            for (int c = 0; c < values.GetLength(0); c++)
                for (int r = 0; r < values.GetLength(1); r++)
                {
                    int col = col0 + c, row = row0 + r;
                    bool inside = col >= 0 && col < Width && row >= 0 && row < Height;
                    values[c, r] = inside && Cells[row, col] != NoData ? (object)Cells[row, col] : null;
                }
        }

        public IDataset Copy(string name, IWorkspace workspace)
        {
            var copy = ((RasterWorkspace)workspace).PathOf(name);
            File.Copy(FileName, copy, true);
            return new RasterDataset(copy);
        }

        /// <summary>Saved as an ASCII grid whatever the format asked.</summary>
        public IDataset MakePermanentAs(string name, IWorkspace workspace, string format) => Copy(name, workspace);
        public void Delete() => File.Delete(FileName);
    }

    public class PixelBlock : IPixelBlock
    {
        /// <summary>The values by column, then by row.</summary>
        public readonly object[,] Values;

        public PixelBlock(int width, int height) { Values = new object[width, height]; }

        public object GetVal(int plane, int x, int y) => Values[x, y];
    }
}
