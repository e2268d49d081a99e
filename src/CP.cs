/*
 * Computes, for point features on the focus map, the distance to a river line layer, the distance
 * onward to a boundary layer, and values read from a raster grid, then writes them into fields on
 * those features. The user picks the layers in the form's combo boxes, and the Calculate button
 * runs ProcessWells. ProcessWells calls ProcessPoint for each point. ProcessPoint chains
 * CalcRiverDist, CalcBoundaryDist and CalcTrans, and each of these also draws its result as map
 * graphics. The map comes from the application passed to the constructor. A one-cell pixel block
 * is created on the first grid read and then kept for every later read.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;

namespace AWAS{
	/// <summary>
	/// Summary description for CP.
	/// </summary>
	public class CP : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button cmdCalculate;
		private System.Windows.Forms.CheckBox chkUseShortestDist;
		private System.Windows.Forms.ComboBox cmbLineAttrib;
		private System.Windows.Forms.ComboBox cmbLine;
		private System.Windows.Forms.ComboBox cmbGrid;
		private System.Windows.Forms.ComboBox cmbBoundary;
		private System.Windows.Forms.ComboBox cmbRiver;
		private System.Windows.Forms.ComboBox cmbWell;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cmbRiverOverlay;
		private System.Windows.Forms.TextBox txtDensityMaxLength;
		private System.Windows.Forms.CheckBox chkDensify;
		private System.Windows.Forms.CheckBox chkRiverBetweenBoundary;
		private System.Windows.Forms.CheckBox cbDeleteGraphics;
		private ESRI.ArcGIS.Framework.IApplication m_appl;
		/// <summary>
		/// Set through the Map property, and also by the Appl setter from the document's focus map;
		/// every layer lookup in this form reads it.
		/// </summary>
		private ESRI.ArcGIS.Carto.IMap m_map;
		/// <summary>
		/// One-cell pixel block that CalcTrans creates on its first grid read and then reuses for
		/// every later read made by this form instance.
		/// </summary>
		private ESRI.ArcGIS.Geodatabase.IPixelBlock m_pixelBlock;
		private System.ComponentModel.Container components = null;
		public CP(ESRI.ArcGIS.Framework.IApplication pAppl)
		{
			// Appl is assigned before the controls are built, so Map is already set by the time
			// OnLoad fills the combo boxes from its layers.
			this.Appl = pAppl;
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds and places the controls and wires the events: Calculate runs ProcessWells, a
		/// change of line theme reloads the attribute list, and closing the form clears the
		/// application's current tool. The line theme and attribute combos start disabled, and the
		/// densify length box starts at "10".
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbLineAttrib = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbLine = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbGrid = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbBoundary = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbRiver = new System.Windows.Forms.ComboBox();
			this.chkUseShortestDist = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbWell = new System.Windows.Forms.ComboBox();
			this.cmdCalculate = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.cmbRiverOverlay = new System.Windows.Forms.ComboBox();
			this.cbDeleteGraphics = new System.Windows.Forms.CheckBox();
			this.txtDensityMaxLength = new System.Windows.Forms.TextBox();
			this.chkDensify = new System.Windows.Forms.CheckBox();
			this.chkRiverBetweenBoundary = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cmbLineAttrib);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.cmbLine);
			this.groupBox1.Location = new System.Drawing.Point(8, 408);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(256, 80);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Interpolate From Line Theme";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 7;
			this.label1.Text = "Attribute:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbLineAttrib
			// 
			this.cmbLineAttrib.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineAttrib.Enabled = false;
			this.cmbLineAttrib.Location = new System.Drawing.Point(72, 48);
			this.cmbLineAttrib.Name = "cmbLineAttrib";
			this.cmbLineAttrib.Size = new System.Drawing.Size(176, 21);
			this.cmbLineAttrib.TabIndex = 6;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 5;
			this.label2.Text = "Theme:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbLine
			// 
			this.cmbLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLine.Enabled = false;
			this.cmbLine.Location = new System.Drawing.Point(72, 21);
			this.cmbLine.Name = "cmbLine";
			this.cmbLine.Size = new System.Drawing.Size(176, 21);
			this.cmbLine.TabIndex = 4;
			this.cmbLine.SelectedIndexChanged += new System.EventHandler(this.cmbLine_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.cmbGrid);
			this.groupBox2.Location = new System.Drawing.Point(0, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(256, 56);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Calculate Transmissivity Using Grid";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 23);
			this.label3.TabIndex = 7;
			this.label3.Text = "Grid:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbGrid
			// 
			this.cmbGrid.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbGrid.Location = new System.Drawing.Point(72, 24);
			this.cmbGrid.Name = "cmbGrid";
			this.cmbGrid.Size = new System.Drawing.Size(176, 21);
			this.cmbGrid.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 23);
			this.label4.TabIndex = 11;
			this.label4.Text = "Boundary:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbBoundary
			// 
			this.cmbBoundary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBoundary.Location = new System.Drawing.Point(72, 88);
			this.cmbBoundary.Name = "cmbBoundary";
			this.cmbBoundary.Size = new System.Drawing.Size(176, 21);
			this.cmbBoundary.TabIndex = 10;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 64);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 23);
			this.label5.TabIndex = 9;
			this.label5.Text = "River:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbRiver
			// 
			this.cmbRiver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRiver.Location = new System.Drawing.Point(72, 64);
			this.cmbRiver.Name = "cmbRiver";
			this.cmbRiver.Size = new System.Drawing.Size(176, 21);
			this.cmbRiver.TabIndex = 8;
			// 
			// chkUseShortestDist
			// 
			this.chkUseShortestDist.Location = new System.Drawing.Point(8, 144);
			this.chkUseShortestDist.Name = "chkUseShortestDist";
			this.chkUseShortestDist.Size = new System.Drawing.Size(216, 24);
			this.chkUseShortestDist.TabIndex = 12;
			this.chkUseShortestDist.Text = "Use Shortest Distance to Boundary";
			this.chkUseShortestDist.CheckedChanged += new System.EventHandler(this.chkUseShortestDist_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Controls.Add(this.cmbWell);
			this.groupBox3.Controls.Add(this.cmdCalculate);
			this.groupBox3.Location = new System.Drawing.Point(8, 216);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(248, 72);
			this.groupBox3.TabIndex = 15;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Add To Point Theme";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(4, 16);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 23);
			this.label6.TabIndex = 17;
			this.label6.Text = "Points:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbWell
			// 
			this.cmbWell.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbWell.Location = new System.Drawing.Point(64, 16);
			this.cmbWell.Name = "cmbWell";
			this.cmbWell.Size = new System.Drawing.Size(176, 21);
			this.cmbWell.TabIndex = 16;
			// 
			// cmdCalculate
			// 
			this.cmdCalculate.Location = new System.Drawing.Point(84, 40);
			this.cmdCalculate.Name = "cmdCalculate";
			this.cmdCalculate.TabIndex = 15;
			this.cmdCalculate.Text = "Calculate";
			this.cmdCalculate.Click += new System.EventHandler(this.cmdCalculate_Click);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 112);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(56, 23);
			this.label7.TabIndex = 17;
			this.label7.Text = "River Overlay:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbRiverOverlay
			// 
			this.cmbRiverOverlay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRiverOverlay.Location = new System.Drawing.Point(72, 112);
			this.cmbRiverOverlay.Name = "cmbRiverOverlay";
			this.cmbRiverOverlay.Size = new System.Drawing.Size(176, 21);
			this.cmbRiverOverlay.TabIndex = 16;
			// 
			// cbDeleteGraphics
			// 
			this.cbDeleteGraphics.Location = new System.Drawing.Point(8, 192);
			this.cbDeleteGraphics.Name = "cbDeleteGraphics";
			this.cbDeleteGraphics.Size = new System.Drawing.Size(168, 24);
			this.cbDeleteGraphics.TabIndex = 18;
			this.cbDeleteGraphics.Text = "Delete Old Graphics";
			// 
			// txtDensityMaxLength
			// 
			this.txtDensityMaxLength.Location = new System.Drawing.Point(184, 304);
			this.txtDensityMaxLength.Name = "txtDensityMaxLength";
			this.txtDensityMaxLength.Size = new System.Drawing.Size(32, 20);
			this.txtDensityMaxLength.TabIndex = 19;
			this.txtDensityMaxLength.Text = "10";
			// 
			// chkDensify
			// 
			this.chkDensify.Location = new System.Drawing.Point(16, 296);
			this.chkDensify.Name = "chkDensify";
			this.chkDensify.Size = new System.Drawing.Size(160, 32);
			this.chkDensify.TabIndex = 20;
			this.chkDensify.Text = "Densify Boundary Segments to Length:";
			// 
			// chkRiverBetweenBoundary
			// 
			this.chkRiverBetweenBoundary.Location = new System.Drawing.Point(8, 168);
			this.chkRiverBetweenBoundary.Name = "chkRiverBetweenBoundary";
			this.chkRiverBetweenBoundary.Size = new System.Drawing.Size(216, 24);
			this.chkRiverBetweenBoundary.TabIndex = 21;
			this.chkRiverBetweenBoundary.Text = "Check for River Between Boundary.";
			// 
			// CP
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(264, 333);
			this.Controls.Add(this.chkRiverBetweenBoundary);
			this.Controls.Add(this.chkDensify);
			this.Controls.Add(this.txtDensityMaxLength);
			this.Controls.Add(this.cbDeleteGraphics);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.cmbRiverOverlay);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.chkUseShortestDist);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbBoundary);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmbRiver);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CP";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Transmissivity Calculator V2.0";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CP_Closing);
			this.Closed += new System.EventHandler(this.CP_Closed);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}		
		/// <summary>
		/// Setting this also replaces Map with the focus map of the application's document, which
		/// is cast to IMxDocument.
		/// </summary>
		public ESRI.ArcGIS.Framework.IApplication Appl{
			set{
				m_appl = value;
				this.Map = (m_appl.Document as IMxDocument).FocusMap;
			}
			get{
				return m_appl;
			}
		}
		public ESRI.ArcGIS.Carto.IMap Map{
			set{
				m_map = value;
			}
			get{
				return m_map;
			}
		}
		/// <summary>
		/// Stays null until CalcTrans first needs it; CalcTrans then creates a 1 by 1 block from
		/// band 0 of the chosen raster.
		/// </summary>
		public ESRI.ArcGIS.Geodatabase.IPixelBlock GridPixelBlock{
			get{
				return m_pixelBlock;
			}
			set{
				m_pixelBlock = value;
			}
		}
		private void cmdCalculate_Click(object sender, System.EventArgs e)
		{
			this.ProcessWells();
		}
		/// <summary>
		/// The combos must be filled before LoadLineAttribs runs, because it reads the selected
		/// line theme name.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			this.LoadCombos();
			this.LoadLineAttribs();
			base.OnLoad (e);
		}
		/// <summary>
		/// Index 0 of each list is always "&lt;ignore&gt;", and the later code checks for that text
		/// to skip a step. Polyline layers are offered as line, river, river overlay and boundary;
		/// polygon layers only as boundary; point layers only as wells; raster layers that are not
		/// group layers as grids.
		/// </summary>
		public void LoadCombos()
		{
			cmbLine.Items.Clear();
			cmbGrid.Items.Clear();
			cmbRiver.Items.Clear();
			cmbBoundary.Items.Clear();
			cmbWell.Items.Clear();

			cmbLine.Items.Add("<ignore>");
			cmbGrid.Items.Add("<ignore>");
			cmbRiver.Items.Add("<ignore>");
			cmbBoundary.Items.Add("<ignore>");
			cmbRiverOverlay.Items.Add("<ignore>");
			cmbWell.Items.Add("<ignore>");
			
			// Only layers reporting Valid are listed, so a layer with a broken data source never
			// shows up as a choice.
			for(int i = 0;i < Map.LayerCount;i++)
			{
				ESRI.ArcGIS.Carto.ILayer pLayer = Map.get_Layer(i);
				if(pLayer.Valid)
				{
					ESRI.ArcGIS.Carto.IFeatureLayer pFLayer = pLayer as IFeatureLayer;
					if(pFLayer != null)
					{
						if(pFLayer.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
						{
							cmbWell.Items.Add(pFLayer.Name);
						}
						else if(pFLayer.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
						{
							cmbBoundary.Items.Add(pFLayer.Name);
						}
						else if(pFLayer.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
						{
							cmbLine.Items.Add(pFLayer.Name);
							cmbRiver.Items.Add(pFLayer.Name);
							cmbRiverOverlay.Items.Add(pFLayer.Name);
							cmbBoundary.Items.Add(pFLayer.Name);
						}
					}
					else if((pLayer is ESRI.ArcGIS.Carto.IRasterLayer)&&(!(pLayer is ESRI.ArcGIS.Carto.IGroupLayer)))
					{
						cmbGrid.Items.Add(pLayer.Name);
					}
				}
			}
			// Every list holds "<ignore>", so these counts are at least 1 and each combo starts on
			// "<ignore>". Setting cmbLine's index also raises its SelectedIndexChanged handler.
			if(cmbLine.Items.Count > 0)
			{
				cmbLine.SelectedIndex = 0;
				cmbRiver.SelectedIndex = 0;
				cmbRiverOverlay.SelectedIndex = 0;
			}
			if(cmbGrid.Items.Count > 0)
			{
				cmbGrid.SelectedIndex = 0;
			}
			if(cmbBoundary.Items.Count > 0)
			{
				cmbBoundary.SelectedIndex = 0;
			}
			if(cmbWell.Items.Count > 0)
			{
				cmbWell.SelectedIndex = 0;
			}
		}
		private void cmbLine_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.LoadLineAttribs();
		}
		/// <summary>
		/// Fills cmbLineAttrib with the attributes of the layer named in cmbLine; both the change
		/// handler and OnLoad call it.
		/// </summary>
		private void LoadLineAttribs()
		{
			if(cmbLine.Text != "<ignore>" || cmbLine.Text != "")
			{
				ArcGIS_utils.LoadAttribs(Map,cmbLine.Text,cmbLineAttrib);//the map... the layer... the combobox
			}
		}
		/// <summary>
		/// Returns a table with the keys "rdist", "bdist", "trans" and "harm_trans". Any value that
		/// is not computed stays -1. The boundary distance and the grid values are computed only
		/// after a river point is found, because both are measured along the line from (x, y) to
		/// that river point.
		/// </summary>
		public System.Collections.IDictionary ProcessPoint(double x,double y)
		{
			// Runs on every call, so when ProcessWells handles many points the delete runs once
			// per point.
			if(cbDeleteGraphics.Checked)
			{
				ArcGIS_utils.DeleteGraphicsByName(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,"Graphic",true);
			}
			System.Collections.Hashtable rhash = new System.Collections.Hashtable();
			ESRI.ArcGIS.Geometry.IPoint pPoint = new ESRI.ArcGIS.Geometry.PointClass();
			pPoint.PutCoords(x,y);
			//add river distance
			double rdist = -1,bdist = -1,trans = -1,harm_trans = -1;
			// Both a river and a boundary layer must be chosen; otherwise all four results stay
			// -1.
			if(cmbRiver.Text != "<ignore>" && cmbBoundary.Text != "<ignore>")
			{
				ESRI.ArcGIS.Carto.ILayer pRiverLayer = ArcGIS_utils.GetLayer(Map,cmbRiver.Text);
				ESRI.ArcGIS.Carto.ILayer pBoundary = ArcGIS_utils.GetLayer(Map,cmbBoundary.Text);
				ESRI.ArcGIS.Geometry.ILine pClosestLine;
				rdist = CalcRiverDist(x,y,pRiverLayer as IFeatureLayer,pBoundary as IFeatureLayer,out pClosestLine);
				// CalcRiverDist always returns a new line, which stays empty when no river point
				// qualified, so emptiness here means no river distance was found.
				if(!pClosestLine.IsEmpty)
				{
					// The box is unchecked after densifying, so the boundary is densified only
					// once, for the first point processed, and not for every well. The text box
					// must hold an integer or Convert.ToInt32 throws.
					if(chkDensify.Checked)
					{
						MessageBox.Show("Densifying boundary.");
						ArcGIS_utils.DensifyPolyLine(Appl,pBoundary,System.Convert.ToInt32(this.txtDensityMaxLength.Text));
						chkDensify.Checked = false;
						MessageBox.Show("Done densifying boundary.");
					}
					ESRI.ArcGIS.Geometry.ILine pMirBline;
					bdist = CalcBoundaryDist(pClosestLine,pBoundary as IFeatureLayer,pRiverLayer as IFeatureLayer,out pMirBline);
					// The grid step needs only pClosestLine and not the boundary result, so it
					// runs even when CalcBoundaryDist returns -1.
					if(cmbGrid.Text != "<ignore>" && cmbGrid.Text != "")
					{
						CalcTrans(x,y,pClosestLine,out trans,out harm_trans);
					}
				}
			}

			rhash["rdist"] = rdist;
			rhash["bdist"] = bdist;
			rhash["trans"] = trans;
			rhash["harm_trans"] = harm_trans;
			return rhash;
		}
		/// <summary>
		/// Scans every river feature, with no spatial filter, for its nearest point to (x, y). A
		/// candidate is kept only when ArcGIS_utils.HasIntersection returns false for the segment
		/// from (x, y) to it against the boundary layer. The result is the smallest kept distance
		/// rounded to one decimal, or -1 if none is kept. pClosestLine runs from (x, y) to the
		/// river point and stays an empty line when none is kept.
		/// </summary>
		public double CalcRiverDist(double x, double y, ESRI.ArcGIS.Carto.IFeatureLayer pFLayer, ESRI.ArcGIS.Carto.IFeatureLayer pBndLayer, out ESRI.ArcGIS.Geometry.ILine pClosestLine)
		{
			ESRI.ArcGIS.Geodatabase.IFeatureCursor fc = pFLayer.FeatureClass.Search(null,false);
			ESRI.ArcGIS.Geodatabase.IFeature pFeat = fc.NextFeature();
			ESRI.ArcGIS.Geometry.IPoint pCPoint = new ESRI.ArcGIS.Geometry.PointClass();
			ESRI.ArcGIS.Geometry.IPoint pPoint = new ESRI.ArcGIS.Geometry.PointClass();
			pPoint.PutCoords(x,y);
			ESRI.ArcGIS.Geometry.IPoint pClosestPoint = null;
			double min_dist = double.PositiveInfinity;
			while(pFeat != null)
			{//find river segment closest to location point
				ESRI.ArcGIS.Geometry.ICurve pCurve = pFeat.Shape as ESRI.ArcGIS.Geometry.ICurve;
				double since = -1, dist = -1;
				bool rside = false;
				// Writes the nearest point on this curve into pCPoint, a single object reused for
				// every feature. This is why a new minimum is cloned rather than kept by
				// reference.
				pCurve.QueryPointAndDistance(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension,pPoint,true,pCPoint,ref since,ref dist,ref rside);
				//need to see if distubance area has a line that intersects pCPoint
				if(!ArcGIS_utils.HasIntersection(pPoint,pCPoint,pBndLayer))
				{
					ESRI.ArcGIS.Geometry.IProximityOperator pProx = pCPoint as ESRI.ArcGIS.Geometry.IProximityOperator;
					double d = pProx.ReturnDistance(pPoint);
					if(d < min_dist)
					{
						min_dist = d;
						ESRI.ArcGIS.esriSystem.IClone pIClone = pCPoint as ESRI.ArcGIS.esriSystem.IClone;
						pClosestPoint = pIClone.Clone() as ESRI.ArcGIS.Geometry.IPoint;
						
					}
				}
				pFeat = fc.NextFeature();
			}
			if(pPoint == null)
			{
				MessageBox.Show("Error in pPoint");
			}
			// The out line is created even when nothing is found, so callers can test IsEmpty
			// instead of null.
			pClosestLine = new ESRI.ArcGIS.Geometry.LineClass();
			if(pClosestPoint != null)
			{
				pClosestLine.PutCoords(pPoint,pClosestPoint);
				// Draws both points and the connecting line in yellow, then labels the line's
				// midpoint in red with the rounded distance, e.g. 123.456 becomes "123.5".
				ArcGIS_utils.PlaceGraphicPoint(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pPoint,255,255,0);
				ArcGIS_utils.PlaceGraphicPoint(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pClosestPoint,255,255,0);
				ArcGIS_utils.PlaceGraphicLine(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pClosestLine,255,255,0);
				ESRI.ArcGIS.Geometry.IPoint pMPoint = new ESRI.ArcGIS.Geometry.PointClass();
				pClosestLine.QueryPoint(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension,0.5,true,pMPoint);
				double len = System.Math.Round(min_dist,1);
				ArcGIS_utils.PlaceGraphicText(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pMPoint,len.ToString(),255,0,0);
				return len;
			}
			else
			{
				return -1;
			}
		}
		/// <summary>
		/// Measures from the well end of pRivLine (its FromPoint) to the boundary layer. When "Use
		/// Shortest Distance" is off, it measures along a ray from the well pointing directly away
		/// from the river point. When it is on, it uses the nearest boundary point, optionally
		/// rejecting points whose path crosses a river layer. It returns the distance rounded to
		/// one decimal, or -1 with a null line when nothing is found.
		/// </summary>
		public double CalcBoundaryDist(ESRI.ArcGIS.Geometry.ILine pRivLine,ESRI.ArcGIS.Carto.IFeatureLayer pFLayer,ESRI.ArcGIS.Carto.IFeatureLayer pRiverLayer, out ESRI.ArcGIS.Geometry.ILine pClosestLine)
		{
			//Create new Line
			ESRI.ArcGIS.Geometry.ILine pMIRBLine = new ESRI.ArcGIS.Geometry.LineClass();
			// Direction from the river point back to the well, scaled to unit length. For example,
			// a well at (0, 0) and a river point at (3, 4) give (-0.6, -0.8). If the two points
			// coincide, resLen is 0 and the division gives NaN.
			double dX = pRivLine.FromPoint.X - pRivLine.ToPoint.X;
            double dY = pRivLine.FromPoint.Y - pRivLine.ToPoint.Y;
            double resLen = System.Math.Sqrt(dX *dX + dY * dY);
            dX = dX / resLen;		
            dY = dY / resLen;
			ESRI.ArcGIS.Geometry.IPoint pPoint = new ESRI.ArcGIS.Geometry.PointClass();
			// Extends the ray 100000 map units past the well, so boundaries farther than that
			// along the ray are not found.
			pPoint.PutCoords(pRivLine.FromPoint.X + (dX * 100000),pRivLine.FromPoint.Y + (dY * 100000));
			pMIRBLine.PutCoords(pRivLine.FromPoint,pPoint);

			//create missing values variable and create new pointcollection.  pPointCollection is polyline
			ESRI.ArcGIS.Geometry.IPointCollection pPointCollection = new ESRI.ArcGIS.Geometry.PolylineClass();
			object Missing = System.Reflection.Missing.Value;
			pPointCollection.AddPoint(pMIRBLine.FromPoint, ref Missing, ref Missing);
			ESRI.ArcGIS.Geometry.IPoint pFPoint = pMIRBLine.FromPoint;
			pPointCollection.AddPoint(pMIRBLine.ToPoint, ref Missing, ref Missing);
			ESRI.ArcGIS.Geometry.IPolyline MIRBFLine = pPointCollection as ESRI.ArcGIS.Geometry.IPolyline;

			ESRI.ArcGIS.Geodatabase.IFeatureCursor fc;
			
			// In ray mode only boundary features that intersect the ray are fetched; in
			// shortest-distance mode every boundary feature is scanned.
			if(chkUseShortestDist.Checked == false)
			{//use the mirror bline to search for boundaries that actually intersect the MIRBLine.
				ESRI.ArcGIS.Geodatabase.ISpatialFilter sf = new ESRI.ArcGIS.Geodatabase.SpatialFilterClass();
				sf.Geometry = MIRBFLine; 
				sf.GeometryField = "SHAPE"; 
				sf.SpatialRel = ESRI.ArcGIS.Geodatabase.esriSpatialRelEnum.esriSpatialRelIntersects;

				fc = pFLayer.FeatureClass.Search(sf,false);
			}
			else
			{//use all boundaries when looking for shortest distance
				fc = pFLayer.FeatureClass.Search(null,false);
			}

			ESRI.ArcGIS.Geodatabase.IFeature pFeat = fc.NextFeature();
			ESRI.ArcGIS.Geometry.IPoint pCPoint = new ESRI.ArcGIS.Geometry.PointClass();
			ESRI.ArcGIS.Geometry.IPoint pClosestPoint = null;
			double min_dist = double.PositiveInfinity;
			while(pFeat != null)
			{
				ESRI.ArcGIS.Geometry.ITopologicalOperator pTopOp;
				ESRI.ArcGIS.Geometry.IPolycurve pPolycurve; 
				// Polygon boundaries are turned into their outline polylines so that the distance
				// and intersection tests work on edges rather than on filled areas.
				if(pFLayer.FeatureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
				{
					pTopOp = pFeat.ShapeCopy as ESRI.ArcGIS.Geometry.ITopologicalOperator;
					pPolycurve = pTopOp.Boundary as ESRI.ArcGIS.Geometry.IPolycurve;
				}
				else
				{
					pPolycurve = pFeat.ShapeCopy as ESRI.ArcGIS.Geometry.IPolycurve;
				}

				if(chkUseShortestDist.Checked == true)// use shortest distance from a boundary line to the pFPoint.
				{
					if(chkRiverBetweenBoundary.Checked == true)
					{//user to ensure the river runs between
						ESRI.ArcGIS.Geometry.ISegmentCollection pSegColl = pPolycurve as ESRI.ArcGIS.Geometry.ISegmentCollection;
						// Checks each boundary segment's nearest point to the well. A segment
						// becomes the new minimum only if it is closer and HasIntersection finds
						// no crossing between the well and that point on the river check layer.
						// The check layer is the river overlay if one is chosen, and otherwise the
						// river layer.
						for(int i = 0; i < pSegColl.SegmentCount;i++)
						{
							ESRI.ArcGIS.Geometry.IProximityOperator pProx = pSegColl.get_Segment(i) as ESRI.ArcGIS.Geometry.IProximityOperator;
							ESRI.ArcGIS.Geometry.IPoint pNearPoint = pProx.ReturnNearestPoint(pFPoint,ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension);
							double rdist = pProx.ReturnDistance(pFPoint); 
							ESRI.ArcGIS.Carto.IFeatureLayer pRiverCheckLayer = pRiverLayer;
							if(cmbRiverOverlay.Text != "<ignore>")
							{
								pRiverCheckLayer = ArcGIS_utils.GetLayer(Map,cmbRiverOverlay.Text) as ESRI.ArcGIS.Carto.IFeatureLayer;
							}
							if(pNearPoint != null)
							{
								ArcGIS_utils.PlaceGraphicPoint(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pCPoint,255,0,0);
								if((rdist < min_dist)  && !(ArcGIS_utils.HasIntersection(pFPoint,pNearPoint,pRiverCheckLayer)))
								{			
									min_dist = rdist;
									ESRI.ArcGIS.esriSystem.IClone pIClone = pNearPoint as ESRI.ArcGIS.esriSystem.IClone;
									pClosestPoint = pIClone.Clone() as ESRI.ArcGIS.Geometry.IPoint;
								}
							}
						}
					}
					else
					{//don't require a river intersection
						// Uses the nearest point on the whole feature shape, with no river
						// crossing check.
						double dbl_since = -1, dbl_dist = -1;
						bool bln_rside = false;
						ESRI.ArcGIS.Geometry.ICurve pCurve = pFeat.Shape as ESRI.ArcGIS.Geometry.ICurve;
						pCurve.QueryPointAndDistance(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension,pFPoint,true,pCPoint,ref dbl_since,ref dbl_dist,ref bln_rside);
						if((dbl_dist < min_dist))
						{			
							min_dist = dbl_dist;
							ESRI.ArcGIS.esriSystem.IClone pIClone = pCPoint as ESRI.ArcGIS.esriSystem.IClone;
							pClosestPoint = pIClone.Clone() as ESRI.ArcGIS.Geometry.IPoint;
						}
					}
				}
				else
				{
					// Simplify is applied before Intersect. Intersecting the boundary with the ray
					// as points gives every crossing, and the crossing nearest the well wins
					// across all features.
					pTopOp = pPolycurve as ESRI.ArcGIS.Geometry.ITopologicalOperator;
					pTopOp.Simplify();
					if(pTopOp.IsSimple == true)
					{
						ESRI.ArcGIS.Geometry.IPointCollection pPointCollection2 = pTopOp.Intersect(MIRBFLine,ESRI.ArcGIS.Geometry.esriGeometryDimension.esriGeometry0Dimension) as ESRI.ArcGIS.Geometry.IPointCollection;
						if(pPointCollection2 != null && pPointCollection2.PointCount > 0)
						{
							ESRI.ArcGIS.Geometry.IProximityOperator pProx = pPointCollection2 as ESRI.ArcGIS.Geometry.IProximityOperator;
							double bdist = pProx.ReturnDistance(pFPoint);
							if(bdist < min_dist)
							{
								min_dist = bdist;
								pCPoint = pProx.ReturnNearestPoint(pFPoint,ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension);
								ESRI.ArcGIS.esriSystem.IClone pIClone = pCPoint as ESRI.ArcGIS.esriSystem.IClone;
								pClosestPoint = pIClone.Clone() as ESRI.ArcGIS.Geometry.IPoint;
							}
						}
					}
				}
				pFeat = fc.NextFeature();
			}
			// Draws the boundary point and the line from the well to it in green, with the rounded
			// distance labelled at the line's midpoint.
			if(pClosestPoint != null)
			{//MIRBLine was set to = pMIRBLine and then pClosestPoint( result of nearest point) was added to end of the line
				ArcGIS_utils.PlaceGraphicPoint(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pClosestPoint,100,255,100);
				pClosestLine = new ESRI.ArcGIS.Geometry.LineClass();
				pClosestLine.PutCoords(pMIRBLine.FromPoint,pClosestPoint);
				ArcGIS_utils.PlaceGraphicLine(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pClosestLine,0,255,100);
				ESRI.ArcGIS.Geometry.IPoint pMPoint = new ESRI.ArcGIS.Geometry.PointClass();
				pClosestLine.QueryPoint(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension,0.5,true,pMPoint);
				ArcGIS_utils.PlaceGraphicText(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pMPoint,System.Math.Round(min_dist,1).ToString(),0,255,0);
			} 
			else
			{
				pClosestLine = null;
				min_dist = -1;
			}
			return System.Math.Round(min_dist,1);
		}
		/// <summary>
		/// Reads the grid value at (x, y) into trans, with negatives stored as -1. If trans is
		/// positive and the river line has length, it also samples the grid along the well-to-river
		/// line and stores the harmonic mean of the positive samples in harm_trans. It labels the
		/// point with whichever value applies, and always returns true.
		/// </summary>
		public bool CalcTrans(double x, double y, ESRI.ArcGIS.Geometry.ILine pRivLine, out double trans, out double harm_trans)
		{
			ESRI.ArcGIS.Geometry.IPoint pPoint = new ESRI.ArcGIS.Geometry.PointClass();
			harm_trans = -1;
			trans = -1;
			pPoint.PutCoords(x,y);
			ESRI.ArcGIS.Carto.IRasterLayer pRasterLayer = ArcGIS_utils.GetRasterLayerFromTOC(Map,cmbGrid.Text);
			
			ESRI.ArcGIS.Geodatabase.IRaster pRas = pRasterLayer.Raster;
			ESRI.ArcGIS.DataSourcesRaster.IRasterProps pRastProps = pRas as ESRI.ArcGIS.DataSourcesRaster.IRasterProps;
			ESRI.ArcGIS.Geometry.IEnvelope pEnv = pRastProps.Extent;
			double MinX,MaxX,MinY,MaxY,CWidth,CHeight;
			long NumCols,NumRows;
			MinX = pEnv.XMin;
			MaxX = pEnv.XMax;
			MinY = pEnv.YMin;
			MaxY = pEnv.YMax;
			NumCols = pRastProps.Width;
			NumRows = pRastProps.Height;
			// Cell size comes from the extent divided by the column and row counts. For example,
			// an extent 1000 wide with 40 columns gives cells 25 wide.
			CWidth = (MaxX - MinX) / NumCols;
			CHeight = (MaxY - MinY)/NumRows;
			ESRI.ArcGIS.Geodatabase.IPnt pBlockSize = new ESRI.ArcGIS.DataSourcesRaster.DblPntClass();
			pBlockSize.SetCoords(1,1);
			ESRI.ArcGIS.Geodatabase.IPnt pPixelPnt = new ESRI.ArcGIS.DataSourcesRaster.DblPntClass();
			// Converts map coordinates to pixel coordinates, with the row counted down from the
			// top edge. For example, MinX 1000, CWidth 25 and x 1050 give column 2.0.
			pPixelPnt.X = ((x - MinX)/CWidth);
			pPixelPnt.Y = (MaxY - y)/CHeight;

			ESRI.ArcGIS.DataSourcesRaster.IRasterBandCollection pRBCol;
			ESRI.ArcGIS.DataSourcesRaster.IRasterBand pRastBand;
			ESRI.ArcGIS.DataSourcesRaster.IRawPixels pPixels;
			if(this.GridPixelBlock == null)
			{
				pRBCol = pRas as ESRI.ArcGIS.DataSourcesRaster.IRasterBandCollection;
				pRastBand = pRBCol.Item(0);
				pPixels = pRastBand as ESRI.ArcGIS.DataSourcesRaster.IRawPixels;
				this.GridPixelBlock = pPixels.CreatePixelBlock(pBlockSize);
			}
			pRas.Read(pPixelPnt,GridPixelBlock);
			object val = GridPixelBlock.GetVal(0,0,0);
			if(val != null)
			{//assumes that all grids have a value for trans.
				trans = Convert.ToDouble(val);
				if(trans < 0)
				{
					trans = -1;
				}
				trans = System.Math.Round(trans,1);
			}
			double rivLen = pRivLine.Length;
			if(pRivLine != null && trans > 0 && rivLen > 0)
			{
				double temp = 0;
				// Sampling steps along the line as a fraction of its length, about one cell per
				// step. For example, CWidth 25 and rivLen 100 give inc 0.25, so reads happen at
				// ratios -0.25, 0, 0.25, 0.5 and 0.75, and the loop stops at 1.
				double inc = CWidth / rivLen;//length of cell
				double binc = -inc;
				ESRI.ArcGIS.Geometry.IPoint pTPoint = new ESRI.ArcGIS.Geometry.PointClass();
				int lcount = 0;
				while(binc < 1)//This gets applied to every grid in the river.
				{
					pRivLine.QueryPoint(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension,binc,true,pTPoint);
					pPixelPnt.X = ((pTPoint.X - MinX)/CWidth);
					pPixelPnt.Y = (MaxY - pTPoint.Y)/CHeight;
					pRas.Read(pPixelPnt,GridPixelBlock);
					val = GridPixelBlock.GetVal(0,0,0);
					if(val != null)
					{
						double tempval = Convert.ToDouble(val);
						if(tempval > 0)
						{
							//should only add a value if it is not < 0
							temp = temp + (1/tempval);
							lcount++;
						}
					}
					binc = binc + inc;
					// Shows the current sampling ratio on the application's status bar while the
					// loop runs.
					Appl.StatusBar.set_Message(0,"Lineloc = " + binc);
				}
				if(temp > 0)
				{
					harm_trans = System.Math.Round((lcount)/temp,1);
				}
				ArcGIS_utils.PlaceGraphicText(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pPoint,harm_trans.ToString(),0,0,0);
			}
			else
			{
				ArcGIS_utils.PlaceGraphicText(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pPoint,trans.ToString(),0,0,0);
			}
			return true;
		}
		/// <summary>
		/// Ensures the output fields exist, then processes the selected features of the chosen
		/// point layer, or every feature when nothing is selected. It writes each point's results
		/// back with Store. If the chosen name is "&lt;ignore&gt;" or not a feature layer, it
		/// returns without doing anything.
		/// </summary>
		public void ProcessWells()
		{
			ESRI.ArcGIS.Carto.ILayer pLayer = ArcGIS_utils.GetLayer(Map,cmbWell.Text);
			ESRI.ArcGIS.Carto.IFeatureLayer pFLayer = pLayer as ESRI.ArcGIS.Carto.IFeatureLayer;
			if(pFLayer != null)
			{
				this.AddWellFields(pFLayer);
			}
			else
			{
				return;
			}
			// Distances are multiplied by mconv before being stored. It is 1 when the map's
			// distance units are feet and 3.2808399 for any other unit; the grid values are stored
			// unscaled.
			double mconv = 1;
			if(Map.DistanceUnits == ESRI.ArcGIS.esriSystem.esriUnits.esriFeet)
			{
				mconv = 1;
			}
			else
			{
				MessageBox.Show("View units not set.  Defaulting to feet.");
				mconv = 3.2808399;
			}
			ESRI.ArcGIS.Carto.IFeatureSelection pFSel = pFLayer as ESRI.ArcGIS.Carto.IFeatureSelection;
			ISelectionSet pSSet = pFSel.SelectionSet;
			ESRI.ArcGIS.Geodatabase.ICursor pCursor;
			pSSet.Search(null,false,out pCursor);
			ESRI.ArcGIS.Geodatabase.IFeatureCursor pFeatureCursor = pCursor as ESRI.ArcGIS.Geodatabase.IFeatureCursor;
			ESRI.ArcGIS.Geodatabase.IFeature pFeat = pFeatureCursor.NextFeature();
			if(pFeat == null)
			{//if pFeat is null, i.e. there is nothing selected then use all points in the layer instead.
				pFeatureCursor = pFLayer.FeatureClass.Search(null,false);
				pFeat = pFeatureCursor.NextFeature();	
			}
			while(pFeat != null)
			{
				ESRI.ArcGIS.Geometry.IPoint pPoint = pFeat.ShapeCopy as ESRI.ArcGIS.Geometry.IPoint;
				ArcGIS_utils.PlaceGraphicPoint(Appl.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument,pPoint,0,0,255);
				System.Collections.IDictionary rhash = ProcessPoint(pPoint.X,pPoint.Y);
				int findex = pFeat.Fields.FindField("rdist");
				pFeat.set_Value(findex,(double)rhash["rdist"] * mconv);
				findex = pFeat.Fields.FindField("bdist");
				// When no boundary distance was found (value 0 or below), both bdist and totdist
				// are stored as -1. Otherwise totdist is the sum of the river and boundary
				// distances, scaled.
				if((double)rhash["bdist"] > 0)
				{
					pFeat.set_Value(findex,(double)rhash["bdist"] * mconv);
					findex = pFeat.Fields.FindField("totdist");
					pFeat.set_Value(findex,((double)rhash["rdist"]+(double)rhash["bdist"]) * mconv);
				}
				else
				{
					pFeat.set_Value(findex,-1);
					findex = pFeat.Fields.FindField("totdist");
					pFeat.set_Value(findex,-1);
				}
				findex = pFeat.Fields.FindField("trans");
				pFeat.set_Value(findex,(double)rhash["trans"]);
				findex = pFeat.Fields.FindField("harm_trans");
				pFeat.set_Value(findex,(double)rhash["harm_trans"]);
				pFeat.Store();
				pFeat = pFeatureCursor.NextFeature();
			}
		}
		/// <summary>
		/// Adds each of the five double fields (precision 10, scale 2) only when FindField returns
		/// -1 for it, so running the calculation again does not add duplicate fields.
		/// </summary>
		public void AddWellFields(ESRI.ArcGIS.Carto.IFeatureLayer pWellLayer)
		{
			ESRI.ArcGIS.Geodatabase.IFeatureClass pFClass = pWellLayer.FeatureClass;
			if(pFClass.Fields.FindField("rdist") == -1)
			{
				ESRI.ArcGIS.Geodatabase.IFieldEdit pFEdit = new ESRI.ArcGIS.Geodatabase.FieldClass();
				pFEdit.Name = "rdist";
				pFEdit.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
				pFEdit.Precision = 10;
				pFEdit.Length = 11;
				pFEdit.Scale = 2;
				pFClass.AddField(pFEdit);
			}
			if(pFClass.Fields.FindField("bdist") == -1)
			{
				ESRI.ArcGIS.Geodatabase.IFieldEdit pFEdit = new ESRI.ArcGIS.Geodatabase.FieldClass();
				pFEdit.Name = "bdist";
				pFEdit.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
				pFEdit.Precision = 10;
				pFEdit.Length = 11;
				pFEdit.Scale = 2;
				pFClass.AddField(pFEdit);
			}
			if(pFClass.Fields.FindField("totdist") == -1)
			{
				ESRI.ArcGIS.Geodatabase.IFieldEdit pFEdit = new ESRI.ArcGIS.Geodatabase.FieldClass();
				pFEdit.Name = "totdist";
				pFEdit.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
				pFEdit.Precision = 10;
				pFEdit.Length = 11;
				pFEdit.Scale = 2;
				pFClass.AddField(pFEdit);
			}
			if(pFClass.Fields.FindField("trans") == -1)
			{
				ESRI.ArcGIS.Geodatabase.IFieldEdit pFEdit = new ESRI.ArcGIS.Geodatabase.FieldClass();
				pFEdit.Name = "trans";
				pFEdit.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
				pFEdit.Precision = 10;
				pFEdit.Length = 11;
				pFEdit.Scale = 2;
				pFClass.AddField(pFEdit);
			}
			if(pFClass.Fields.FindField("harm_trans") == -1)
			{
				ESRI.ArcGIS.Geodatabase.IFieldEdit pFEdit = new ESRI.ArcGIS.Geodatabase.FieldClass();
				pFEdit.Name = "harm_trans";
				pFEdit.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble;
				pFEdit.Precision = 10;
				pFEdit.Length = 11;
				pFEdit.Scale = 2;
				pFClass.AddField(pFEdit);
			}
		}

		private void CP_Closed(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clears the application's current tool whenever this form closes.
		/// </summary>
		private void CP_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Appl.CurrentTool = null;
		}

		private void chkUseShortestDist_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
