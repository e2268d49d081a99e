// Stand-in of ArcObjects (ESRI.ArcGIS.ArcMapUI): only what the plug-in and the ArcMap stand-in call.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument : IDocument
    {
        IMap FocusMap { get; }
        IActiveView ActiveView { get; }
        void UpdateContents();
    }
}
