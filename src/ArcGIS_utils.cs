/*
 * Static ArcObjects helpers for an ArcMap add-in. They look up layers by name, add feature-class
 * fields typed after a raster's pixels, and test whether a two-point segment meets a layer's
 * features. They also draw and delete named graphics, fill a combo box with a layer's field names,
 * densify polyline features, enable the Spatial Analyst extension, and add, rename or save rasters
 * on disk. The helpers keep no state and take every map, document or layer they need as a
 * parameter. Every Place* method tags its element with the name "Graphic", so DeleteGraphicsByName
 * with that name removes them together.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;

using AWAS;

public class ArcGIS_utils
{
    /// <summary>
    /// Scans only the top-level layers by index and returns the first raster layer, not a group
    /// layer, whose name matches exactly (case-sensitive). Returns null when none matches.
    /// </summary>
    public static IRasterLayer GetRasterLayerFromTOC(IMap pMap, string rastername)
    {
        for (int layerIndex = 0; layerIndex < pMap.LayerCount; layerIndex++)
        {
            ILayer pLayer = pMap.get_Layer(layerIndex);
            if (pLayer is IRasterLayer)
            {
                if (pLayer is IGroupLayer == false && pLayer.Name == rastername)
                {
                    return pLayer as IRasterLayer;
                }
            }
        }
        return null;

    }


    /// <summary>
    /// Builds the field name with GetFieldName and drops any existing field of that name first, so
    /// its earlier values are lost. It then adds a field whose type follows the raster's pixel
    /// type. The method returns true whenever it finishes; ArcObjects failures surface as COM
    /// exceptions.
    /// </summary>
    public static bool CreateFieldFromRaster(IRasterLayer pRasterLayer, IFeatureClass pFeatureClass, string stat)
    {
        // Create a new field named after the raster layer and the statistic
        // The type of the attribute data is chosen from the raster data type

        string fieldname = GetFieldName(pRasterLayer.Name, stat);
        IFields pFeatureFields = pFeatureClass.Fields;
        IField pField;
        // FindField returns -1 when the class has no field with that name.
        int index = pFeatureClass.FindField(fieldname);
        if (index != -1)
        {
            pField = pFeatureFields.get_Field(index);
            pFeatureClass.DeleteField(pField);
        }

        // Need to create a field of the same data type as the raster

        IFieldEdit pEditField = new FieldClass();
        pEditField.Name_2 = fieldname;

        // Get the raster properties
        IRasterProps pRP = (pRasterLayer.Raster as IRasterProps);
        // 8-bit char pixels become a 20-character string field, float or double pixels a double
        // field, and all other pixel types an integer field. For example, an unsigned 8-bit layer
        // "soil" with stat "MEAN" yields a string field "soil_MEAN".
        if (pRP.PixelType == rstPixelType.PT_CHAR || pRP.PixelType == rstPixelType.PT_UCHAR)
        {
            pEditField.Type_2 = esriFieldType.esriFieldTypeString;
            pEditField.Length_2 = 20;
            pEditField.Required_2 = false;
        }
        else if (pRP.PixelType == rstPixelType.PT_FLOAT || pRP.PixelType == rstPixelType.PT_DOUBLE)
        {
            pEditField.Type_2 = esriFieldType.esriFieldTypeDouble;
            pEditField.Length_2 = 24;
            pEditField.Required_2 = false;
        }
        else
        {
            pEditField.Type_2 = esriFieldType.esriFieldTypeInteger;
            pEditField.Length_2 = 24;
            pEditField.Required_2 = false;
        }

        // The field was deleted above if present, so this check normally passes; it keeps a
        // duplicate name from reaching AddField.
        if (pFeatureClass.FindField(fieldname) == -1)
        {
            pFeatureClass.AddField(pEditField);
        }


        return (true);



    }

    public static string GetFieldName(string name, string stat)
    {
        // GetFieldName("dem", "MAX") returns "dem_MAX"
        name = name + "_" + stat;
        return name;



    }

    public static bool HasIntersection(IPoint p1, IPoint p2, IFeatureLayer pFLayer)
    {
        // Find whether a line segment between two points (p1,p2) intersects a feature class pFLayer
        // For ArcGIS Desktop, IRelationalOperator::Crosses(line) does not work if one of the vertices
        // of the segment touches the fetureclass boundary



         IPointCollection pPointColl = new PolylineClass();
         // Type.Missing fills AddPoint's optional before/after arguments, so each point is
         // appended at the end.
         object Missing = Type.Missing;
         pPointColl.AddPoint(p1, ref Missing, ref Missing);
         pPointColl.AddPoint(p2, ref Missing, ref Missing);
         IPolyline pPolyline = pPointColl as IPolyline;


        // Polygon layers are tested against polygon boundaries, so a segment lying entirely inside
        // one polygon, never touching its edge, counts as no intersection. Every other geometry
        // type uses a spatial query.
        if (pFLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
        {
            IFeatureCursor fcursor = pFLayer.FeatureClass.Search(null, false);
            IFeature f = fcursor.NextFeature();
            while (f != null)
            {
                // ShapeCopy gives a geometry that Boundary and Intersect can work on without
                // touching the stored feature's shape.
                ITopologicalOperator pTopoOp = f.ShapeCopy as ITopologicalOperator;



                IPolycurve pPoly = pTopoOp.Boundary as IPolycurve;





                pTopoOp = pPoly as ITopologicalOperator;





                // A 0-dimension intersect returns the points where the segment meets the boundary,
                // including an endpoint that only touches it.
                IPointCollection pCollection = pTopoOp.Intersect(pPolyline, esriGeometryDimension.esriGeometry0Dimension) as IPointCollection;





                if (pCollection != null && pCollection.PointCount > 0)



                {








                    // Stops at the first polygon hit without visiting the remaining features.
                    return true;

                }

                f = fcursor.NextFeature();
            }




            return false;



        }
        else
        {




            ISpatialFilter pSpatialFilter = new SpatialFilterClass();
            pSpatialFilter.Geometry = pPolyline;
            // The layer's geometry field is assumed to be named SHAPE.
            pSpatialFilter.GeometryField = "SHAPE";
            pSpatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

            // Search layer for features intersected by the line
            IFeatureCursor pFeatCursor = pFLayer.FeatureClass.Search(pSpatialFilter, false);



            // Only existence matters, so the first feature from the cursor decides the result.
            IFeature pFeat = pFeatCursor.NextFeature();
            if (pFeat != null)
                return true;
            else
                return false;




        }



    }


    //------------------------------------------------------------------------
    // GRAPHICS COMMANDS BELOW
    //------------------------------------------------------------------------

    public static void PlaceGraphicPoly(IMxDocument pMxDoc, IPolygon pPoly, int red, int green, int blue)
    {
        // Builds a polygon element filled with the given RGB colour and adds it to the active
        // view's graphics at z-order 0. Only the graphics phase is refreshed, so map layers are
        // not redrawn.
        IElement pElement = new PolygonElement() as IElement;
        IFillShapeElement pFillShapeElem = pElement as IFillShapeElement;

        pElement.Geometry = pPoly;
        IFillSymbol pSym = new SimpleFillSymbol() as IFillSymbol;
        pSym.Color = BuildRGB(red, green, blue);
        pFillShapeElem.Symbol = pSym;
        
        IElementProperties pProps = pFillShapeElem as IElementProperties;
        pProps.Name = "Graphic"; // Set a name for the graphic. Useful if you need to delete graphics

        IGraphicsContainer pGraphicsContainer = pMxDoc.ActiveView as IGraphicsContainer;
        pGraphicsContainer.Reset();
        pGraphicsContainer.AddElement(pElement, 0);
        pMxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
    }

    public static  void PlaceGraphicLine(IMxDocument pMxDoc, ILine pLine, int red, int green, int blue)
    {
        // An empty line draws nothing and leaves the map untouched.
        if (pLine.IsEmpty)
        {
            return;
        }

        ILineElement pLineElem = new LineElement() as ILineElement;

        IElement pElement = pLineElem as IElement;

        // Initialize a polyline to hold the line. Fill it with the end points
        IPointCollection pPC = new PolylineClass();
        object Missing = Type.Missing;
        pPC.AddPoint(pLine.FromPoint, ref Missing, ref Missing);
        pPC.AddPoint(pLine.ToPoint, ref Missing, ref Missing);

        pElement.Geometry = pPC as IGeometry;
        // Create a symbol to draw the line
        ISimpleLineSymbol pSym = new SimpleLineSymbol() as ISimpleLineSymbol;
        // Width is in points: a solid 1-point line in the given colour.
        pSym.Width = 1.0;
        pSym.Color = BuildRGB(red, green, blue);
        pSym.Style = esriSimpleLineStyle.esriSLSSolid;
        pLineElem.Symbol = pSym;

        // Finally, create the graphic and add to the map
        IElementProperties pProps = pLineElem as IElementProperties;
        pProps.Name = "Graphic"; // Set a name for the graphic. Useful if you need to delete graphics

        IGraphicsContainer pGraphicsContainer = pMxDoc.ActiveView as IGraphicsContainer;
        pGraphicsContainer.Reset();
        pGraphicsContainer.AddElement(pElement, 0);
        pMxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
    }

    public static void PlaceGraphicPoint(IMxDocument pMxDoc, IPoint pPt, int red, int green, int blue)
    {
        // Draws a 10-point circle marker at pPt in the given colour, added and refreshed like the
        // polygon graphic.
        IElement pElement = new  MarkerElement() as IElement;

        IMarkerElement pMarkerElem = pElement as IMarkerElement;
        pElement.Geometry = pPt; // Location of circle

        ISimpleMarkerSymbol pSym = new SimpleMarkerSymbol() as ISimpleMarkerSymbol;
        pSym.Color = BuildRGB(red, green, blue);
        pSym.Style = esriSimpleMarkerStyle.esriSMSCircle;
        pSym.Size = 10;

        pMarkerElem.Symbol = pSym;

        IElementProperties pProps = pMarkerElem as IElementProperties;
        pProps.Name = "Graphic"; // Set a name for the graphic. Useful if you need to delete graphics

        IGraphicsContainer pGraphicsContainer = pMxDoc.ActiveView as IGraphicsContainer;
        pGraphicsContainer.Reset();
        pGraphicsContainer.AddElement(pElement, 0);
        pMxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
    }

    public static void PlaceGraphicText(IMxDocument pMxDoc, IPoint pPt, string txt, int red, int green, int blue)
    {
        IElement pElement = new TextElement() as IElement;
        ITextElement pTxtElem = pElement as ITextElement;
        pTxtElem.Text = txt;
        pElement.Geometry = pPt; // Location of text

        // Only the colour is set; font and size keep the TextSymbol defaults.
        ITextSymbol pTxtSym = new TextSymbol();
        pTxtSym.Color = BuildRGB(red, green, blue);
        pTxtElem.Symbol = pTxtSym;

        IElementProperties pProps = pElement as IElementProperties;
        pProps.Name = "Graphic"; // Set a name for the graphic. Useful if you need to delete graphics

        IGraphicsContainer pGraphicsContainer = pMxDoc.ActiveView as IGraphicsContainer;
        pGraphicsContainer.Reset();
        pGraphicsContainer.AddElement(pElement, 0);
        pMxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
    }

    /// <summary>
    /// Walks all elements of the focus map's graphics container from Reset onwards and deletes each
    /// one whose name matches. bRefresh lets a caller delete in several batches and redraw once.
    /// </summary>
    public static void DeleteGraphicsByName(IMxDocument pMxDoc, string sElementName, bool bRefresh)
    {
        IGraphicsContainer pGC = pMxDoc.FocusMap as IGraphicsContainer;
        pGC.Reset();
        IElementProperties pEP = pGC.Next() as IElementProperties;

        while (pEP != null)
        {
            if (pEP.Name == sElementName)
            {
                IElement pEle = pEP as IElement;
                pGC.DeleteElement(pEle);
            }
            pEP = pGC.Next() as IElementProperties;
        }
        
        if (bRefresh)
        {
            pMxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
        }
    }

    /// <summary>
    /// Each component is expected in 0–255; for example, BuildRGB(255, 0, 0) gives pure red.
    /// </summary>
    public static IRgbColor BuildRGB(int lRed, int lGreen, int lBlue)
    {
        IRgbColor pRGB = new RgbColor() as IRgbColor;
        pRGB.Red = lRed;
        pRGB.Green = lGreen;
        pRGB.Blue = lBlue;
        pRGB.UseWindowsDithering = true;
        return (pRGB);
    }

    //------------------------------------
    // POPULATE LAYER / ATTRIBUTE COMBOBOX
    //------------------------------------

    public static void LoadAttribs(IMap pMap, string layerName, ComboBox cmb)
    {
        // "<ignore>" is always the first entry. An empty or "<ignore>" layer name returns with
        // only that entry and no selection set.
        cmb.Items.Clear();
        cmb.Items.Add("<ignore>");

        if (layerName == "" || layerName == "<ignore>")
        {
            return;
        }

        ILayer pLayer = GetLayer(pMap, layerName);
        if (pLayer == null)
        {
            MessageBox.Show("Failed to get layer " + cmb.Text);
        }
        else
        {
            // The layer must also expose ITable, as feature layers do, for its fields to be read.
            // Field names are appended in field order.
            ITable pTable = pLayer as ITable;
            for (int i = 0; i < pTable.Fields.FieldCount; i++)
            {
                cmb.Items.Add(pTable.Fields.get_Field(i).Name);
            }
        }
        // The list always holds "<ignore>" at this point, so index 0 (the "<ignore>" entry) is
        // selected.
        if (cmb.Items.Count > 0)
        {
            cmb.SelectedIndex = 0;
        }

    }

    /// <summary>
    /// Checks only top-level layers and returns the first whose name matches exactly, whatever its
    /// type, or null.
    /// </summary>
    public static ILayer GetLayer(IMap pMap, string layerName)
    {
        // given the name of a layer, return the layer
        // Can't figure out how to do this so resort to looping
        for (int layerIndex = 0; layerIndex < pMap.LayerCount; layerIndex++)
        {
            ILayer pLayer = pMap.get_Layer(layerIndex);
            if (pLayer.Name == layerName)
            {
                return pLayer;
            }
        }
        return null;
    }


    /// <summary>
    /// Rewrites every feature of the layer's class in place, with no selection or query filter.
    /// Each shape must be a polycurve (line or polygon).
    /// </summary>
    public static void DensifyPolyLine(IApplication pApp, ILayer pSelLayer, int dist)
    {

        IFeatureLayer pFLayer = pSelLayer as IFeatureLayer;
        IFeatureCursor pFeatCursor = pFLayer.FeatureClass.Search(null, false);
        IFeature pFeat = pFeatCursor.NextFeature();
        while (pFeat != null)
        {
            IPolycurve pPC = pFeat.Shape as IPolycurve;
            // dist is the largest allowed segment length, so a straight 1000-unit segment
            // densified with 100 becomes about 10 segments; the second argument, maximum
            // deviation, is 0.
            pPC.Densify(dist, 0);
            // Store writes the densified shape straight back to the feature class.
            pFeat.Store();
            pFeat = pFeatCursor.NextFeature();
        }
    }

    /// <summary>
    /// Registers the Spatial Analyst extension by its ProgID with a new extension manager and then
    /// switches its state to enabled.
    /// </summary>
    public static void  CheckSpatialAnalystLicense()
    {
        UID pUID = new UID();
        pUID.Value = "esriCore.SAExtension.1";
        object obj =null;
        IExtensionManagerAdmin pExMgrAdmin = new ExtensionManager() as IExtensionManagerAdmin;
        pExMgrAdmin.AddExtension (pUID, ref obj);
        IExtensionManager pExMgr = pExMgrAdmin as IExtensionManager;
        IExtensionConfig pExConfig = pExMgr.FindExtension(pUID) as IExtensionConfig;
        pExConfig.State = esriExtensionState.esriESEnabled;
    }


    public static bool AddRaster(IDocument pDoc, IRaster pRaster, string name)
    {
        IRasterLayer pRLayer = new RasterLayer() as IRasterLayer;
        // The new layer wraps the given raster; the layer name comes from the name argument.
        pRLayer.CreateFromRaster(pRaster);

        // Determine name for the displayed raster for the raster layer
        if (name.Length==0)
        {
            IRasterBandCollection pRasColl = pRaster as IRasterBandCollection;
            IRasterBand pRasBand = pRasColl.Item(0);
            IRasterDataset pRasDataset = pRasBand.RasterDataset;
        }

        pRLayer.Name = name;
        // Add raster layer to TOC
        IMap pMap = (pDoc as IMxDocument).FocusMap;
        IActiveView pView = (pDoc as IMxDocument).ActiveView;
        // After adding the layer, both the map view and the table of contents are refreshed so it
        // appears at once.
        pMap.AddLayer(pRLayer);
        pView.Refresh();
        (pDoc as IMxDocument).UpdateContents();

        return (true);
    }

    /// <summary>
    /// Works inside outputDir: any dataset already named newname is deleted, then oldname is copied
    /// to newname and oldname is deleted, which amounts to a rename. Returns false only when Copy
    /// returns null.
    /// </summary>
    public static bool MoveRaster(string oldname, string outputDir, string newname)
    {
        // Move a raster on disk w/o raster layer
        // Grid must be moved only after raster is removed from TOC
        // The grid workspace does not allow you to specify the path for the saved file.
        // It saves the file relative to the temporary workspace   
        // We can get around this by opening the workspace at the save directory path.

        IWorkspaceFactory pWF = new RasterWorkspaceFactoryClass();
        IRasterWorkspace pRasterWorkspace = pWF.OpenFromFile(outputDir, 0) as IRasterWorkspace;

        // The target name is cleared first so the Copy below does not collide with an existing
        // dataset.
        IRasterDataset pRD = pRasterWorkspace.OpenRasterDataset(newname);
        if (pRD == null)
        {
            MessageBox.Show("OpenRasterDataset failed");
        }
        else
        {
            (pRD as IDataset).Delete();
        }

        pRD = pRasterWorkspace.OpenRasterDataset(oldname);
        if (pRD == null)
        {
            MessageBox.Show("OpenRasterDataset failed");
        }
        else
        {
            IDataset pDS = pRD.Copy(newname, pRasterWorkspace as IWorkspace);
            if (pDS == null)
            {
                MessageBox.Show("MoveRaster: Copy failed for " + oldname + " to " + newname);
                return (false);
            }
            (pRD as IDataset).Delete();
        }


        return (true);
    }

    /// <summary>
    /// Saves the dataset behind the raster's first band as a GRID named newname in outputDir. Any
    /// existing dataset of that name is replaced. Returns false when the save fails.
    /// </summary>
    public static bool MakeRasterPermanent(IRaster pRS, string outputDir, string newname)
    {
        IWorkspaceFactory pWF = new RasterWorkspaceFactoryClass();
        IRasterWorkspace pRasterWorkspace = pWF.OpenFromFile(outputDir, 0) as IRasterWorkspace;

        // Get the temporary file used in raster layer
        IRasterBandCollection pRasColl = pRS as IRasterBandCollection;
        IRasterBand pRasBand = pRasColl.Item(0);
        IRasterDataset pRD = pRasBand.RasterDataset;
        IDataset pDS = pRD as IDataset;


        // Delete the file on disk if it exists
        IRasterDataset pRasDS;
        try
        {
            pRasDS = pRasterWorkspace.OpenRasterDataset(newname);
            if (pRasDS != null)
            {
                (pRasDS as IDataset).Delete();
            }
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            // OK
        }


        IDataset pDSS = null;
        try
        {
            ITemporaryDataset pTDS = pDS as ITemporaryDataset;
            // ITemporaryDataset.MakePermanentAs writes the temporary raster into the workspace
            // under the new name in GRID format.
            pDSS = pTDS.MakePermanentAs(newname, pRasterWorkspace as IWorkspace, "GRID");
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            MessageBox.Show("Failed to save " + newname);
        }

        // pDSS stays null when MakePermanentAs threw, which is the failure case reported to the
        // caller.
        if (pDSS == null)
        {
            return (false);
        }

        return (true);
    }
}
