/*
 * Defines an ArcMap tool that hooks into a running ArcMap session and drives an AWAS.CP instance
 * from the map. COM registration adds the class to ArcMap's command category. OnCreate stores the
 * application. OnClick builds and shows a new CP. Each mouse-down is turned from screen pixels
 * into map coordinates and passed to ProcessPoint. Deactivate hides the CP. Calls must come in
 * that order, because the later handlers use fields that only the earlier ones set.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Utility.CATIDs;

using ESRI.ArcGIS.Utility.BaseClasses;

using AWAS;




namespace AWASCmd
{
    /// <summary>
    /// ArcMap tool that opens the transmissivity tools panel and passes clicked map points to it.
    /// </summary>
    [
    Guid("5D05A4BB-9885-49d8-9480-BB090DA77CEB"),
    ClassInterface(ClassInterfaceType.None)
    ]
    public sealed class AWASCmd : BaseTool
    {
        // Class members
        IApplication m_app = null;
      /// <summary>
      /// Replaced on every OnClick; OnMouseDown and Deactivate use it, so they rely on the tool
      /// having been clicked first.
      /// </summary>
      AWAS.CP m_pCP=null;

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        public static void RegisterFunction(Type t)
        {
            if (t != null)
            {
                // MxCommands.Register adds this CLSID to ArcMap's command component category so
                // ArcMap can find the tool; a null Type skips registration.
                MxCommands.Register(@"HKEY_CLASSES_ROOT\CLSID\{" + t.GUID.ToString() + "}");
            }
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
        public static void UnregisterFunction(Type t)
        {
            if (t != null)
            {
                // Mirrors RegisterFunction and removes the CLSID from the same category.
                MxCommands.Unregister(@"HKEY_CLASSES_ROOT\CLSID\{" + t.GUID.ToString() + "}");
            }
        }

        #endregion


        public AWASCmd()
        {
            m_pCP = null;

            m_category = "Northwind";
            m_caption = "Transmissivity Tools (No Spatial Analyst)";
            m_message = "Transmissivity Tools (No Spatial Analyst)";
            m_toolTip = "Adds fields to a point theme with transmissivity parameters like distance from point to river, boundary, and the transmissivity at the point.";
            m_name = "Transmissivity Tools";
            // The resource name must match the embedded bitmap's manifest name exactly; otherwise
            // GetManifestResourceStream returns null and building the Bitmap fails.
            m_bitmap = new Bitmap(this.GetType().Assembly.GetManifestResourceStream("AWASV2_noSA.icon.bmp"));
        }

        public override void OnCreate(object hook)
        {
            // Only an ArcMap (IMxApplication) hook is kept; any other host leaves m_app null.
            if (hook != null && hook is IMxApplication)
            {
                m_app = (IApplication)hook;
            }
        }

        public override void OnClick()
        {
            // A fresh instance is created on each click, so the previous one is no longer
            // referenced here.
            m_pCP = new AWAS.CP(m_app);
            m_pCP.Show();
        }

      public override void OnMouseDown(int Button, int Shift, int X, int Y)
      {
         IMxDocument pMxDoc = m_app.Document as IMxDocument;
         IActiveView av = pMxDoc.FocusMap as IActiveView;
         IPoint pPoint;
         // ToMapPoint uses the focus map's display transformation to turn pixel X,Y into map
         // units, which ProcessPoint then receives.
         pPoint = av.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
         m_pCP.ProcessPoint(pPoint.X, pPoint.Y);
         base.OnMouseDown (Button, Shift, X, Y);
      }

      public override bool Deactivate()
      {
          // The instance is hidden, not disposed, so it stays referenced until the next OnClick
          // replaces it.
          m_pCP.Hide();
          return base.Deactivate();
      }
    }

}
