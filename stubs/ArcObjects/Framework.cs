// Stand-in of ArcObjects (ESRI.ArcGIS.Framework): only what the plug-in and the ArcMap stand-in call.
namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }
    public interface IMxApplication { }
    public interface IStatusBar { void set_Message(int pane, string message); }

    public interface IApplication
    {
        IDocument Document { get; }
        IStatusBar StatusBar { get; }
        /// <summary>The tool that gets the clicks on the map; setting another one, or null, deactivates it.</summary>
        object CurrentTool { get; set; }
    }
}
