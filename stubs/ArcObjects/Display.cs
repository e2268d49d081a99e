// Stand-in of ArcObjects (ESRI.ArcGIS.Display): only what the plug-in and the ArcMap stand-in call.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleLineStyle { esriSLSSolid }
    public enum esriSimpleMarkerStyle { esriSMSCircle }

    public interface IColor { }
    public interface IRgbColor : IColor { int Red { get; set; } int Green { get; set; } int Blue { get; set; } bool UseWindowsDithering { get; set; } }
    public interface IFillSymbol { IColor Color { get; set; } }
    public interface ISimpleLineSymbol { double Width { get; set; } IColor Color { get; set; } esriSimpleLineStyle Style { get; set; } }
    public interface ISimpleMarkerSymbol { IColor Color { get; set; } esriSimpleMarkerStyle Style { get; set; } double Size { get; set; } }
    public interface ITextSymbol { IColor Color { get; set; } }
    public interface IScreenDisplay { IDisplayTransformation DisplayTransformation { get; } }
    public interface IDisplayTransformation { IPoint ToMapPoint(int x, int y); }

    public class RgbColor : IRgbColor { public int Red { get; set; } public int Green { get; set; } public int Blue { get; set; } public bool UseWindowsDithering { get; set; } }
    public class SimpleFillSymbol : IFillSymbol { public IColor Color { get; set; } }
    public class SimpleLineSymbol : ISimpleLineSymbol { public double Width { get; set; } public IColor Color { get; set; } public esriSimpleLineStyle Style { get; set; } }
    public class SimpleMarkerSymbol : ISimpleMarkerSymbol { public IColor Color { get; set; } public esriSimpleMarkerStyle Style { get; set; } public double Size { get; set; } }
    public class TextSymbol : ITextSymbol { public IColor Color { get; set; } }

    /// <summary>The map window's pixels: X0, Y0 are the map coordinates of pixel (0, 0), the top left,
    /// and Scale the map units a pixel; the host sets them when it fits the map to its window.</summary>
    public class ScreenDisplay : IScreenDisplay, IDisplayTransformation
    {
        public double X0, Y0, Scale = 1;

        public IDisplayTransformation DisplayTransformation => this;

        /// <summary>
        /// Scale is the same on both axes and there is no rotation, unlike a real display
        /// transformation, which can rotate the map.
        /// </summary>
        public IPoint ToMapPoint(int x, int y)
        {
            IPoint p = new PointClass();
            p.PutCoords(X0 + x * Scale, Y0 - y * Scale);
            return p;
        }
    }
}
