using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArcMap;
using AWAS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Utility.CATIDs;
using NetTopologySuite.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tool's jobs, run as the ArcMap stand-in joins it, on stubs/ArcMap/sample: rivers x = 0 and x = 100
// (y -10..60), boundary square x -20..80, y -20..70, creek y = 60 (x 20..50), wells (35,55) and (70,55),
// grid of 10-unit cells over x 0..40, y 40..60 whose top row is 100 200 400 50.
public class JobTests : IDisposable
{
    readonly MxApplication host = new MxApplication(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample"), "esriFeet");
    CP panel;

    public void Dispose()
    {
        // panel stays null in tests that never pick the tool.
        panel?.Dispose();
        host.Dispose();
    }

    // The tool button, as the user clicks it; the panel it opens.
    CP Pick()
    {
        // StatusStrip derives from ToolStrip, so it is skipped to reach the tool strip; the first
        // item on that strip is the tool's button.
        host.Controls.OfType<ToolStrip>().First(strip => !(strip is StatusStrip)).Items[0].PerformClick();
        // The panel is read from the tool's non-public field m_pCP, so renaming that field breaks
        // every test that picks the tool.
        return panel = (CP)typeof(AWASCmd.AWASCmd).GetField("m_pCP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Tool);
    }

    /// <summary>
    /// Searches all nested controls and takes the first match; a name that is not found throws.
    /// </summary>
    T Find<T>(string name) where T : Control => (T)panel.Controls.Find(name, true)[0];
    string[] Items(string list) => Find<ComboBox>(list).Items.Cast<string>().ToArray();
    string[] Texts() => host.Map.Elements.OfType<ITextElement>().Select(text => text.Text).ToArray();

    /// <summary>
    /// The arguments come in pairs: a combo box name, then the item to select in it.
    /// </summary>
    void Choose(params string[] listsAndItems)
    {
        for (int i = 0; i < listsAndItems.Length; i += 2)
            Find<ComboBox>(listsAndItems[i]).SelectedItem = listsAndItems[i + 1];
    }

    [Fact]
    public void InstallAddsAndRemovesTheToolsKey()
    {
        const string key = @"HKEY_CLASSES_ROOT\CLSID\{5d05a4bb-9885-49d8-9480-bb090da77ceb}";
        // Unregistering first means the later Contains check can only pass because of
        // RegisterFunction.
        AWASCmd.AWASCmd.UnregisterFunction(typeof(AWASCmd.AWASCmd));
        Assert.DoesNotContain(key, MxCommands.Keys);
        AWASCmd.AWASCmd.RegisterFunction(typeof(AWASCmd.AWASCmd));
        Assert.Contains(key, MxCommands.Keys);
    }

    [Fact]
    public void PickingTheToolOpensThePanelListingTheLayersByType()
    {
        Pick();
        Assert.True(panel.Visible);
        Assert.Equal("Transmissivity Calculator V2.0", panel.Text);
        // Each list starts with <ignore>; the river list leaves out boundary, which the boundary
        // list includes.
        Assert.Equal(new[] { "<ignore>", "wells" }, Items("cmbWell"));
        Assert.Equal(new[] { "<ignore>", "boundary", "creek", "river" }, Items("cmbBoundary"));
        Assert.Equal(new[] { "<ignore>", "creek", "river" }, Items("cmbRiver"));
        Assert.Equal(new[] { "<ignore>", "trans" }, Items("cmbGrid"));
    }

    [Fact]
    public void ClickingAPointDrawsTheRiverAndBoundaryDistancesAndTheTransmissivity()
    {
        Pick();
        Choose("cmbRiver", "river", "cmbBoundary", "boundary", "cmbGrid", "trans");
        var display = (ScreenDisplay)host.Map.ScreenDisplay;
        // With origin (0,100) and scale 1, the pixel (35,45) maps to (35, 100 − 45) = (35,55), the
        // first well.
        display.X0 = 0; display.Y0 = 100; display.Scale = 1;
        host.Tool.OnMouseDown(1, 0, 35, 45);
        // river line (35,55)-(0,55), mirror line to the boundary at x = 80, harmonic mean of 50 50 400 200 100
        Assert.Equal(new[] { "35", "45", "87" }, Texts());
        // There are eight graphics in all, three of them the texts above.
        Assert.Equal(8, host.Map.Elements.Count);
    }

    [Fact]
    public void TheRiverAndBoundaryRules()
    {
        host.Map.AddLayer(new FeatureLayer { Name = "faults", FeatureClass = new FeatureClass(esriGeometryType.esriGeometryPolyline,
            new[] { "LINESTRING (50 0, 50 90)", "LINESTRING (60 0, 60 90)" }.Select(line => Shape.Wrap(new WKTReader().Read(line)))) });
        Pick();
        // of two boundaries across the mirror line, the nearer is taken
        Choose("cmbRiver", "river", "cmbBoundary", "faults");
        // Both faults lie to the right of (35,55), away from the river at x = 0, at 15 and 25
        // units, so the one at x = 50 gives 15.
        Assert.Equal(15.0, panel.ProcessPoint(35, 55)["bdist"]);
        Choose("cmbRiver", "river", "cmbBoundary", "boundary");
        // the river at x = 100 is nearer to (70,55) but across the boundary at x = 80
        IDictionary values = panel.ProcessPoint(70, 55);
        // The river at x = 0 is 70 away and the boundary at x = 80 is 10 away.
        Assert.Equal(new object[] { 70.0, 10.0 }, new[] { values["rdist"], values["bdist"] });
        // the nearest boundary to (35,55) is the top, y = 70
        Find<CheckBox>("chkUseShortestDist").Checked = true;
        // The sides are 55 away on the left, 45 on the right, 75 below and 15 above, so the top
        // side wins.
        Assert.Equal(15.0, panel.ProcessPoint(35, 55)["bdist"]);
        // but the creek at y = 60 runs between: the right side, x = 80, is taken
        Find<CheckBox>("chkRiverBetweenBoundary").Checked = true;
        Choose("cmbRiverOverlay", "creek");
        Assert.Equal(45.0, panel.ProcessPoint(35, 55)["bdist"]);
    }

    [Fact]
    public void DeleteOldGraphicsLeavesOnlyTheLastClicksGraphics()
    {
        Pick();
        Choose("cmbRiver", "river", "cmbBoundary", "boundary");
        panel.ProcessPoint(70, 55);
        Find<CheckBox>("cbDeleteGraphics").Checked = true;
        panel.ProcessPoint(35, 55);
        Assert.Equal(new[] { "35", "45" }, Texts());
        // Seven graphics remain: the first click's graphics are gone, and with no grid chosen
        // there is no transmissivity text.
        Assert.Equal(7, host.Map.Elements.Count);
    }

    [Fact]
    public void WithNoRiverChosenAClickGivesMinusOneAndDrawsNothing()
    {
        Pick();
        Choose("cmbBoundary", "boundary", "cmbGrid", "trans");
        IDictionary values = panel.ProcessPoint(35, 55);
        // Each value that could not be computed comes back as -1.
        Assert.Equal(new object[] { -1.0, -1.0, -1.0, -1.0 }, new[] { values["rdist"], values["bdist"], values["trans"], values["harm_trans"] });
        Assert.Empty(host.Map.Elements);
    }

    [Fact]
    public void CalculateFillsTheFieldsOfTheSelectedPointsOrElseOfAll()
    {
        Pick();
        // with no point layer chosen there is nothing to fill
        Find<Button>("cmdCalculate").PerformClick();
        Choose("cmbRiver", "river", "cmbBoundary", "boundary", "cmbGrid", "trans", "cmbWell", "wells");
        var wells = (FeatureLayer)ArcGIS_utils.GetLayer(host.Map, "wells");
        var features = ((FeatureClass)wells.FeatureClass).Features;
        Func<IFeature, object[]> fields = feature => new[] { "rdist", "bdist", "totdist", "trans", "harm_trans" }
            .Select(name => feature.get_Value(wells.Fields.FindField(name))).ToArray();
        ((SelectionSet)wells.SelectionSet).Features.Add(features[1]);
        Find<Button>("cmdCalculate").PerformClick();
        Assert.Equal(new object[] { null, null, null, null, null }, fields(features[0]));
        // (70,55) is off the grid
        Assert.Equal(new object[] { 70.0, 10.0, 80.0, -1.0, -1.0 }, fields(features[1]));
        ((SelectionSet)wells.SelectionSet).Features.Clear();
        Find<Button>("cmdCalculate").PerformClick();
        // (35,55) lies in the top row's fourth cell, x 30..40, whose value is 50; totdist is 35 +
        // 45.
        Assert.Equal(new object[] { 35.0, 45.0, 80.0, 50.0, 87.0 }, fields(features[0]));
    }

    [Fact]
    public void PuttingTheToolDownHidesThePanelAndClosingThePanelClearsTheTool()
    {
        Pick();
        // Setting null as the current tool deactivates this tool, which is expected to hide the
        // panel.
        host.CurrentTool = null;
        Assert.False(panel.Visible);
        Pick();
        Assert.Same(host.Tool, host.CurrentTool);
        // Closing the panel is expected to clear the host's current tool.
        panel.Close();
        Assert.Null(host.CurrentTool);
    }
}
