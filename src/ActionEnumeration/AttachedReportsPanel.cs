/*
 * Lists the reports that belong to the current Incident in a six-column list and lets the user
 * create, add, open, reconfigure, update and remove them. Assigning Incident is the entry point:
 * it releases the incident's temporary location images and reads the owning case file's Server to
 * set isServerFile. It then calls RefreshControls, which rebuilds the rows either from MruTracker
 * path entries stored under "Report" and the incident Guid, or from the incident's report
 * attachments. Each row keeps a ReportItemData in its Tag, whose Status picks the row icon and
 * tooltip; the SetItemResult overloads set that status after a report request. Report generation
 * and file dialogs are passed on by raising events on DiagramSelectionPanel.Instance, whose event
 * args carry back the chosen path or the error Result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using Tordaza;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    public sealed partial class AttachedReportsPanel : UserControl
    {
        /// <summary>
        /// Wires the handlers, builds the fixed column layout, creates the two location panels and
        /// renders every icon for the current device DPI. ConfigureList runs before
        /// UpdateDpiImages, so the list's columns exist by the time its image lists are replaced.
        /// </summary>
        public AttachedReportsPanel()
        {
            InitializeComponent();

            // RefreshControls returns at once while the control is disabled, so re-enabling the
            // control brings it up to date with any Incident change made while it was off.
            EnabledChanged += (sender, e) => RefreshControls();
            SizeChanged += HandleSizeChanged;

            #region Hot Track
            // Each button gets a light yellow hover background. The settings button's Click is
            // wired in InitializeComponent; the other four buttons get their Click handlers here.
            settingsButton.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            newReportButton.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            newReportButton.Click += HandleNewReportClick;
            addExistingButton.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            addExistingButton.Click += HandleAddExistingClick;
            removeButton.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            removeButton.Click += HandleRemoveClick;
            updateAllButton.FlatAppearance.MouseOverBackColor = Color.LightYellow;
            updateAllButton.Click += HandleUpdateAllClick;
            #endregion

            ConfigureList();

            #region Icons and Symbols
            // These first icons come from the designer image list at indexes 4 and 5.
            // UpdateDpiImages at the end of the constructor disposes them and replaces them with
            // SVG renderings.
            settingsColumnIcon = imageList.Images[4];
            updateColumnIcon = imageList.Images[5];
            #endregion

            // The two location panels are not added to Controls here. RefreshControls uses them
            // only to render the incident's plot plan and map location, and GetCurrentImage turns
            // each into an image kept on the incident.
            plotPlanPanel = new ImageLocationPanel();
            plotPlanPanel.PickerMarkerScale = 0.5f;
            plotPlanPanel.Size = new System.Drawing.Size(170, 95);
            plotPlanPanel.ZoomFraction = 0.2f;

            mapPanel = new MapLocationPanel();
            mapPanel.PickerMarkerScale = 0.5f;
            mapPanel.Size = new System.Drawing.Size(170, 95);
            mapPanel.ZoomFraction = 0.2f;

            // Passing the current DPI as both old and new renders every image once for the present
            // screen, before any DPI change has happened.
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// WinForms calls this when the control moves to a different DPI. The base class rescales
        /// its constants first, and then every SVG-based image is rendered again for deviceDpiNew.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Renders the column icons, the row image list and the five button images from embedded
        /// SVG resources. The row icons use a 16-pixel base size converted from 96 DPI to newDpi.
        /// </summary>
        void UpdateDpiImages(Int32 oldDpi, Int32 newDpi)
        {
            int iconSize = DpiTools.From96Dpi(newDpi, 16);
            #region Icons and Symbols
            // The old column icons are disposed before being replaced. PaintSettingsColumn and
            // PaintUpdateColumn always draw whichever image these fields hold at paint time.
            settingsColumnIcon?.Dispose();
            updateColumnIcon?.Dispose();
            settingsColumnIcon = Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportattachementmissing.svg", iconSize);
            updateColumnIcon = Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportattachement.svg", iconSize);
            #endregion
            // isDesignMode keeps the designer from loading the embedded SVG row icons into the
            // list.
            if (!isDesignMode)
            {
                // The order of the Add calls sets the image indexes. ReportItemData.IconIndex
                // returns 0, 2 or 3, which select the clock, report-edit and plain report images.
                ImageList images = new ImageList();
                images.ImageSize = new System.Drawing.Size(iconSize, iconSize);
                images.ColorDepth = ColorDepth.Depth32Bit;
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.clock16.svg", iconSize));
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportsettings16.svg", iconSize));
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportedit16.svg", iconSize));
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.report16.svg", iconSize));
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportattachementmissing.svg", iconSize));
                images.Images.Add(Tordaza.Windows.Forms.DpiTools.ImageFromSvg("BowTie.images.reportattachement.svg", iconSize));
                // Selected and unselected rows share one list so a row's icon does not change when
                // it is selected. The previous imageList is disposed only after the list view
                // points at the new one.
                reportList.SelectedImageList = images;
                reportList.SmallImageList = images;
                imageList?.Dispose();
                imageList = images;
            }
            // Each toolbar button's image is rendered again at a 24-pixel base size for newDpi.
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(settingsButton, 24, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(newReportButton, 24, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(updateAllButton, 24, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(addExistingButton, 24, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(removeButton, 24, newDpi);
        }

        /// <summary>
        /// Icons drawn centred in columns 1 and 2 of every row. The control owns them: it disposes
        /// them in Dispose and on each DPI update.
        /// </summary>
        private Image settingsColumnIcon;
        private Image updateColumnIcon;

        /// <summary>
        /// Off-screen panels that render the incident's plot-plan and geographic location snapshots
        /// for RefreshControls.
        /// </summary>
        ImageLocationPanel plotPlanPanel;
        MapLocationPanel mapPanel;

        /// <summary>
        /// Backing field for Incident. Assign it only through the property, so the temporary images
        /// and isServerFile stay in step with it.
        /// </summary>
        private Incident incident;
        /// <summary>
        /// Worked out once, when the instance is created, from the LicenseManager usage mode.
        /// </summary>
        private Boolean isDesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        /// <summary>
        /// True when the incident's case file names a server. Nearly every method branches on it:
        /// true means rows are incident attachments, false means rows are local file paths from
        /// MruTracker.
        /// </summary>
        private Boolean isServerFile = false;

        /// <summary>
        /// The incident's TempPlotPlanLocationImage is created by RefreshControls. It is disposed
        /// and set to null before a new one is made, before the incident changes, and when the
        /// control is disposed.
        /// </summary>
        void DisposePlotPlanImage()
        {
            if (Incident != null)
            {
                if (Incident.TempPlotPlanLocationImage != null)
                {
                    Incident.TempPlotPlanLocationImage.Dispose();
                    Incident.TempPlotPlanLocationImage = null;
                }
            }
        }

        /// <summary>
        /// Same pattern as DisposePlotPlanImage, for the incident's TempGeoLocationImage.
        /// </summary>
        void DisposeGeoLocationImage()
        {
            if (Incident != null)
            {
                if (Incident.TempGeoLocationImage != null)
                {
                    Incident.TempGeoLocationImage.Dispose();
                    Incident.TempGeoLocationImage = null;
                }
            }
        }

        #region Properties

        /// <summary>
        /// Changing the incident resets all derived state and rebuilds the list. Assigning the same
        /// instance again does nothing.
        /// </summary>
        public Incident Incident
        {
            get { return incident; }
            set { 
                // The object casts force a reference comparison and skip any overloaded equality
                // operator. A different instance always counts as a change, even if it compares
                // equal by value.
                if ((object)incident != (object)value) {
                    // The temporary images are disposed while incident still points at the old
                    // value, so the images released are the old incident's, not the new one's.
                    DisposePlotPlanImage();
                    DisposeGeoLocationImage();
                    incident = value;
                    isServerFile = false;
                    if (incident != null)
                    {
                        // A non-empty Server string selects server mode. A null incident leaves
                        // isServerFile false from the line above.
                        isServerFile = !String.IsNullOrEmpty(incident.OwningBowTieCaseFile.Server);
                    }
                    RefreshControls();
                }
            }
        }

        #endregion
        #region Methods

        void UpdateToolTips()
        {
            SetButtonToolTips();
        }

        /// <summary>
        /// Rows marked Modified show the result of the latest report operation. Each new user
        /// action first returns them to Current, so only the newest result stays highlighted. With
        /// refreshItems true the row icon is redrawn at once. HandleUpdateAllClick passes false
        /// because it resets and updates every row itself. Only top-level rows are visited.
        /// </summary>
        void ResetModifiedStatuses(Boolean refreshItems = false)
        {
            foreach (ClvItem listItem in reportList.Items)
            {
                ClvItem item = listItem;
                ReportItemData data = item.Tag as ReportItemData;
                if (data != null)
                {
                    if (data.Status == ReportItemData.ReportStatus.Modified)
                    {
                        data.Status = ReportItemData.ReportStatus.Current;
                        if(refreshItems)
                            UpdateItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Brings the buttons, tooltips, location snapshots, list rows, remove button and list size
        /// up to date with the current incident, in that order.
        /// </summary>
        public void RefreshControls()
        {
            if (!Enabled) return;

            // Editing is blocked only for a read-only incident in server mode. Local mode, or no
            // incident at all, gives true. For example, a server file with IsReadOnly true gives
            // false. The remove button is handled separately by UpdateRemoveButton.
            Boolean canEdit = (!isServerFile || !(incident?.IsReadOnly ?? false));
            newReportButton.Enabled = canEdit;
            updateAllButton.Enabled = canEdit;
            addExistingButton.Enabled = canEdit;

            UpdateToolTips();

            // Old snapshots are released before the panels render new ones, so each refresh leaves
            // at most one image of each kind on the incident.
            DisposeGeoLocationImage();
            DisposePlotPlanImage();

            if (incident != null)
            {
                // A snapshot is stored only when the panel has a picked location. Otherwise the
                // temporary image stays null after the disposal above.
                plotPlanPanel.ShowPlotPlan(incident);
                mapPanel.ShowLocation(incident);
                if (plotPlanPanel.HasPickedLocation)
                    incident.TempPlotPlanLocationImage = plotPlanPanel.GetCurrentImage();
                if (mapPanel.HasPickedLocation)
                    incident.TempGeoLocationImage = mapPanel.GetCurrentImage();
            }

            RefreshList();

            UpdateRemoveButton();

            ResizeList();
        }

        void HandleSizeChanged(Object sender, EventArgs e) 
        {
            ResizeList();
        }

        /// <summary>
        /// Fits the list to the control, leaving a band 75 pixels wide (converted from 96 DPI) to
        /// its right. A width or height that would be zero or negative is skipped, so a very small
        /// control leaves the list at its last size.
        /// </summary>
        void ResizeList()
        {
            int width = Width - reportList.Left - Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 75);
            if (width > 0) reportList.Width = width;

            int height = Height - reportList.Top;
            if (height > 0)
            {
                reportList.Height = height;
            }
        }

        /// <summary>
        /// Builds the fixed column layout: columns 0 to 2 are narrow centred icon columns for edit,
        /// settings and update, column 3 is the path, column 4 the diagram and column 5 the
        /// modified date. Headers stay empty until RefreshList sets their text. HandleListClick,
        /// UpdateItem and the paint handlers all rely on these positions.
        /// </summary>
        void ConfigureList()
        {
            #region Configure CLV
            reportList.Items.Clear();
            reportList.Columns.Clear();
            reportList.UseRecursiveSortForColumnClicks = true;
            reportList.ShowTreeLines = false;
            reportList.ShowRootTreeLines = false;
            reportList.GridLines = Tordaza.Windows.Forms.GridLines.None;
            reportList.HeaderStyle = ColumnHeaderStyle.Clickable;
            int iconColumnWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 18);
            reportList.Columns.Add("", iconColumnWidth, ContentAlignment.MiddleCenter);
            reportList.Columns.Add("", iconColumnWidth, ContentAlignment.MiddleCenter);
            reportList.Columns.Add("", iconColumnWidth, ContentAlignment.MiddleCenter);
            int pathWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 275);
            ClvColumnHeader column = reportList.Columns.Add("", pathWidth);
            column.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            int textWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 200);
            column = reportList.Columns.Add("", textWidth, ContentAlignment.MiddleLeft);
            column.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            column = reportList.Columns.Add("", textWidth, ContentAlignment.MiddleCenter);
            column.SortDataType = Tordaza.Windows.Forms.SortDataType.Date;
            // Scales the current header height, so it must run only once. ConfigureList is called
            // only from the constructor.
            reportList.HeaderHeight = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, reportList.HeaderHeight);
            #endregion
            SizeColumns();
        }

        /// <summary>
        /// Auto-sizes each column to its contents, then clamps it; every limit is converted from 96
        /// DPI. Column 0 is fixed at 30. Columns 1 and 2 have a minimum of 50. Column 3 runs from
        /// 70 to 350, and columns 4 and 5 from 70 to 250. For example, a path column that
        /// auto-sizes to 500 is cut back to 350 at 96 DPI.
        /// </summary>
        void SizeColumns()
        {
            #region Size Columns
            int firstColumnWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 30);
            reportList.Columns[0].MinimumWidth = firstColumnWidth;
            reportList.Columns[0].Width = firstColumnWidth;
            int iconColumnMinWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 50);
            reportList.Columns[1].MinimumWidth = iconColumnMinWidth;
            reportList.Columns[1].AutoSizeWidth(true);
            reportList.Columns[2].MinimumWidth = iconColumnMinWidth;
            reportList.Columns[2].AutoSizeWidth(true);
            int textColumnMinWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 70);
            int pathColumnMaxWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 350);
            reportList.Columns[3].MinimumWidth = textColumnMinWidth;
            reportList.Columns[3].AutoSizeWidth(true);
            if (reportList.Columns[3].Width > pathColumnMaxWidth) reportList.Columns[3].Width = pathColumnMaxWidth;
            int textColumnMaxWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 250);
            reportList.Columns[4].MinimumWidth = textColumnMinWidth;
            reportList.Columns[4].AutoSizeWidth(true);
            if (reportList.Columns[4].Width > textColumnMaxWidth) reportList.Columns[4].Width = textColumnMaxWidth;
            reportList.Columns[5].MinimumWidth = textColumnMinWidth;
            reportList.Columns[5].AutoSizeWidth(true);
            if (reportList.Columns[5].Width > textColumnMaxWidth) reportList.Columns[5].Width = textColumnMaxWidth;
            #endregion
        }

        /// <summary>
        /// Rebuilds every row from the MRU store or the attachments. It keeps the selection and, in
        /// server mode, each row's previous status.
        /// </summary>
        void RefreshList()
        {
            // Detaching here also covers the null-incident branch, which clears the rows without
            // reaching the detach inside the else branch.
            DetachPaintHandler(reportList.Items, 1, -1, -1, PaintSettingsColumn);
            DetachPaintHandler(reportList.Items, 2, -1, -1, PaintUpdateColumn);

            if (incident == null)
            {
                reportList.BeginUpdate();
                reportList.Items.Clear();
                reportList.EndUpdate();
            }
            else
            {
                reportList.BeginUpdate();

                // The selection and the old row data are captured before Clear. The new rows are
                // new objects, so both are matched later by content or by attachment reference.
                List<ReportItemData> selectedItems = GetSelectedReports();
                List<ReportItemData> previousItems = reportList.Items.Select<ClvItem, ReportItemData>(item => item.Tag as ReportItemData).ToList();

                DetachPaintHandler(reportList.Items, 1, -1, -1, PaintSettingsColumn);
                DetachPaintHandler(reportList.Items, 2, -1, -1, PaintUpdateColumn);

                reportList.Items.Clear();

                reportList.Columns[0].Text = "";
                reportList.Columns[1].Text = UiText.PanelReport_Settings;
                reportList.Columns[2].Text = UiText.PanelReport_Update;
                reportList.Columns[3].Text = UiText.LinkAssignmentEditor_Path;
                reportList.Columns[4].Text = UiText.PanelReport_Diagram;
                // The Modified header text comes from the case file's ToTerm with a literal key,
                // not from a UiText constant like the other headers.
                reportList.Columns[5].Text = incident.OwningBowTieCaseFile.ToTerm("PanelReport_Modified");

                if (!isServerFile)
                {
                    // One row per stored path entry for the incident's Guid under the "Report"
                    // key.
                    foreach (MruTracker.PathEntry entry in GetReportPaths())
                    {
                        ClvItem item = AddItem(entry);
                    }
                }
                else
                {
                    #region Server
                    // Only attachments flagged IsReport become rows.
                    foreach (Attachment attachment in incident.Attachments.Where(a => a.IsReport))
                    {
                        ClvItem item = AddItem(attachment);

                        // Attachments are matched by reference, so a Modified or Failed status
                        // survives the rebuild. Local rows get no such carry-over: their status
                        // comes afresh from the ReportItemData.File setter.
                        ReportItemData previous = previousItems.FirstOrDefault(p => (object)p.Attachment == (object)attachment);
                        if (previous != null)
                        {
                            ((ReportItemData)item.Tag).Status = previous.Status;
                            UpdateItem(item);
                        }
                    }
                    #endregion
                }

                #region Size Columns
                // A depth of -1 for both limits puts the handler on sub-items 1 and 2 of rows at
                // every depth. It pairs with the detach calls at the top of this method.
                AttachPaintHandler(reportList.Items, 1, -1, -1, PaintSettingsColumn);
                AttachPaintHandler(reportList.Items, 2, -1, -1, PaintUpdateColumn);
                // Columns are sized after the rows exist, so auto-sizing measures the new
                // contents.
                SizeColumns();
                #endregion

                reportList.EndUpdate();

                // Runs after EndUpdate on the new rows. When nothing was selected before, the call
                // does nothing.
                RestoreSelection(reportList.Items, selectedItems);
            }
        }

        /// <summary>
        /// Adds a row for a local report path. The row text is set to
        /// UiText.AssociationEditor_Disbale. Assigning data.File may already set the status to
        /// Missing, so IconIndex is read only after that assignment.
        /// </summary>
        ClvItem AddItem(MruTracker.PathEntry entry)
        {
            ClvItem item = new ClvItem();
            // Makes sure the sub-items exist before indexes 2 to 4 are written below.
            EnsureSubItems(item);
            item.Text = UiText.AssociationEditor_Disbale;
            ReportItemData data = new ReportItemData();
            data.File = entry;
            item.Tag = data;
            item.ImageIndex = data.IconIndex;
            item.SelectedImageIndex = data.IconIndex;
            reportList.Items.Add(item);
            item.SetItemRowColors(Color.Black, Color.White);

            item.SubItems[2].Text = "";
            item.SubItems[3].Text = entry.Path;
            String diagramName = "";
            // FindDiagram with fallback shows the first licensed diagram when the entry's stored
            // diagram Guid matches nothing. The diagram column stays empty only when there is no
            // licensed diagram at all.
            IncidentDiagram diagram = FindDiagram(entry, true);
            if (diagram != null) diagramName = diagram.Name;
            item.SubItems[4].Text = diagramName;

            // UpdateItem fills column 5 with the file's last-write time and sets the icon again.
            UpdateItem(item);

            return item;
        }

        /// <summary>
        /// Adds a row for a report attachment. The path column shows the attachment's FileName, and
        /// the diagram column is left empty in server mode.
        /// </summary>
        ClvItem AddItem(Attachment attachment)
        {
            ClvItem item = new ClvItem();
            EnsureSubItems(item);
            item.Text = UiText.AssociationEditor_Disbale;
            ReportItemData data = new ReportItemData();
            data.Attachment = attachment;
            item.Tag = data;
            item.ImageIndex = data.IconIndex;
            item.SelectedImageIndex = data.IconIndex;
            reportList.Items.Add(item);
            item.SetItemRowColors(Color.Black, Color.White);

            item.SubItems[2].Text = "";
            item.SubItems[3].Text = attachment.FileName;
            String diagramName = "";
            item.SubItems[4].Text = diagramName;

            UpdateItem(item);

            return item;
        }

        /// <summary>
        /// Sets the row icon again from the current Status and fills the modified-date column. Rows
        /// whose Tag is not a ReportItemData are left alone.
        /// </summary>
        void UpdateItem(ClvItem item)
        {
            ReportItemData data = item.Tag as ReportItemData;
            if (data != null)
            {
                item.ImageIndex = data.IconIndex;
                item.SelectedImageIndex = data.IconIndex;
                while (item.SubItems.Count < 6) item.SubItems.Add(new ClvSubItem(""));
                item.SubItems[5].Text = "";
                if (isServerFile)
                {
                    DateTime? modifiedDate = data?.Attachment?.Modified;
                    // A missing date, or DateTime.MinValue, leaves the column empty. Otherwise the
                    // attachment time is converted to local time.
                    if (modifiedDate != null && modifiedDate != DateTime.MinValue)
                    {
                        DateTime modified = modifiedDate.Value.ToLocalTime();
                        // The short date and short time are joined with
                        // UiText.AssociationEditor_Disbale.
                        item.SubItems[5].Text = modified.ToShortDateString() + UiText.AssociationEditor_Disbale + modified.ToShortTimeString();
                    }
                }
                else
                {
                    // For local files the column shows the file's last-write time. A file that
                    // does not exist, or any failure while reading the time, leaves the column
                    // empty.
                    if (File.Exists(data.File.Path))
                    {
                        try
                        {
                            DateTime modified = File.GetLastWriteTime(data.File.Path);
                            item.SubItems[5].Text = modified.ToShortDateString() + UiText.AssociationEditor_Disbale + modified.ToShortTimeString();
                        }
                        catch { }
                    }
                }
            }
        }

        List<ReportItemData> GetSelectedReports()
        {
            return DiagramSelectionPanel.GetSelectedItems<ReportItemData>(reportList);
        }

        /// <summary>
        /// Reselects each row whose data ReferencesItem one of the saved selections, then recurses
        /// into child rows. Matching by content is needed because RefreshList creates new row
        /// objects.
        /// </summary>
        void RestoreSelection(ClvItemCollection items, List<ReportItemData> selectedItems)
        {
            if (selectedItems.Count > 0)
            {
                foreach (ClvItem item in items)
                {
                    if (item.Tag is ReportItemData)
                    {
                        ReportItemData data = (ReportItemData)item.Tag;
                        if (data != null)
                        {
                            if (selectedItems.Any(selected => data.ReferencesItem(selected)))
                            {
                                item.Selected = true;
                            }
                        }
                    }
                    RestoreSelection(item.Items, selectedItems);
                }
            }
        }

        void EnsureSubItems(ClvItem item)
        {
            DiagramSelectionPanel.EnsureSubItemCount(reportList, item);
        }

        /// <summary>
        /// Sets the toolbar tooltips through the case file's ToTerm. With no incident it returns
        /// early and keeps whatever tooltips were set before.
        /// </summary>
        void SetButtonToolTips()
        {
            if (incident == null) return;

            toolTip.SetToolTip(newReportButton, incident.OwningBowTieCaseFile.ToTerm(UiText.PanelReport_CreateNewReport));
            toolTip.SetToolTip(addExistingButton, incident.OwningBowTieCaseFile.ToTerm(UiText.PanelReport_AddExistingDocument));
            toolTip.SetToolTip(removeButton, incident.OwningBowTieCaseFile.ToTerm(UiText.PanelReport_RemoveSelectedItemsFromTheList));
            toolTip.SetToolTip(settingsButton, incident.OwningBowTieCaseFile.ToTerm(UiText.PanelReport_GlobalSettings));
            toolTip.SetToolTip(updateAllButton, incident.OwningBowTieCaseFile.ToTerm(UiText.PanelReport_RefreshUpdateAllLocalReports));
        }

        /// <summary>
        /// With no incident it returns an empty array rather than null, so RefreshList can always
        /// enumerate the result.
        /// </summary>
        MruTracker.PathEntry[] GetReportPaths()
        {
            if (incident == null) return new MruTracker.PathEntry[0];
            else return MruTracker.Instance.GetPaths("Report", incident.Guid);
        }

        /// <summary>
        /// Has no null check. It is only reached where incident is already known to be non-null:
        /// row clicks, a new report and add existing.
        /// </summary>
        void SaveReportPath(MruTracker.PathEntry entry)
        {
            MruTracker.Instance.AddPath("Report", incident.Guid, entry);
        }

        void RemoveReportPath(String path)
        {
            if (incident == null) return;
            MruTracker.Instance.RemovePath("Report", incident.Guid, path);
        }

        /// <summary>
        /// Resolves the diagram an entry is linked to by the diagram Guid stored in it. Only
        /// licensed diagrams that are not timelines are considered. With useFirstAsFallback, an
        /// unmatched entry gets the incident's first licensed diagram. UpdateReport passes false,
        /// so a report whose linked diagram is gone gets a null Diagram.
        /// </summary>
        IncidentDiagram FindDiagram(MruTracker.PathEntry entry, Boolean useFirstAsFallback = true)
        {
            IEnumerable<IncidentDiagram> candidates = incident.IncidentDiagrams.Where(diagramItem => diagramItem.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline && diagramItem.IsMethodologyLicensed);
            IncidentDiagram diagram = DiagramSelectionPanel.FindDiagramByGuid(candidates, entry);
            if (diagram == null && useFirstAsFallback)
                diagram = DiagramSelectionPanel.FindFirstLicensedDiagram(incident);

            return diagram;
        }

        /// <summary>
        /// Treats cells in columns 0, 1 and 2 as buttons: open the report, edit its settings, or
        /// regenerate its contents. The column is the clicked sub-item's position within its row.
        /// </summary>
        void HandleListClick(Object sender, EventArgs e)
        {
            ClvSubItem subItem = reportList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null)
            {
                ReportItemData data = subItem.Item.Tag as ReportItemData;
                if (data == null) return;

                Int32 column = subItem.Item.SubItems.IndexOf(subItem);

                Boolean isReadOnly;
                // Only server attachments can be read-only, and then only the settings and update
                // columns are blocked. For example, clicking column 2 of a read-only attachment
                // shows the message, while column 0 still opens it.
                if (isServerFile && (data.Attachment?.IsReadOnly ?? false)) isReadOnly = column == 1 || column == 2;
                else isReadOnly = false;

                #region Operation Error
                if (isReadOnly)
                {
                    MessageBox.Show(UiText.POSTPanelReport_FileIsReadOnly);
                }
                else
                #endregion
                #region User Pressed Edit Report Button
                if (column == 0)
                {
                    // Local files open through OpenFileWithFallback. Attachments raise their
                    // content request with no arguments.
                    ResetModifiedStatuses(true);
                    if (!isServerFile && data.File != null)
                    {
                        DiagramSelectionPanel.Instance.OpenFileWithFallback(data.File.Path);
                    }
                    else if (isServerFile)
                    {
                        if (data.Attachment != null)
                        {
                            data.Attachment.OnRequestContent();
                        }
                    }
                }
                #endregion
                #region User Pressed Report Settings Button
                else if (column == 1)
                {
                    ResetModifiedStatuses(true);
                    // Local rows pass the path entry and attachment rows pass the attachment.
                    // After OK, a local entry is saved back to the MRU store before the list is
                    // rebuilt.
                    using (ReportEditDialog dialog = new ReportEditDialog())
                    {
                        if (!isServerFile)
                        {
                            dialog.Initialize(incident, data.File, null);
                            if (dialog.ShowDialog(this) == DialogResult.OK)
                            {
                                SaveReportPath(data.File);
                                RefreshControls();
                            }
                        }
                        else
                        {
                            dialog.Initialize(incident, null, data.Attachment);
                            if (dialog.ShowDialog(this) == DialogResult.OK)
                            {
                                RefreshControls();
                            }
                        }
                    }
                }
                #endregion
                #region User Pressed Update Report Button
                else if (column == 2)
                {
                    ResetModifiedStatuses(true);
                    Exception error;

                    // startFile is true, so the updated report is opened after it is generated.
                    // The read-only check above keeps server rows that would throw in UpdateReport
                    // from getting here.
                    UpdateReport(subItem.Item.Tag as ReportItemData, true, out error);

                    Boolean succeeded = (error == null);
                    if (!succeeded)
                    {
                        MessageBox.Show(this, error.Message, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                    else ShowUpdateResult(true);
                }
                #endregion
            }
        }

        /// <summary>
        /// Opens the report from any column. Unlike a click on column 0, it does not reset row
        /// statuses.
        /// </summary>
        void HandleListDoubleClick(Object sender, EventArgs e)
        {
            ClvSubItem subItem = reportList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null)
            {
                ReportItemData data = subItem.Item.Tag as ReportItemData;
                if (data != null)
                {
                    if (!isServerFile && data.File != null)
                    {
                        DiagramSelectionPanel.Instance.OpenFileWithFallback(data.File.Path);
                    }
                    else if (isServerFile)
                    {
                        if (data.Attachment != null)
                        {
                            data.Attachment.OnRequestContent();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bound to ItemIconClick in InitializeComponent. It has an empty body.
        /// </summary>
        void HandleItemIconClick(Object sender, ClvEventArgs e) { }

        void HandleSelectedItemsChanged(Object sender, EventArgs e)
        {
            UpdateRemoveButton();
        }

        /// <summary>
        /// Starts from the user's Personal folder. In local mode it switches to the folder of the
        /// last row's file when that folder exists. For example, a last row at D:\Reports\a.pfd
        /// gives D:\Reports. Server mode always keeps the Personal folder.
        /// </summary>
        private String GetDefaultFolder()
        {
            String folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            int lastIndex = reportList.Items.Count - 1;
            if (lastIndex >= 0)
            {
                ReportItemData data = reportList.Items[lastIndex].Tag as ReportItemData;
                if (data != null)
                {
                    if (!isServerFile)
                    {
                        String directory = System.IO.Path.GetDirectoryName(data.File.Path);
                        if (Directory.Exists(directory)) folder = directory;
                    }
                }
            }

            return folder;
        }

        /// <summary>
        /// Suggests a save path named after the incident text, or after the "PanelReport_Diagram"
        /// term when that text is empty. Each invalid file-name character becomes '_', so "Pump
        /// A/B" becomes "Pump A_B". No extension is added here.
        /// </summary>
        private String GetDefaultReportPath()
        {
            #region Create Path
            String folder = GetDefaultFolder();
            String fileName = Incident.Text;
            if (String.IsNullOrEmpty(fileName)) fileName = incident.OwningBowTieCaseFile.ToTerm("PanelReport_Diagram");

            foreach (char invalidChar in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(invalidChar, '_');

            String path = Path.Combine(folder, fileName);
            #endregion

            return path;
        }

        /// <summary>
        /// Creates a new report. In local mode the file is written to a path the user chooses. In
        /// server mode it is written to a temporary file that is then stored as a new attachment.
        /// </summary>
        void HandleNewReportClick(Object sender, EventArgs e)
        {
            if (incident == null) return;

            ResetModifiedStatuses(true);

            if (!isServerFile)
            {
                // The save dialog is shown by whoever handles the event. An empty FilePath
                // afterwards means the user cancelled and nothing is created.
                ConnectionManager.EntitySelectorRequestEventArgs request = new ConnectionManager.EntitySelectorRequestEventArgs(ConnectionManager.DialogMode.Save, GetDefaultReportPath());
                request.MultipleFiles = false;
                DiagramSelectionPanel.Instance.RaiseEntitySelectorRequest(request);

                if (!String.IsNullOrEmpty(request.FilePath))
                {
                    IncidentDiagram diagram = DiagramSelectionPanel.FindFirstLicensedDiagram(incident);
                    MruTracker.PathEntry entry = new MruTracker.PathEntry();
                    entry.Path = request.FilePath;
                    if (diagram != null)
                    {
                        entry.Parms[DiagramSelectionPanel.DiagramGuid] = diagram.Guid.ToString();
                    }
                    // The entry is stored and the list rebuilt before the report is generated, so
                    // the row exists when SetItemResult looks it up by path.
                    SaveReportPath(entry);
                    RefreshControls();

                    DiagramSelectionPanel.ReportRequestEventArgs reportRequest = new DiagramSelectionPanel.ReportRequestEventArgs();
                    // A new report gets every timeline diagram of the incident, not just linked
                    // ones.
                    reportRequest.Timelines.AddRange(incident.IncidentDiagrams.Where(
                        timeline => 
                        timeline.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline 
                    ));
                    reportRequest.Incident = incident;
                    reportRequest.Diagram = diagram;
                    reportRequest.Path = request.FilePath;
                    reportRequest.CreateNew = true;
                    reportRequest.StartFile = true;

                    Cursor previousCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    DiagramSelectionPanel.Instance.RaiseReportRequested(reportRequest);
                    // Marks the row Failed, Missing or Modified from the result. The cursor is
                    // restored before any error box is shown.
                    SetItemResult(reportRequest.Path, reportRequest.Result);
                    Cursor.Current = previousCursor;
                    if (reportRequest.Result != null)
                    {
                        MessageBox.Show(this, reportRequest.Result.Message, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            else
            {
                DialogResult dialogResult = DialogResult.None;
                String reportName, tempPath;
                using (ReportNameDialog dialog = new ReportNameDialog())
                {
                    // The dialog starts with a unique name. The extension is stripped from
                    // whatever name the user enters, and the temporary path is built from that
                    // base name. Both are used only when the result is OK.
                    reportName = ReportNameDialog.GetUniqueName(Incident, "");
                    dialog.Initialize(reportName);
                    dialogResult = dialog.ShowDialog(this);
                    reportName = Path.GetFileNameWithoutExtension(dialog.AttachmentName);
                    tempPath = DiagramSelectionPanel.CreateTempFilePath(reportName);
                }
                if (dialogResult == DialogResult.OK)
                {
                    IncidentDiagram diagram = DiagramSelectionPanel.FindFirstLicensedDiagram(incident);

                    // Rebuilds before generation, when the new attachment does not exist yet. The
                    // second rebuild below adds its row.
                    RefreshControls();

                    DiagramSelectionPanel.ReportRequestEventArgs reportRequest = new DiagramSelectionPanel.ReportRequestEventArgs();
                    reportRequest.Timelines.AddRange(incident.IncidentDiagrams.Where(
                        timeline => 
                        timeline.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline 
                    ));
                    reportRequest.Incident = incident;
                    reportRequest.Diagram = diagram;
                    reportRequest.Path = tempPath;
                    reportRequest.CreateNew = true;
                    reportRequest.StartFile = true;
                    reportRequest.ShowBlockingFormFileEditMonitor = true;

                    Cursor previousCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    DiagramSelectionPanel.Instance.RaiseReportRequested(reportRequest);
                    // Only a successful request is read back. The generated bytes become a new
                    // report attachment and the temporary file is deleted in the background. On
                    // failure no attachment is added.
                    if (reportRequest.Result == null)
                    {
                        byte[] data = File.ReadAllBytes(tempPath);
                        Attachment attachment = AddReportAttachment(reportName, data);
                        DiagramSelectionPanel.DeleteFileInBackground(tempPath);
                        RefreshControls();
                        // Runs after the rebuild because RefreshControls creates new rows. The row
                        // is found by the new attachment's Guid and, with a null result, is marked
                        // Modified.
                        SetItemResult(attachment.Guid, reportRequest.Result);
                    }

                    Cursor.Current = previousCursor;
                    if (reportRequest.Result != null)
                    {
                        MessageBox.Show(this, reportRequest.Result.Message, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Stores report bytes as a new report attachment. The description keeps the given name and
        /// the file name gets ".pfd" appended unless it already ends with exactly that extension.
        /// The comparison is case-sensitive, so "x.PFD" becomes "x.PFD.pfd". The add is bracketed
        /// by the incident's BeginEdit and EndEdit.
        /// </summary>
        private Attachment AddReportAttachment(String description, Byte[] data)
        {
            String fileName = description;
            if (Path.GetExtension(fileName) != ".pfd")
            {
                fileName = fileName + ".pfd";
            }

            BowTieCaseFile caseFile = Incident.OwningBowTieCaseFile;
            Attachment attachment = new Attachment(caseFile);
            attachment.Data = data;
            attachment.Description = description;
            attachment.FileName = fileName;
            attachment.IsReport = true;
            Incident.BeginEdit();
            Incident.Attachments.Add(attachment);
            Incident.EndEdit();

            return attachment;
        }

        /// <summary>
        /// Replaces an attachment's bytes inside the attachment's own edit bracket.
        /// </summary>
        void UpdateAttachmentData(Attachment attachment, Byte[] data)
        {
            attachment.BeginEdit();
            attachment.Data = data;
            attachment.EndEdit();
        }

        /// <summary>
        /// Regenerates every listed report inside one command transaction without opening any of
        /// them, then shows one summary message. A list with no report rows shows no message.
        /// </summary>
        void HandleUpdateAllClick(Object sender, EventArgs e)
        {
            Boolean allSucceeded = true;
            Boolean hasItems = false;

            ResetModifiedStatuses(false);

            CommandManager.Inst.BeginTransaction(UiText.PanelReport_UpdatingReports);
            ReportItemData[] reports = reportList.Items.Select<ClvItem, ReportItemData>(item => item.Tag as ReportItemData).ToArray();
            foreach (ReportItemData report in reports)
            {
                if (report != null) hasItems = true;
                // Each row starts from Current, so the SetItemResult call inside UpdateReport
                // alone decides whether it ends Failed, Missing or Modified.
                report.Status = ReportItemData.ReportStatus.Current;

                Exception error = null;
                // UpdateReport throws for a read-only attachment, so it is skipped and counts as
                // failed.
                if (isServerFile && (report.Attachment?.IsReadOnly ?? false)) allSucceeded = false;
                else UpdateReport(report, false, out error);
                // One failure is enough to turn the summary into the error message. The loop still
                // goes on to the remaining reports.
                if (error != null) allSucceeded = false;
            }
            CommandManager.Inst.EndTransaction();

            if (hasItems)
            {
                ShowUpdateResult(allSucceeded);
            }
        }

        /// <summary>
        /// Shows the outcome of a single update (from a column-2 click) or of an update-all run.
        /// </summary>
        void ShowUpdateResult(Boolean succeeded)
        {
            if (succeeded)
            {
                MessageBox.Show(this, UiText.PanelReport_SuccessfullyUpdatedReportContents, UiText.PanelReport_Success, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                MessageBox.Show(this, UiText.PanelReport_ErrorsEncounteredWhileUpdatingOneOrMoreReports, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Regenerates one report. Local mode writes straight to the file path. Server mode
        /// extracts the attachment to a temporary file, reads its stored links, regenerates it, and
        /// writes the result back into the attachment. error receives the request's Result, with
        /// null meaning success.
        /// </summary>
        void UpdateReport(ReportItemData item, Boolean startFile, out Exception error)
        {
            error = null;

            if (!isServerFile)
            {
                #region PFD
                if (item != null)
                {
                    // No fallback here: if the linked diagram no longer exists, the request
                    // carries a null Diagram instead of a different one.
                    IncidentDiagram diagram = FindDiagram(item.File, false);
                    IEnumerable<IncidentDiagram> timelines = incident.IncidentDiagrams.Where(
                        timeline => timeline.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline);
                    List<IncidentDiagram> linkedTimelines = DiagramSelectionPanel.FindDiagramsByGuids(timelines, item.File);

                    // A stored path whose file was deleted is created again from scratch. For
                    // example, a missing file gives CreateNew true.
                    Boolean createNew = !File.Exists(item.File.Path);
                    DiagramSelectionPanel.ReportRequestEventArgs reportRequest = new DiagramSelectionPanel.ReportRequestEventArgs();
                    reportRequest.Timelines.AddRange(linkedTimelines);
                    reportRequest.Incident = Incident;
                    reportRequest.Diagram = diagram;
                    reportRequest.Path = item.File.Path;
                    reportRequest.CreateNew = createNew;
                    reportRequest.StartFile = startFile;
                    // The restore-cutups flag is used once. It is passed on to this request and
                    // removed from this in-memory entry, so later updates of the same entry object
                    // do not repeat it.
                    if (item.File.Parms.ContainsKey(Attachment.pfd.RestoreCutups))
                    {
                        reportRequest.RestoreCutups = true;
                        item.File.Parms.Remove(Attachment.pfd.RestoreCutups);
                    }

                    Cursor previousCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    DiagramSelectionPanel.Instance.RaiseReportRequested(reportRequest);
                    Cursor.Current = previousCursor;
                    // Passing the path lets SetItemResult mark the row Missing if the file still
                    // does not exist after a request that reported no error.
                    SetItemResult(item, reportRequest.Path, reportRequest.Result);
                    error = reportRequest.Result;
                }
                #endregion
            }
            else
            {
                #region Server content
                if (item != null)
                {
                    var attachment = item.Attachment;
                    // Callers must filter out read-only attachments first. HandleListClick and
                    // HandleUpdateAllClick both do.
                    if (attachment.IsReadOnly) throw new System.Data.ReadOnlyException(UiText.POSTPanelReport_FileIsReadOnly);

                    String tempPath = DiagramSelectionPanel.CreateTempFilePath(attachment.Description);
                    // StartFile false only writes the attachment content to the temporary path,
                    // without opening it, so the stored links can be read from that file.
                    Attachment.RequestContentEventArgs contentArgs = new Attachment.RequestContentEventArgs() { TempPath = tempPath, StartFile = false };
                    attachment.OnRequestContent(contentArgs);

                    DiagramSelectionPanel.ReportLoadEventArgs loadArgs = new DiagramSelectionPanel.ReportLoadEventArgs();
                    loadArgs.Attachment = attachment;
                    loadArgs.FilePath = tempPath;
                    DiagramSelectionPanel.RelayReportLoad(loadArgs);

                    DiagramSelectionPanel.ReportRequestEventArgs reportRequest = new DiagramSelectionPanel.ReportRequestEventArgs();
                    // Keeps only the timeline diagrams whose Guids the report recorded. When it
                    // recorded none, Timelines stays empty.
                    if (loadArgs.TimeLineGuids.Any())
                    {
                        reportRequest.Timelines.AddRange(Incident.IncidentDiagrams.Where(
                            timeline =>
                            timeline.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline
                            &&
                            loadArgs.TimeLineGuids.Contains(timeline.Guid)
                        ).ToArray());
                    }
                    reportRequest.Incident = Incident;
                    // Null when the recorded diagram Guid matches no licensed diagram of the
                    // incident.
                    reportRequest.Diagram = Incident.IncidentDiagrams.Where(
                        diagram =>
                        diagram.IsMethodologyLicensed
                        &&
                        diagram.Guid == loadArgs.DiagramGuid
                    ).FirstOrDefault();
                    reportRequest.RestoreCutups = loadArgs.RestoreDiagramCutUps;
                    reportRequest.Path = tempPath;
                    reportRequest.CreateNew = false;
                    reportRequest.StartFile = startFile;
                    reportRequest.ShowBlockingFormFileEditMonitor = true;
                    Cursor previousCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    DiagramSelectionPanel.Instance.RaiseReportRequested(reportRequest);
                    // Only a successful request writes the regenerated bytes back to the
                    // attachment. The temporary file is then deleted in the background.
                    if (reportRequest.Result == null)
                    {
                        byte[] data = File.ReadAllBytes(tempPath);
                        UpdateAttachmentData(attachment, data);
                        DiagramSelectionPanel.DeleteFileInBackground(tempPath);
                    }
                    Cursor.Current = previousCursor;
                    // The empty path skips the file-existence test in SetItemResult, so an
                    // attachment row can only end up Failed or Modified.
                    SetItemResult(item, "", reportRequest.Result);
                    error = reportRequest.Result;
                }
                #endregion
            }
        }

        /// <summary>
        /// Finds the first top-level row whose local path equals path, ignoring case. Attachment
        /// rows are skipped. Returns null when nothing matches.
        /// </summary>
        ClvItem FindItemByPath(String path)
        {
            foreach (ClvItem item in reportList.Items)
            {
                ReportItemData data = item.Tag as ReportItemData;
                if (data != null && data.File != null)
                {
                    if (String.Compare(data.File.Path, path, true) == 0) return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first top-level attachment row with the given attachment Guid. Returns null
        /// when nothing matches.
        /// </summary>
        ClvItem FindItemByAttachmentGuid(Guid attachmentGuid)
        {
            foreach (ClvItem item in reportList.Items)
            {
                ReportItemData data = item.Tag as ReportItemData;
                if (data != null && data.Attachment != null)
                {
                    if (data.Attachment.Guid.Equals(attachmentGuid)) return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the first top-level row whose data ReferencesItem the given report, matching by
        /// path or by attachment reference. When no row matches, nothing happens.
        /// </summary>
        void SetItemResult(ReportItemData report, String path, Exception error)
        {
            ClvItem match = reportList.Items.FirstOrDefault(listItem =>
            {
                ReportItemData data = listItem.Tag as ReportItemData;
                return data?.ReferencesItem(report) == true;
            }
            );
            if (match != null)
            {
                SetItemResult(match, path, error);
            }
        }

        /// <summary>
        /// Sets the row status from the outcome: an error gives Failed, otherwise a non-empty path
        /// whose file does not exist gives Missing, otherwise Modified. For example, a null error
        /// with path "" gives Modified. The Tag is cast directly, so item must be a report row.
        /// </summary>
        void SetItemResult(ClvItem item, String path, Exception error)
        {
            ReportItemData data = (ReportItemData)item.Tag;
            data.Exception = error;
            if (data.Exception != null) data.Status = ReportItemData.ReportStatus.Failed;
            else if (!String.IsNullOrEmpty(path) && !File.Exists(path))
                data.Status = ReportItemData.ReportStatus.Missing;
            else data.Status = ReportItemData.ReportStatus.Modified;

            UpdateItem(item);
        }

        /// <summary>
        /// Used after rows are rebuilt, where only the file path of the new report is known.
        /// </summary>
        void SetItemResult(String path, Exception error)
        {
            ClvItem item = FindItemByPath(path);
            if (item != null)
            {
                SetItemResult(item, path, error);
            }
        }

        /// <summary>
        /// Server counterpart of the path overload. Without a path there is no Missing case, so the
        /// row becomes Failed or Modified.
        /// </summary>
        void SetItemResult(Guid attachmentGuid, Exception error)
        {
            ClvItem item = FindItemByAttachmentGuid(attachmentGuid);
            if (item != null && item.Tag is ReportItemData data)
            {
                data.Exception = error;
                if (data.Exception != null) data.Status = ReportItemData.ReportStatus.Failed;
                else data.Status = ReportItemData.ReportStatus.Modified;

                UpdateItem(item);
            }
        }

        /// <summary>
        /// Adds existing documents chosen in a multi-select open dialog. Local files are recorded
        /// as path entries with their embedded links. In server mode each file's bytes are copied
        /// into a new report attachment. Statuses are reset once the dialog closes, whether or not
        /// files were chosen.
        /// </summary>
        void HandleAddExistingClick(Object sender, EventArgs e)
        {
            if (incident == null) return;
            ConnectionManager.EntitySelectorRequestEventArgs request = new ConnectionManager.EntitySelectorRequestEventArgs(ConnectionManager.DialogMode.Open, GetDefaultFolder());
            request.MultipleFiles = true;
            DiagramSelectionPanel.Instance.RaiseEntitySelectorRequest(request);

            ResetModifiedStatuses(true);

            if (request.FileNames.Any())
            {
                foreach (String path in request.FileNames)
                {
                    if (!isServerFile)
                    {
                        #region PFD
                        MruTracker.PathEntry entry = new MruTracker.PathEntry();
                        entry.Path = path;
                        // Reads the links stored in the document before saving, so the entry
                        // starts linked to the diagram and timelines the file recorded.
                        ReadReportMetadata(entry);
                        SaveReportPath(entry);
                        #endregion
                    }
                    else
                    {
                        #region Server content
                        // The list is created inside the loop. Each unreadable file therefore gets
                        // its own message box naming that one path.
                        List<String> failedFiles = new List<String>();
                        try
                        {
                            byte[] data = File.ReadAllBytes(path);
                            // Each added attachment gets a unique name based on the file name
                            // without its extension.
                            String reportName = ReportNameDialog.GetUniqueName(incident, Path.GetFileNameWithoutExtension(path));
                            AddReportAttachment(reportName, data);
                        }
                        catch
                        {
                            failedFiles.Add(path);
                        }
                        if (failedFiles.Any())
                        {
                            String message = UiText.PanelReport_CouldNotAddDocumentS;
                            message += ":";
                            foreach (String failedFile in failedFiles)
                            {
                                message = message + Environment.NewLine + failedFile;
                            }
                            MessageBox.Show(this, message, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                        #endregion
                    }
                }
                // Rebuilds the list once after every chosen file has been handled.
                RefreshControls();
            }
        }

        /// <summary>
        /// Fills entry.Parms from the report's stored metadata. Only links that still resolve in
        /// this incident are kept. For example, a file that recorded timelines A and B, where the
        /// incident has only timeline A, stores A alone.
        /// </summary>
        void ReadReportMetadata(MruTracker.PathEntry entry)
        {
            DiagramSelectionPanel.ReportLoadEventArgs loadArgs = new DiagramSelectionPanel.ReportLoadEventArgs();
            loadArgs.FilePath = entry.Path;
            loadArgs.Direction = DiagramSelectionPanel.ReportLoadEventArgs.ReportDirection.Read;
            DiagramSelectionPanel.Instance.RaiseReportLoad(loadArgs);

            IEnumerable<Guid> diagramGuids = Incident.IncidentDiagrams.Where(
                diagram => diagram.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline
                ).Select(diagram => diagram.Guid);
            IEnumerable<Guid> timelineDiagramGuids = Incident.IncidentDiagrams.Where(
                diagram => diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline
                ).Select(diagram => diagram.Guid);

            if (loadArgs.HasMetaData)
            {
                List<Guid> timelineGuids = loadArgs.TimeLineGuids.Intersect(timelineDiagramGuids).ToList();
                // Guid.Empty is the default when the recorded diagram Guid is not one of the
                // incident's non-timeline diagrams. The check below then skips the diagram link.
                Guid diagramGuid = diagramGuids.FirstOrDefault(guid => guid == loadArgs.DiagramGuid);

                if (timelineGuids.Any())
                {
                    // Timeline Guids are stored as one string joined with
                    // Attachment.pfd.TimeLineDiagramGuidsSep.
                    entry.Parms[Attachment.pfd.TimeLineDiagramGuids] = String.Join<Guid>(Attachment.pfd.TimeLineDiagramGuidsSep, timelineGuids.ToArray());
                }
                if (diagramGuid != Guid.Empty)
                {
                    entry.Parms[DiagramSelectionPanel.DiagramGuid] = diagramGuid.ToString();
                    // The restore-cutups flag is stored only along with a matched diagram.
                    // UpdateReport consumes it on the next regeneration.
                    if (loadArgs.RestoreDiagramCutUps)
                    {
                        entry.Parms[Attachment.pfd.RestoreCutups] = true.ToString();
                    }
                }
            }
        }

        #region Remove
        /// <summary>
        /// Removes every selected report in one command transaction. Local rows lose only their
        /// stored path entry; attachment rows are taken off the incident.
        /// </summary>
        void HandleRemoveClick(Object sender, EventArgs e)
        {
            CommandManager.Inst.BeginTransaction(UiText.PanelReport_DeleteReports);
            foreach (ReportItemData report in GetSelectedReports())
            {
                if (report.File != null)
                {
                    RemoveReportPath(report.File.Path);
                }
                else if (report.Attachment != null)
                {
                    #region Remove Server
                    Incident.Attachments.Remove(report.Attachment);
                    #endregion
                }
            }
            CommandManager.Inst.EndTransaction();

            ResetModifiedStatuses(true);
            RefreshControls();
        }
        #endregion

        void HandleResize(Object sender, EventArgs e)
        {
            ResizeList();
        }

        /// <summary>
        /// Shows the remove button only when an incident is loaded, it is not read-only, and at
        /// least one row is selected. Unlike canEdit in RefreshControls, this checks IsReadOnly in
        /// local mode as well. The tooltip switches to the plural text when more than one row is
        /// selected.
        /// </summary>
        void UpdateRemoveButton()
        {
            if (incident == null)
            {
                removeButton.Visible = false;
            }
            else
            {
                Int32 selectedCount = GetSelectedReports().Count;

                Boolean canRemove = incident != null &&
                    !incident.IsReadOnly &&
                    selectedCount > 0;

                removeButton.Visible = canRemove;
                if (canRemove)
                {
                    String toolTipText = UiText.PanelReport_RemoveTheSelectedDocumentFromTheList;
                    if (selectedCount > 1) toolTipText = UiText.PanelReport_RemoveTheSelectedDocumentsFromTheList;

                    toolTip.SetToolTip(removeButton, toolTipText);
                }
            }
        }

        /// <summary>
        /// Counts the selected rows whose Tag is an Attachment object. Returns zero when there is
        /// no incident.
        /// </summary>
        Int32 CountSelectedAttachments()
        {
            if (incident == null) return 0;
            else
            {
                Int32 count = 0;
                foreach (ClvItem item in reportList.SelectedItems)
                {
                    if (item.Tag is Attachment)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Shows the global settings dialog modally. Its result is not used.
        /// </summary>
        void HandleSettingsClick(Object sender, EventArgs e)
        {
            GlobalSettingsDialog dialog = new GlobalSettingsDialog();
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Walks the row tree recursively and unsubscribes handler from the PaintLocation event of
        /// sub-item subItemIndex. A negative minDepth or maxDepth means no limit on that side. A
        /// new delegate wrapping the same method and target compares equal, so it removes the
        /// earlier subscription.
        /// </summary>
        void DetachPaintHandler(ClvItemCollection items, Int32 subItemIndex, Int32 minDepth, Int32 maxDepth, ClvSubItem.PaintLocationEventHandler handler)
        {
            foreach (ClvItem item in items)
            {
                Boolean apply = true;
                Int32 depth = item.Depth;
                if (minDepth >= 0 && depth < minDepth)
                    apply = false;
                else
                    if (maxDepth >= 0 && depth > maxDepth)
                        apply = false;

                if (apply)
                    item.SubItems[subItemIndex].PaintLocation -= new ClvSubItem.PaintLocationEventHandler(handler);

                DetachPaintHandler(item.Items, subItemIndex, minDepth, maxDepth, handler);
            }
        }

        /// <summary>
        /// Mirror of DetachPaintHandler. Each call adds one more subscription, so RefreshList
        /// always detaches first to keep rows from drawing the icon twice.
        /// </summary>
        void AttachPaintHandler(ClvItemCollection items, Int32 subItemIndex, Int32 minDepth, Int32 maxDepth, ClvSubItem.PaintLocationEventHandler handler)
        {
            foreach (ClvItem item in items)
            {
                Boolean apply = true;
                Int32 depth = item.Depth;
                if (minDepth >= 0 && depth < minDepth)
                    apply = false;
                else
                    if (maxDepth >= 0 && depth > maxDepth)
                        apply = false;

                if (apply)
                    item.SubItems[subItemIndex].PaintLocation += new ClvSubItem.PaintLocationEventHandler(handler);

                AttachPaintHandler(item.Items, subItemIndex, minDepth, maxDepth, handler);
            }
        }

        /// <summary>
        /// Draws the settings icon centred in its cell at its own pixel size. For example, a cell
        /// at X 100 that is 50 wide, with a 16-pixel icon, gives x = (50 - 16) / 2 + 100 = 117.
        /// </summary>
        void PaintSettingsColumn(Object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            ClvSubItem subItem = (ClvSubItem)sender;
            ClvItem item = subItem.Item;
            if (item.Tag is ReportItemData)
            {
                Int32 x = (e.PaintRectangle.Width - settingsColumnIcon.Width) / 2 + e.PaintRectangle.X;
                Int32 y = (e.PaintRectangle.Height - settingsColumnIcon.Height) / 2 + e.PaintRectangle.Y;
                e.Graphics.DrawImageUnscaled(settingsColumnIcon, x, y);
            }
        }

        /// <summary>
        /// Same centring as PaintSettingsColumn, using updateColumnIcon.
        /// </summary>
        void PaintUpdateColumn(Object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            ClvSubItem subItem = (ClvSubItem)sender;
            ClvItem item = subItem.Item;
            if (item.Tag is ReportItemData)
            {
                Int32 x = (e.PaintRectangle.Width - updateColumnIcon.Width) / 2 + e.PaintRectangle.X;
                Int32 y = (e.PaintRectangle.Height - updateColumnIcon.Height) / 2 + e.PaintRectangle.Y;
                e.Graphics.DrawImageUnscaled(updateColumnIcon, x, y);
            }
        }

        /// <summary>
        /// Sets the cursor and tooltip for the part of a report row under the mouse. Over the row
        /// icon the tooltip shows the status message; over columns 1 and 2 it shows the action
        /// text. Anywhere else the text is empty and the cursor is the default.
        /// </summary>
        void HandleListMouseMove(Object sender, MouseEventArgs e)
        {
            String toolTipText = "";
            Cursor cursor = Cursors.Default;
            ClvSubItem subItem = reportList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null && subItem.Item.Tag is ReportItemData)
            {
                ReportItemData data = (ReportItemData)subItem.Item.Tag;
                if (subItem.Item.IsMouseOnIcon)
                {
                    cursor = Cursors.Hand;
                    toolTipText = data.StatusMessage;
                }
                else
                {
                    if (subItem.Item.SubItems.IndexOf(subItem) == 1)
                    {
                        cursor = Cursors.Hand;
                        toolTipText = UiText.PanelReport_EditReportSettings;
                    }
                    else if (subItem.Item.SubItems.IndexOf(subItem) == 2)
                    {
                        cursor = Cursors.Hand;
                        toolTipText = UiText.PanelReport_UpdateReportContent;
                    }
                }
            }
            // SetToolTip is called only when the text changes, so moving within one cell does not
            // reset the tooltip on every mouse move.
            if (toolTipText != toolTip.GetToolTip(reportList))
                toolTip.SetToolTip(reportList, toolTipText);

            reportList.Cursor = cursor;
        }

        #endregion

        /// <summary>
        /// Data behind one list row. A local row sets File and a server row sets Attachment.
        /// Status, with Exception on failure, drives the row's icon and hover text.
        /// </summary>
        private sealed class ReportItemData
        {
            private MruTracker.PathEntry file;
            private Attachment attachment;
            private Exception exception;
            private ReportStatus status = ReportStatus.Current;
            /// <summary>
            /// errorMessage is fixed at empty, so a Failed status without an Exception reports
            /// UiText.PanelReport_UnknownError.
            /// </summary>
            private readonly String errorMessage = "";

            /// <summary>
            /// Two rows refer to the same report when other's path entry MatchesPath this File, or
            /// when both hold the same Attachment instance. A null other never matches.
            /// </summary>
            public Boolean ReferencesItem(ReportItemData other)
            {
                if (other == null) return false;
                else if (other.File != null && other.File.MatchesPath(File)) return true;
                else if (other.Attachment != null && (object)other.Attachment == (object)Attachment) return true;
                else return false;
            }

            public MruTracker.PathEntry File
            {
                get { return file; }
                // Assigning a path whose file does not exist marks the report Missing. An existing
                // file leaves the status as it was, which is Current for a new object.
                set
                {
                    file = value;
                    if (!System.IO.File.Exists(file.Path))
                    {
                        Status = ReportStatus.Missing;
                    }
                }
            }

            public Attachment Attachment
            {
                get { return attachment; }
                set { attachment = value; }
            }

            public ReportStatus Status
            {
                get { return status; }
                set { status = value; }
            }

            public Exception Exception
            {
                get { return exception; }
                set { exception = value; }
            }

            public String ErrorMessage
            {
                get { return errorMessage; }
            }

            /// <summary>
            /// Hover text for the row icon: not found for Missing, the error text for Failed, and
            /// the edit-document text for Current and Modified.
            /// </summary>
            public String StatusMessage
            {
                get
                {
                    if (Status == ReportStatus.Missing) return UiText.PanelReport_DocumentNotFound;
                    else if (Status == ReportStatus.Failed)
                    {
                        if (Exception != null) return Exception.Message;
                        else if (String.IsNullOrEmpty(ErrorMessage)) return UiText.PanelReport_UnknownError;
                        else return ErrorMessage;
                    }
                    else return UiText.PanelReport_EditDocument;
                }
            }

            /// <summary>
            /// Index into the row image lists built in UpdateDpiImages. Missing and Failed share
            /// index 3, Modified uses 2 and Current uses 0.
            /// </summary>
            public Int32 IconIndex
            {
                get
                {
                    if (Status == ReportStatus.Missing) return 3;
                    else if (Status == ReportStatus.Failed) return 3;
                    else if (Status == ReportStatus.Modified) return 2;
                    else return 0;
                }
            }

            /// <summary>
            /// The numeric values are not used as image indexes; IconIndex maps each status
            /// explicitly.
            /// </summary>
            public enum ReportStatus : int
            {
                Current = 0,
                Missing = 1,
                Failed = 2,
                Modified = 3,
            }
        }
    }
}
