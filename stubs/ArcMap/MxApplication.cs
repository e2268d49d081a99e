// Stand-in of ArcMap, the host program of the plug-in; it does the host's part and no more.
// Started as: mono ArcMap.exe <data folder> [esriUnits name, such as esriFeet]
// It loads each *.wkt file of the folder (one WKT geometry a line) as a feature layer and each *.asc file
// (ESRI ASCII grid) as a raster layer into one map, registers the tool and shows it as a button, passes it
// the clicks on the map and, when the window closes, prints the point layers' attribute tables.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Utility.BaseClasses;
using ESRI.ArcGIS.Utility.CATIDs;
using NetTopologySuite.IO;
using NG = NetTopologySuite.Geometries;

namespace ArcMap
{
    public class MxApplication : Form, IApplication, IMxApplication, IMxDocument, IStatusBar
    {
        public readonly Map Map = new Map();
        public readonly BaseTool Tool;
        readonly NG.Envelope extent = new NG.Envelope();
        readonly PictureBox view = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.White };
        readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        object currentTool;

        [STAThread]
        static void Main(string[] args)
        {
            var application = new MxApplication(args[0], args.Length > 1 ? args[1] : null);
            Application.Run(application);
            application.PrintPointLayers(Console.Out);
        }

        public MxApplication(string folder, string units)
        {
            Text = "ArcMap - " + folder;
            ClientSize = new Size(800, 600);
            foreach (var file in Directory.GetFiles(folder, "*.wkt").OrderBy(f => f))
            {
                var shapes = File.ReadAllLines(file).Where(line => line.Trim() != "").Select(line => Shape.Wrap(new WKTReader().Read(line))).ToList();
                shapes.ForEach(shape => extent.ExpandToInclude(shape.G.EnvelopeInternal));
                var type = shapes[0] is PointClass ? esriGeometryType.esriGeometryPoint
                    : shapes[0] is PolygonClass ? esriGeometryType.esriGeometryPolygon : esriGeometryType.esriGeometryPolyline;
                Map.AddLayer(new FeatureLayer { Name = Path.GetFileNameWithoutExtension(file), FeatureClass = new FeatureClass(type, shapes) });
            }
            var grids = new RasterWorkspaceFactoryClass().OpenFromFile(folder, 0) as IRasterWorkspace;
            foreach (var file in Directory.GetFiles(folder, "*.asc").OrderBy(f => f))
            {
                var layer = new RasterLayer { Name = Path.GetFileNameWithoutExtension(file) };
                layer.CreateFromRaster(grids.OpenRasterDataset(layer.Name) as IRaster);
                var e = ((IRasterProps)layer.Raster).Extent;
                extent.ExpandToInclude(new NG.Envelope(e.XMin, e.XMax, e.YMin, e.YMax));
                Map.AddLayer(layer);
            }
            if (units != null) Map.DistanceUnits = (esriUnits)Enum.Parse(typeof(esriUnits), units);

            // The installer's part (regasm), then ArcMap's: only a registered tool is shown.
            AWASCmd.AWASCmd.RegisterFunction(typeof(AWASCmd.AWASCmd));
            var tools = new ToolStrip();
            if (MxCommands.Keys.Contains(@"HKEY_CLASSES_ROOT\CLSID\{" + typeof(AWASCmd.AWASCmd).GUID + "}"))
            {
                Tool = new AWASCmd.AWASCmd();
                Tool.OnCreate(this);
                tools.Items.Add(new ToolStripButton(Tool.Caption, Tool.Bitmap, (s, e) => { CurrentTool = Tool; Tool.OnClick(); }) { ToolTipText = Tool.Tooltip });
            }
            var bar = new StatusStrip();
            bar.Items.Add(status);
            Controls.Add(view);
            Controls.Add(tools);
            Controls.Add(bar);
            view.Paint += (s, e) => Draw(e.Graphics);
            view.Resize += (s, e) => Fit();
            // Only button presses reach the tool; ArcMap also passes mouse moves, button releases
            // and key presses to the current tool's OnMouseMove, OnMouseUp and OnKeyDown.
            view.MouseDown += (s, e) => (currentTool as BaseTool)?.OnMouseDown(
                e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : 4, (int)ModifierKeys >> 16, e.X, e.Y);
            Map.Refreshed += view.Invalidate;
            Fit();
        }

        public IDocument Document => this;
        public IStatusBar StatusBar => this;
        public IMap FocusMap => Map;
        public IActiveView ActiveView => Map;
        /// <summary>
        /// This only repaints the map; in ArcMap, UpdateContents redraws the table of contents,
        /// which has no counterpart here.
        /// </summary>
        public void UpdateContents() => view.Invalidate();
        /// <summary>
        /// The pane is ignored, so every message lands in the one status label, whereas ArcMap's
        /// status bar writes each pane separately.
        /// </summary>
        public void set_Message(int pane, string message) => status.Text = message;

