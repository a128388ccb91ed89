/*
 * Shows the project's measures in a measure table above a second split. That split holds the
 * definition editors on top and the network object selection below. The three editors share one
 * panel, and ShowDefinition keeps at most one visible. Data supplies the measures without
 * collections, and WFDProject supplies the knowledge base, project, area divisions and network to
 * the child controls. Both setters, a new focused row and a changed measure type all call
 * ShowDefinition, which picks the editor and selection kind from the runtime type of the selected
 * definition. Changing the emission type of a source measure refilters the selectable objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    /// <summary>
    /// The measures of the project (not the measure collections): a table of the measures (new
    /// ones added in it, of a chosen type) and, for the measure in focus, its definition (rules of
    /// an ecological, source or emissions-on-plots measure) beside the network objects it applies
    /// to, chosen in a table or on the map.
    /// </summary>
    public class MeasureListView : UserControl, IWFDProjectView
    {
        private readonly MeasureTableControl measureTableControl;
        private readonly SplitContainer definitionSplitContainer;
        private readonly EcologicalMeasureDefinitionControl ecologicalMeasureDefinitionControl;
        private readonly SourceMeasureDefinitionControl sourceMeasureDefinitionControl;
        private readonly EmissionsOnPlotMeasureDefinitionControl emissionsOnPlotMeasureDefinitionControl;
        private readonly NetworkObjectSelectionControl networkObjectSelectionControl;
        private MeasuresTreeViewItem data;
        private IWFDProject wfdProject;

        public MeasureListView()
        {
            measureTableControl = new MeasureTableControl { Dock = DockStyle.Fill, AllowNew = true, AllowDelete = true };
            ecologicalMeasureDefinitionControl = new EcologicalMeasureDefinitionControl { Dock = DockStyle.Fill, Visible = false };
            sourceMeasureDefinitionControl = new SourceMeasureDefinitionControl { Dock = DockStyle.Fill, Visible = false };
            emissionsOnPlotMeasureDefinitionControl = new EmissionsOnPlotMeasureDefinitionControl { Dock = DockStyle.Fill, Visible = false };
            networkObjectSelectionControl = new NetworkObjectSelectionControl { Dock = DockStyle.Fill, Visible = false };

            // Horizontal orientation stacks the panels, so Panel1 is above Panel2.
            definitionSplitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            // All three editors fill the same panel; they stay visible only because ShowDefinition
            // hides every editor except the one for the selected kind.
            definitionSplitContainer.Panel1.Controls.Add(ecologicalMeasureDefinitionControl);
            definitionSplitContainer.Panel1.Controls.Add(sourceMeasureDefinitionControl);
            definitionSplitContainer.Panel1.Controls.Add(emissionsOnPlotMeasureDefinitionControl);
            definitionSplitContainer.Panel2.Controls.Add(networkObjectSelectionControl);

            var splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            splitContainer.Panel1.Controls.Add(measureTableControl);
            splitContainer.Panel2.Controls.Add(definitionSplitContainer);
            Controls.Add(splitContainer);

            measureTableControl.FocusedRowChanged += MeasureTableControlSelectionChanged;
            // A type change also re-reads SelectedDefinition, so the editor follows the new kind
            // of measure.
            measureTableControl.TypeChanged += MeasureTableControlSelectionChanged;
            sourceMeasureDefinitionControl.EmissionTypeChanged += SourceMeasureDefinitionControlEmissionTypeChanged;
        }

        public object Data
        {
            get { return data; }
            set
            {
                // The cast throws InvalidCastException for a value that is not a
                // MeasuresTreeViewItem; null empties the table.
                data = (MeasuresTreeViewItem) value;
                measureTableControl.Definitions = data != null ? data.MeasuresWithoutCollections : null;
                ShowDefinition(measureTableControl.SelectedDefinition);
            }
        }

        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set
            {
                wfdProject = value;
                ecologicalMeasureDefinitionControl.KnowledgeBaseModel = wfdProject != null ? wfdProject.KnowledgeBaseModel : null;
                sourceMeasureDefinitionControl.WFDProject = wfdProject;
                emissionsOnPlotMeasureDefinitionControl.AreaDivisions = wfdProject != null ? wfdProject.AreaDivisions : null;
                networkObjectSelectionControl.Network = wfdProject != null ? wfdProject.WFDNetwork : null;
                // Re-shows the selection because every editor and the object selection stay hidden
                // while there is no project.
                ShowDefinition(measureTableControl.SelectedDefinition);
            }
        }

        public Image Image
        {
            get { return Resources.wrenchCollection; }
            // The setter is ignored; the image is always the wrenchCollection resource.
            set { }
        }

        bool IView.Visible
        {
            get { return Visible; }
        }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        private void MeasureTableControlSelectionChanged(object sender, EventArgs e)
        {
            ShowDefinition(measureTableControl.SelectedDefinition);
        }

        private void SourceMeasureDefinitionControlEmissionTypeChanged(object sender, EventArgs e)
        {
            // Recomputes the filter from the edited source measure; measures that are neither
            // point nor diffuse give a null filter.
            networkObjectSelectionControl.SetEmissionTypeFilter(GetSourceEmissionType(sourceMeasureDefinitionControl.SourceMeasureDefinition));
        }

        /// <summary>
        /// Shows the editor of the kind of the measure, and the network objects it applies to.
        /// </summary>
        private void ShowDefinition(IMeasureDefinition measureDefinition)
        {
            var ecologicalMeasure = measureDefinition as EcologicalMeasureDefinition;
            var sourceMeasure = measureDefinition as ISourceMeasureDefinition;
            var emissionsOnPlotMeasure = measureDefinition as EmissionsOnPlotMeasureDefinition;

            // Without a project every editor is given null and hidden, even when a measure is
            // selected.
            ecologicalMeasureDefinitionControl.EcologicalMeasure = wfdProject != null ? ecologicalMeasure : null;
            ecologicalMeasureDefinitionControl.Visible = wfdProject != null && ecologicalMeasure != null;
            sourceMeasureDefinitionControl.SourceMeasureDefinition = wfdProject != null ? sourceMeasure : null;
            sourceMeasureDefinitionControl.Visible = wfdProject != null && sourceMeasure != null;
            emissionsOnPlotMeasureDefinitionControl.EmissionsOnPlotMeasure = wfdProject != null ? emissionsOnPlotMeasure : null;
            emissionsOnPlotMeasureDefinitionControl.Visible = wfdProject != null && emissionsOnPlotMeasure != null;

            var ruleMeasure = measureDefinition as IRuleMeasureDefinition;
            // Only rule measures get an object selection; otherwise the control is hidden and its
            // selection type and objects are cleared.
            if (wfdProject == null || ruleMeasure == null)
            {
                networkObjectSelectionControl.Visible = false;
                networkObjectSelectionControl.SetSelectionType(SelectionType.None, null);
                networkObjectSelectionControl.SelectedObjects = null;
                return;
            }

            // Ecological measures select surface water units (not ecotopes) and point source
            // measures select point sources. Every other rule measure, including emissions-on-plot
            // measures, gets DiffuseSources.
            var selectionType = ecologicalMeasure != null
                                    ? SelectionType.SurfaceWaterUnitsNonEcotopes
                                    : measureDefinition is PointSourceMeasureDefinition ? SelectionType.PointSources : SelectionType.DiffuseSources;
            networkObjectSelectionControl.SelectedObjects = ruleMeasure.SelectedObjects;
            // For non-source measures sourceMeasure is null, so the emission type filter is null.
            networkObjectSelectionControl.SetSelectionType(selectionType, GetSourceEmissionType(sourceMeasure));
            networkObjectSelectionControl.Visible = true;
        }

        private static DataObjects.Emissions.SourceEmissionType GetSourceEmissionType(ISourceMeasureDefinition sourceMeasureDefinition)
        {
            // Point sources are tested before diffuse sources; any other definition, or null,
            // gives null.
            var pointSourceMeasure = sourceMeasureDefinition as PointSourceMeasureDefinition;
            if (pointSourceMeasure != null)
            {
                return pointSourceMeasure.SourceEmissionType;
            }
            var diffuseSourceMeasure = sourceMeasureDefinition as DiffuseSourceMeasureDefinition;
            return diffuseSourceMeasure != null ? diffuseSourceMeasure.SourceEmissionType : null;
        }
    }
}
