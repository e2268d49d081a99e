// Stand-in of ArcObjects (ESRI.ArcGIS.Utility.BaseClasses): only what the plug-in and the ArcMap stand-in call.
using System.Drawing;

namespace ESRI.ArcGIS.Utility.BaseClasses
{
    /// <summary>An ArcMap tool: the host shows it as a button from its caption and bitmap and calls it back.</summary>
    public abstract class BaseTool
    {
        protected string m_category, m_caption, m_message, m_toolTip, m_name;
        protected Bitmap m_bitmap;

        public string Caption => m_caption;
        public string Tooltip => m_toolTip;
        public Bitmap Bitmap => m_bitmap;

        public virtual void OnCreate(object hook) { }
        public virtual void OnClick() { }
        public virtual void OnMouseDown(int button, int shift, int x, int y) { }
        public virtual bool Deactivate() => true;
    }
}