        /// <summary>The tool that gets the clicks on the map; the one it replaces, or null, deactivates it.</summary>
        public object CurrentTool
        {
            get => currentTool;
            set
            {
                if (value != currentTool) (currentTool as BaseTool)?.Deactivate();
                currentTool = value;
            }
        }

        /// <summary>Each point layer's attribute table, as ArcMap shows it.</summary>
        public void PrintPointLayers(TextWriter output)
        {
            for (int i = 0; i < Map.LayerCount; i++)
            {
                var layer = Map.get_Layer(i) as FeatureLayer;
                if (layer?.FeatureClass.ShapeType != esriGeometryType.esriGeometryPoint) continue;
                var fields = Enumerable.Range(0, layer.Fields.FieldCount);
                output.WriteLine(layer.Name);
                output.WriteLine(string.Join("\t", fields.Select(f => layer.Fields.get_Field(f).Name)));
                foreach (var feature in ((FeatureClass)layer.FeatureClass).Features)
                    output.WriteLine(string.Join("\t", fields.Select(f => feature.get_Value(f) ?? "<Null>")));
            }
        }

        /// <summary>Fits the layers' extent into the window.</summary>
        void Fit()
        {
            var display = (ScreenDisplay)Map.ScreenDisplay;
            display.Scale = 1.1 * Math.Max(extent.Width / Math.Max(view.Width, 1), extent.Height / Math.Max(view.Height, 1));
            display.X0 = extent.Centre.X - view.Width / 2.0 * display.Scale;
            display.Y0 = extent.Centre.Y + view.Height / 2.0 * display.Scale;
        }

        PointF Pixel(double x, double y)
        {
            var display = (ScreenDisplay)Map.ScreenDisplay;
            return new PointF((float)((x - display.X0) / display.Scale), (float)((display.Y0 - y) / display.Scale));
        }

        void Draw(Graphics g)
        {
            var layers = Enumerable.Range(0, Map.LayerCount).Select(Map.get_Layer).ToList();
            // Each grid is shaded from pale to blue by its own value range, with no renderer;
            // ArcMap draws a raster layer through the layer's renderer.
            foreach (var grid in layers.OfType<RasterLayer>().Select(l => (RasterDataset)l.Raster))
            {
                var values = grid.Cells.Cast<double>().Where(v => v != grid.NoData).ToList();
                double low = values.Min(), range = values.Max() - low + 1e-9;
                float size = (float)(grid.CellSize / ((ScreenDisplay)Map.ScreenDisplay).Scale);
                for (int row = 0; row < grid.Height; row++)
                    for (int col = 0; col < grid.Width; col++)
                    {
                        if (grid.Cells[row, col] == grid.NoData) continue;
                        int shade = 240 - (int)(100 * (grid.Cells[row, col] - low) / range);
                        var corner = Pixel(grid.XMin + col * grid.CellSize, grid.YMin + (grid.Height - row) * grid.CellSize);
                        using (var brush = new SolidBrush(Color.FromArgb(shade, shade, 255)))
                            g.FillRectangle(brush, corner.X, corner.Y, size, size);
                    }
            }
            // Every feature is drawn in gray whatever its layer, and polygons, whether features or
            // polygon elements, only by their outline; ArcMap draws each layer through its
            // renderer and fills polygons.
            foreach (var layer in layers.OfType<FeatureLayer>())
                foreach (var feature in ((FeatureClass)layer.FeatureClass).Features)
                    Draw(g, ((Shape)feature.Shape).G, Color.Gray, 6);
            foreach (var element in Map.Elements)
            {
                var rgb = (IRgbColor)(element is ITextElement t ? t.Symbol.Color : element is ILineElement l ? l.Symbol.Color
                    : element is IMarkerElement m ? m.Symbol.Color : ((IFillShapeElement)element).Symbol.Color);
                var color = Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
                var geometry = ((Shape)element.Geometry).G;
                if (geometry.IsEmpty) continue;
                if (element is ITextElement text)
                    using (var brush = new SolidBrush(color))
                        g.DrawString(text.Text, Font, brush, Pixel(geometry.Coordinate.X, geometry.Coordinate.Y));
                else
                    Draw(g, geometry, color, element is IMarkerElement marker ? (float)marker.Symbol.Size : 6);
            }
        }

        void Draw(Graphics g, NG.Geometry geometry, Color color, float size)
        {
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                var part = geometry.GetGeometryN(i);
                if (part.IsEmpty) continue;
                if (part is NG.Polygon) Draw(g, part.Boundary, color, size);
                else if (part is NG.Point)
                {
                    var p = Pixel(part.Coordinate.X, part.Coordinate.Y);
                    using (var brush = new SolidBrush(color))
                        g.FillEllipse(brush, p.X - size / 2, p.Y - size / 2, size, size);
                }
                else
                    using (var pen = new Pen(color, 2))
                        g.DrawLines(pen, part.Coordinates.Select(c => Pixel(c.X, c.Y)).ToArray());
            }
        }
    }
}
