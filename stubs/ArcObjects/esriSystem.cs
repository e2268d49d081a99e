// Stand-in of ArcObjects (ESRI.ArcGIS.esriSystem): only what the plug-in and the ArcMap stand-in call.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriUnits { esriUnknownUnits, esriInches, esriPoints, esriFeet, esriYards, esriMiles, esriNauticalMiles, esriMillimeters, esriCentimeters, esriMeters, esriKilometers, esriDecimalDegrees, esriDecimeters }
    public enum esriExtensionState { esriESEnabled = 1, esriESDisabled, esriESUnavailable }

    public interface IClone { IClone Clone(); }
    public interface IExtensionConfig { esriExtensionState State { get; set; } }
    public interface IExtensionManager { object FindExtension(object nameOrID); }
    public interface IExtensionManagerAdmin { void AddExtension(UID id, ref object initializationData); }

    public class UID { public string Value { get; set; } }

    /// <summary>The licence manager. No licence is to be had here: enabling an extension is always refused.</summary>
    public class ExtensionManager : IExtensionManager, IExtensionManagerAdmin
    {
        readonly Dictionary<string, Extension> extensions = new Dictionary<string, Extension>();

        /// <summary>
        /// The stub ignores initializationData and keeps a bare extension for any UID, where
        /// ArcObjects creates the class the UID names.
        /// </summary>
        public void AddExtension(UID id, ref object initializationData) => extensions[id.Value] = new Extension();
        /// <summary>
        /// A name string throws InvalidCastException here; ArcObjects also accepts names.
        /// </summary>
        public object FindExtension(object nameOrID) => extensions.TryGetValue(((UID)nameOrID).Value, out var e) ? e : null;

        class Extension : IExtensionConfig
        {
            esriExtensionState state = esriExtensionState.esriESUnavailable;
            public esriExtensionState State
            {
                get => state;
                set
                {
                    if (value == esriExtensionState.esriESEnabled)
                        throw new COMException("No licence is available for this extension.");
                    state = value;
                }
            }
        }
    }
}
