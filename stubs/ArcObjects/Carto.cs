// Stand-in of ArcObjects (ESRI.ArcGIS.Carto): only what the plug-in and the ArcMap stand-in call.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase { esriViewGraphics = 8 }

    public interface ILayer { string Name { get; set; } bool Valid { get; } }
    public interface IFeatureLayer : ILayer { IFeatureClass FeatureClass { get; } }
    public interface IRasterLayer : ILayer { IRaster Raster { get; } void CreateFromRaster(IRaster raster); }
    public interface IGroupLayer : ILayer { }
    public interface IFeatureSelection { ISelectionSet SelectionSet { get; } }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
        void AddLayer(ILayer layer);
        esriUnits DistanceUnits { get; set; }
    }

    public interface IActiveView
    {
        IScreenDisplay ScreenDisplay { get; }
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
        void Refresh();
    }

    public interface IGraphicsContainer
    {
        void Reset();
        void AddElement(IElement element, int zorder);
        IElement Next();
        void DeleteElement(IElement element);
    }

    public interface IElement { IGeometry Geometry { get; set; } }
    public interface IElementProperties { string Name { get; set; } }
    public interface IFillShapeElement { IFillSymbol Symbol { get; set; } }
    public interface ILineElement { ISimpleLineSymbol Symbol { get; set; } }
    public interface IMarkerElement { ISimpleMarkerSymbol Symbol { get; set; } }
    public interface ITextElement { string Text { get; set; } ITextSymbol Symbol { get; set; } }

    public class Element : IElement, IElementProperties { public IGeometry Geometry { get; set; } public string Name { get; set; } }
    public class PolygonElement : Element, IFillShapeElement { public IFillSymbol Symbol { get; set; } }
    public class LineElement : Element, ILineElement { public ISimpleLineSymbol Symbol { get; set; } }
    public class MarkerElement : Element, IMarkerElement { public ISimpleMarkerSymbol Symbol { get; set; } }
    public class TextElement : Element, ITextElement { public string Text { get; set; } public ITextSymbol Symbol { get; set; } }

    public class FeatureLayer : IFeatureLayer, IFeatureSelection, ITable
    {
        public string Name { get; set; }
        public bool Valid => FeatureClass != null;
        public IFeatureClass FeatureClass { get; set; }
        public ISelectionSet SelectionSet { get; } = new SelectionSet();
        public IFields Fields => FeatureClass.Fields;
    }

    public class RasterLayer : IRasterLayer
    {
        public string Name { get; set; }
        public bool Valid => Raster != null;
        public IRaster Raster { get; private set; }
        public void CreateFromRaster(IRaster raster) => Raster = raster;
    }

    /// <summary>The one map: its layers, its graphics and the view that shows them; the host repaints on Refreshed.</summary>
    public class Map : IMap, IActiveView, IGraphicsContainer
    {
        readonly List<ILayer> layers = new List<ILayer>();
        public readonly List<IElement> Elements = new List<IElement>();
        int next;

        public event Action Refreshed;

        public int LayerCount => layers.Count;
        public ILayer get_Layer(int index) => layers[index];
        public void AddLayer(ILayer layer) => layers.Add(layer);
        public esriUnits DistanceUnits { get; set; }

        public IScreenDisplay ScreenDisplay { get; } = new ScreenDisplay();
        /// <summary>
        /// The phase, data and envelope are ignored, so every partial refresh repaints the whole
        /// view, whereas ArcObjects redraws only the given phase within the given envelope.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) => Refresh();
        public void Refresh() => Refreshed?.Invoke();

        public void Reset() => next = 0;
        public void AddElement(IElement element, int zorder) => Elements.Add(element);
        public IElement Next() => next < Elements.Count ? Elements[next++] : null;

        /// <summary>Removes the element; a walk with Next goes on at the element after it.</summary>
        public void DeleteElement(IElement element)
        {
            int index = Elements.IndexOf(element);
            if (index < 0) return;
            Elements.RemoveAt(index);
            if (index < next) next--;
        }
    }
}
