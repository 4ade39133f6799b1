/*
 * Runs the report chosen in a report list window and manages a favorites list through a
 * right-click menu. The list view in use depends on the selected tab, and a runnable row carries
 * its report Type in its Tag. A section-based type goes to configuration. A plug-in type is
 * created by reflection and run against the current case file, and while it runs it can ask this
 * form to pick hazards. The menu's items are re-evaluated each time it opens; adding, removing or
 * clearing favorites rebuilds the favorites tree and saves the names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tordaza;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Pop up to choose which report
    /// </summary>
    internal sealed partial class IncidentForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies the items into a base-typed list, skipping any whose IsNullValue is set; empty
        /// input gives an empty list, never null.
        /// </summary>
        private static IList<Entity> ToEntityList<T>(IEnumerable<T> items) where T : Entity
        {
            List<Entity> entities = new List<Entity>();
            foreach (T item in items)
            {
                if (!item.IsNullValue)
                    entities.Add(item);
            }
            return entities;
        }

        /// <summary>
        /// Flattens every incident's diagrams and keeps those whose methodology the licenses allow;
        /// with only a Bscat license, only Bscat diagrams remain.
        /// </summary>
        private static List<IncidentDiagram> GetIncidentDiagrams(IEnumerable<Incident> incidents, BowTieCaseFile.LicenseEnum[] licenses)
        {
            ICollection<IncidentDiagram.MethodologyTypes> methodologies = GetMethodologyTypes(licenses);
            return incidents
                .SelectMany(incident => incident.IncidentDiagrams)
                .Where(diagram => methodologies.Contains(diagram.MethodologyType))
                .ToList();
        }

        /// <summary>
        /// Chooses the methodologies allowed by the licenses in one of two ways.
        /// </summary>
        private static ICollection<IncidentDiagram.MethodologyTypes> GetMethodologyTypes(IEnumerable<BowTieCaseFile.LicenseEnum> licenses)
        {
            BowTieCaseFile.LicenseEnum otherLicenses = BowTieCaseFile.LicenseEnum.Bscat | BowTieCaseFile.LicenseEnum.Tripod | BowTieCaseFile.LicenseEnum.Bfa | BowTieCaseFile.LicenseEnum.Rca | BowTieCaseFile.LicenseEnum.TopSetRca;
            // The test runs on each license value on its own. For {IncidentXP, Bscat} given as two
            // values, the first value passes, so all six types are returned. For the single value
            // IncidentXP|Tripod it fails, because Tripod is set in that same value.
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.IncidentXP) && (license & otherLicenses) == 0))
            {
                return new[]
                {
                    IncidentDiagram.MethodologyTypes.Bfa,
                    IncidentDiagram.MethodologyTypes.Bscat,
                    IncidentDiagram.MethodologyTypes.Rca,
                    IncidentDiagram.MethodologyTypes.TopSetRca,
                    IncidentDiagram.MethodologyTypes.Timeline,
                    IncidentDiagram.MethodologyTypes.Tripod
                };
            }

            // Fallback: each flag found in any license adds one methodology, with IncidentXP
            // adding Timeline. IncidentXP|Tripod gives {Tripod, Timeline}, and no licenses give an
            // empty list, which filters out every diagram.
            List<IncidentDiagram.MethodologyTypes> methodologies = new List<IncidentDiagram.MethodologyTypes>();
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.Bfa)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.Bfa);
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.Bscat)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.Bscat);
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.Rca)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.Rca);
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.TopSetRca)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.TopSetRca);
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.Tripod)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.Tripod);
            if (licenses.Any(license => license.HasFlag(BowTieCaseFile.LicenseEnum.IncidentXP)))
                methodologies.Add(IncidentDiagram.MethodologyTypes.Timeline);
            return methodologies;
        }

        /// <summary>
        /// Run is enabled only when the first selected row has a Tag, so rows without a report type
        /// can never be run; exceptions are only written to the console.
        /// </summary>
        private void UpdateRunButtonState(object sender, EventArgs e)
        {
            try
            {
                ClvListView clv = GetActiveListView();
                if (clv == null) return;

                okButton.Enabled = clv.SelectedItems.Count > 0 && clv.SelectedItems[0].Tag != null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Only a right click on a row with a Tag opens the menu. contextItem is set before Show
        /// because OnContextMenuOpening and the menu click handlers read it.
        /// </summary>
        private void OnListMouseDown(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Right != e.Button) return;
            ClvListView clvListView = GetActiveListView();
            if (clvListView == null) return;
            ClvSubItem itemSub = clvListView.GetItemUnderMouse();
            if (itemSub == null || itemSub.Item == null) return;
            ClvItem item = itemSub.Item;
            if (item.Tag == null) return;
            contextItem = item;
            contextMenu.Show(clvListView, new Point(e.X, e.Y));
        }
        /// <summary>
        /// Repeats the enabled check, so a click runs only under the same rule that
        /// UpdateRunButtonState applies.
        /// </summary>
        private void OnRunButtonClick(object sender, EventArgs e)
        {
            if (okButton.Enabled) RunSelectedReport(sender, e);
        }
        private void RunSelectedReport(object sender, EventArgs e)
        {
            ClvListView clv = GetActiveListView();

            if (clv == null) return;

            // If no tagged row is selected, pendingReportType keeps the value it already held, and
            // that earlier type is the one run below.
            if (clv.SelectedItems.Count > 0 && clv.SelectedItems[0].Tag != null)
            {
                ClvItem item = clv.SelectedItems[0];
                pendingReportType = (Type) item.Tag;
            }
            if (pendingReportType != null)
            {
                // Subclasses of BowTieReportSectionBase go to configuration, other IReport
                // implementers run as plug-ins, and any other type does nothing.
                if (pendingReportType.IsSubclassOf(typeof(BowTieReportSectionBase)))
                {
                    ConfigureReport();
                }
                else if (typeof(IReport).IsAssignableFrom(pendingReportType))
                {
                    RunPluginReport(pendingReportType);
                }
            }
        }

        /// <summary>
        /// Creates the plug-in through its parameterless constructor. It listens for selection
        /// requests only for the duration of Run, and the finally block unsubscribes and restores
        /// the cursor even when Run throws.
        /// </summary>
        private void RunPluginReport(Type pluginForm)
        {
            IReport report = (IReport)Activator.CreateInstance(pluginForm);
            report.IReportRequestSelection += OnReportRequestSelection;
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // With no current file the name falls back to the untitled text; otherwise
                // C:\data\plant.btf becomes "plant".
                string fileName = String.IsNullOrEmpty(Config.Inst.CurrentFileName) ?
                    ReportListViewIds.FormMain_Untitled : Path.GetFileNameWithoutExtension(Config.Inst.CurrentFileName);

                report.Run(this, Config.Inst.CurrentFile, fileName);
            }
            catch (Exception ex)
            {
                // The message names the plug-in's full type name and the application version; it
                // is written to the console and the error log, then shown to the user.
                string pluginDiag = pluginForm.FullName;
                string bowtieVersion = System.Windows.Forms.Application.ProductVersion;
                string title = ReportListViewIds.Error;
                string message = String.Format(ReportListViewIds.FormReportListview_ErrorRunningPluginReport0, pluginDiag, bowtieVersion);
                Console.WriteLine(message + @"\n" + ex.Message);
                ErrorReporter2.Instance.WriteLog(ex, message);
                System.Windows.Forms.MessageBox.Show(this, message + @"\n" + ex.Message, title,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
            }
            finally
            {
                report.IReportRequestSelection -= OnReportRequestSelection;
                System.Windows.Forms.Cursor.Current = oldCursor;
            }
        }
        /// <summary>
        /// The request starts out cancelled, so returning early or closing a dialog without OK
        /// leaves the report with no selection. Only Hazard requests are handled, and any other
        /// requested type throws.
        /// </summary>
        private void OnReportRequestSelection(object sender, IReportRequestSelectionEventArgs e)
        {
            IReport report = sender as IReport;
            e.Cancel = true;

            if (report == null)
                return;
            if (e.TypeToSelect == typeof(Hazard))
            {
                if(e.SelectMultiple)
                {
                    // Multiple selection offers every hazard found recursively in the report's
                    // case file, grouped by bow-tie group; OK replaces the selection with the
                    // chosen hazards.
                    using (ChooseGroupedEntitiesForm form = new ChooseGroupedEntitiesForm())
                    {
                        if (e.TypeToSelect == typeof (Hazard))
                        {
                            form.Setup<BowTieGroup>(report.CaseFile, report.CaseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray());
                        }
                        e.Cancel = true;
                        var okCancel = form.ShowDialog(this);
                        // The wait cursor is set again after the dialog because the report keeps
                        // running once the request returns.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        if(okCancel == DialogResult.OK)
                        {
                            e.Cancel = false;
                            e.Selection = form.GetEntities<Hazard>().Cast<Entity>().ToList();
                        }
                    }
                }
                else
                {
                    // Single selection uses a one-hazard dialog whose title and prompt are
                    // converted through the case file's ToTerm, and OK yields a one-element list.
                    using (var form = new EntitySelectionDialog(report.CaseFile, report.CaseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneHazard), report.CaseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheHazardForThisReport),
                        typeof(Hazard), false, false))
                    {
                        var dlg = form.ShowDialog(this);
                        if (dlg == DialogResult.OK)
                        {
                            e.Cancel = false;
                            e.Selection = new List<Entity>() {form.SelectedEntity};
                        }
                    }
                }
            }
            else
                throw new ApplicationException("Unhandled request");
        }


        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Only the all-reports and deprecated tabs map to a list; any other tab gives null, which
        /// every caller treats as nothing to do.
        /// </summary>
        private ClvListView GetActiveListView()
        {
            ClvListView clv = null;

            if (tabs.SelectedTab == allReportsTab) clv = allReportsListView;
            else if (tabs.SelectedTab == deprecatedTab) clv = deprecatedList;

            return clv;
        }

        #region Context menu
        /// <summary>
        /// Uses contextMenu2 as the menu and adds four items marked with string Tags. Their
        /// visibility is decided on opening, not here, and calling this again would add the items
        /// and handlers twice.
        /// </summary>
        private void BuildContextMenu()
        {
            contextMenu = contextMenu2;
            contextMenu.Opening += OnContextMenuOpening;

            exportMenuItem = new ToolStripMenuItem(ReportListViewIds.FormReportListview_RunReport)
            {
                Tag = "Run"
            };
            contextMenu.Items.Add(exportMenuItem);
            exportMenuItem.Click += OnRunReportClick;

            addFavoriteMenuItem = new ToolStripMenuItem(ReportListViewIds.FormReportListview_AddAsFavorite)
            {
                Tag = "Add"
            };
            contextMenu.Items.Add(addFavoriteMenuItem);
            addFavoriteMenuItem.Click += OnAddFavoriteClick;

            collapseMenuItem = new ToolStripMenuItem(ReportListViewIds.FormReportListview_RemoveFromFavorites)
            {
                Tag = "Remove"
            };
            var indexMenuItemRemove = contextMenu.Items.Add(collapseMenuItem);
            collapseMenuItem.Click += OnRemoveFavoriteClick;

            clearFavoritesMenuItem = new ToolStripMenuItem(ReportListViewIds.FormReportListview_ClearAllFavorites)
            {
                Tag = "Clear"
            };
            var indexMenuItemClear = contextMenu.Items.Add(clearFavoritesMenuItem);
            clearFavoritesMenuItem.Click += OnClearFavoritesClick;
        }
        /// <summary>
        /// Runs the right-clicked row through SetReportType rather than through the current
        /// selection used by the Run button.
        /// </summary>
        private void OnRunReportClick(object sender, EventArgs e)
        {
            if (contextItem is null)
                return;
            if (contextItem.Tag is null)
                return;
            Type reportClass = (Type)contextItem.Tag;
            SetReportType(reportClass);
        }
        /// <summary>
        /// Does nothing on an empty list, so no rebuild, save or change event happens without a
        /// real change.
        /// </summary>
        private void OnClearFavoritesClick(object sender, EventArgs e)
        {
            if(entries.Count > 0)
            {
                entries.Clear();
                RebuildFavoritesTree();
                SaveFavoriteNames();
                RaiseChanged();
            }
        }
        /// <summary>
        /// Callers check ContainsKey first, so each report type is stored at most once;
        /// RaiseChanged fires after every change.
        /// </summary>
        private void AddFavorite(Type reportType, ReportEntry Info)
        {
            entries.Add(reportType, Info);
            RaiseChanged();
        }
        private void RemoveFavorite(Type reportType)
        {
            entries.Remove(reportType);
            RaiseChanged();
        }
        /// <summary>
        /// Remove is offered only for a type already in entries, and the ContainsKey check guards
        /// this handler anyway.
        /// </summary>
        private void OnRemoveFavoriteClick(object sender, EventArgs e)
        {
            if (contextItem is null)
                return;
            if (contextItem.Tag is null)
                return;
            Type reportType = (Type)contextItem.Tag;
            if(entries.ContainsKey(reportType))
            {
                RemoveFavorite(reportType);
                RebuildFavoritesTree();
                SaveFavoriteNames();
            }
        }
        /// <summary>
        /// The stored entry comes from availableFavorites by report type, so a type missing from
        /// that lookup cannot be added.
        /// </summary>
        private void OnAddFavoriteClick(object sender, EventArgs e)
        {
            if (contextItem is null)
                return;
            if (contextItem.Tag is null)
                return;
            Type reportType = (Type)contextItem.Tag;
            if (!entries.ContainsKey(reportType))
            {
                ReportEntry info = availableFavorites[reportType];
                AddFavorite(reportType, info);
                RebuildFavoritesTree();
                SaveFavoriteNames();
            }
        }
        /// <summary>
        /// Hides and disables every item first, then shows only what applies: Run plus either Add
        /// or Remove for a tagged row, and Clear whenever any favorites exist, even when the row
        /// has no Tag.
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem item in contextMenu.Items)
            {
                item.Enabled = item.Visible = false;
            }
            if (contextItem is null)
                return;
            if( contextItem.Tag != null)
            {
                exportMenuItem.Enabled = exportMenuItem.Visible = true;
                if (entries.ContainsKey((Type)contextItem.Tag))
                {
                    collapseMenuItem.Enabled = collapseMenuItem.Visible = true;
                }
                else
                {
                    addFavoriteMenuItem.Enabled = addFavoriteMenuItem.Visible = true;
                }
            }
            if ((entries != null) && (entries.Count > 0))
            {
                clearFavoritesMenuItem.Enabled = clearFavoritesMenuItem.Visible = true;
            }
        }
        #endregion Context

        /// <summary>
        /// Settings are restored under a fixed key after the base Load has run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Config.Inst.LoadSettings(this, "FormReportListview[0].Favorites");
        }
    }
}
