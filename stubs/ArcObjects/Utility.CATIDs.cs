// Stand-in of ArcObjects (ESRI.ArcGIS.Utility.CATIDs): only what the plug-in and the ArcMap stand-in call.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Utility.CATIDs
{
    /// <summary>ArcMap's command category: the registry keys of the commands that ArcMap shows.</summary>
    public static class MxCommands
    {
        public static readonly HashSet<string> Keys = new HashSet<string>();

        public static void Register(string key) => Keys.Add(key);
        public static void Unregister(string key) => Keys.Remove(key);
    }
}
