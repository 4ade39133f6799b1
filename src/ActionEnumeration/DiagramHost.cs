using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The relationship-model panel: one view that the relationship models (BowTieDiagramBase
    /// and its subclasses) draw into. It builds the models an entity can be the root of, as menu
    /// items, draws the case-file-wide models, and passes a clicked node on as the selection.
    /// </summary>
    internal sealed class DiagramHost : UserControl, IEntitySelector
    {
        private static DiagramHost instance;
        private readonly GoView view;

        private DiagramHost()
        {
            view = new GoView { Dock = DockStyle.Fill, AllowDelete = false, AllowInsert = false, AllowLink = false, AllowEdit = false };
            Controls.Add(view);
            view.ObjectSingleClicked += OnObjectSingleClicked;
        }

        public static DiagramHost Instance
        {
            get
            {
                if (instance == null) instance = new DiagramHost();
                return instance;
            }
        }

        /// <summary>The drawing side of the panel, as the models and reports call it.</summary>
        public static DiagramHost ReportMethods
        {
            get { return Instance; }
        }

        public GoView DiagramView
        {
            get { return view; }
        }

        /// <summary>A node was picked; the sender is its entity.</summary>
        public event EventHandler EntitySelected;
        public event EventHandler SelectionChanged;
        /// <summary>A model was drawn and the panel wants to be shown.</summary>
        public event EventHandler FocusDiagramRequested;

        private Entity selectedEntity;

        private void OnObjectSingleClicked(object sender, GoObjectEventArgs e)
        {
            for (GoObject picked = e.GoObject; picked != null; picked = picked.Parent)
            {
                DiagramItem item = picked as DiagramItem;
                if (item == null || item.Entity == null) continue;
                selectedEntity = item.Entity;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                EntitySelected?.Invoke(item.Entity, EventArgs.Empty);
                return;
            }
        }

        /// <summary>The entity of the node picked last.</summary>
        public EntitySelectionContext GetCurrentSelectionContext()
        {
            EntitySelectionContext context = new EntitySelectionContext();
            if (selectedEntity != null && selectedEntity.IsPartOfCaseFileTree) context.Add(selectedEntity);
            return context;
        }

        #region Models

        /// <summary>The models that can be drawn for an entity of the given kind, rooted at it.</summary>
        private static IEnumerable<Func<BowTieDiagramBase>> GetModels(Entity entity)
        {
            if (entity is Operation operation)
            {
                yield return () => new OperationHazardsModel(operation);
                yield return () => new HazardThreatConsequenceModel(operation);
                yield return () => new JobTitlesForceDirectedModel(operation);
                yield return () => new OperationDiagram(operation);
            }
            else if (entity is Hazard hazard)
            {
                yield return () => new HazardActivitiesReport(hazard);
                yield return () => new HazardBrfCodesReport(hazard);
                yield return () => new HazardJobTitlesReport(hazard);
                yield return () => new HazardOperationsReport(hazard);
            }
            else if (entity is Threat threat)
            {
                yield return () => new ThreatDiagramNode(threat);
            }
            else if (entity is Consequence consequence)
            {
                yield return () => new ConsequenceOperationsReport(consequence);
            }
            else if (entity is JobTitle jobTitle)
            {
                yield return () => new JobTitleActivitiesReport(jobTitle);
                yield return () => new JobTitleControlsActivitiesOperationsHazardsReport(jobTitle);
                yield return () => new JobTitleControlsReport(jobTitle);
                yield return () => new JobTitleOperationsModel(jobTitle);
                yield return () => new JobTitleHazardsOperationsModel(jobTitle);
            }
            else if (entity is CaseFileContainer container)
            {
                yield return () => new CaseFileOperationsAndHazardsFullReport(container);
                yield return () => new CaseFileOperationsAndHazardsReducedReport(container);
                yield return () => new ActivitiesAndHazardsReport(container);
            }
        }

        /// <summary>
        /// One menu item per model the entity can be the root of; a click draws it here. With
        /// licensedOnly the models the case file's licence does not cover are left out, else they
        /// are shown disabled.
        /// </summary>
        public List<ToolStripMenuItem> ListItemsAvailableForDrawingRelationshipModel(Entity entity, bool licensedOnly)
        {
            List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
            if (entity == null) return items;
            foreach (Func<BowTieDiagramBase> create in GetModels(entity))
            {
                BowTieDiagramBase model = create();
                bool licensed = model.HasLicense(entity.OwningBowTieCaseFile);
                if (!licensed && licensedOnly) continue;
                ToolStripMenuItem item = new ToolStripMenuItem(model.Title) { ToolTipText = model.Description, Enabled = licensed };
                item.Click += (sender, e) => ShowModel(create);
                items.Add(item);
            }
            return items;
        }

        public List<ToolStripMenuItem> GetListForSelectedItem(Entity entity, bool licensedOnly)
        {
            return ListItemsAvailableForDrawingRelationshipModel(entity, licensedOnly);
        }

        /// <summary>Draws a model on a fresh document and asks for the panel to be shown.</summary>
        private void ShowModel(Func<BowTieDiagramBase> create)
        {
            view.Document = new GoDocument();
            selectedEntity = null;
            BowTieDiagramBase model = create();
            model.CaseFile = model.Root == null ? null : model.Root.OwningBowTieCaseFile;
            model.BuildDiagram();
            FitAndShow();
        }

        private void FitAndShow()
        {
            view.RescaleToFit();
            FocusDiagramRequested?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Case-file-wide models

        /// <summary>Every operation and every hazard of the case file, operations linked to their hazards.</summary>
        public void BuildOperationsAndHazardsFullDiagram()
        {
            LayoutOperationsAndHazards(true);
        }

        /// <summary>The operations and hazards that are linked to each other.</summary>
        public void BuildOperationsAndHazardsReducedDiagram()
        {
            LayoutOperationsAndHazards(false);
        }

        private void LayoutOperationsAndHazards(bool forceInclude)
        {
            BowTieCaseFile caseFile = Config.Inst.CurrentFile;
            if (caseFile == null) return;
            DiagramLayout.LinkOperations = true;
            DiagramLayout.OperationsUnderHazards = true;
            DiagramLayout.LinkHazards = true;
            DiagramLayout.LinkActivities = false;
            DiagramLayout.ForceInclude = forceInclude;
            DiagramLayout.ResetDiagram();
            DiagramLayout.LayoutCaseFile(view.Document, caseFile);
            FitAndShow();
        }

        /// <summary>The activities with the barriers and hazards they serve.</summary>
        public void ShowActivitiesAndHazards()
        {
            BowTieCaseFile caseFile = Config.Inst.CurrentFile;
            if (caseFile == null) return;
            DiagramLayout.LinkOperations = false;
            DiagramLayout.OperationsUnderHazards = false;
            DiagramLayout.LinkActivities = true;
            DiagramLayout.ActivityControls = true;
            DiagramLayout.LinkHazards = true;
            DiagramLayout.ForceInclude = false;
            DiagramLayout.ResetDiagram();
            DiagramLayout.LayoutCaseFile(view.Document, caseFile);
            FitAndShow();
        }

        #endregion
    }
}
