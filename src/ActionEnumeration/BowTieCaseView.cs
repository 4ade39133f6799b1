/*
 * Shows a case file's incidents as a grid of tiles on a scrolling canvas: a new-incident panel in
 * the first slot, one tile for each of the newest incidents that fit, and a tile counting the
 * rest. Setting CaseFile subscribes to the file's entity events. Each handler filters for
 * incident-related changes and calls RefreshIncidentTiles, which reuses, creates or disposes tiles
 * and lays them out row by row. Resizing and re-enabling also refresh, because capacity depends on
 * the control's size. While IsSuspended is true, refreshes are only recorded; clearing it runs one
 * pending refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
  public sealed class BowTieCaseView : UserControl {
    public BowTieCaseView() {
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      InitializeComponent();

      AutoScaleMode = AutoScaleMode.Dpi;
      AutoScaleMode = AutoScaleMode.Inherit;
      InitializeTiles();
      // Spacing must be known before the first layout, so it is set from the current device DPI
      // here and again whenever the DPI changes.
      UpdateSpacing(this.GetDeviceDpi(), this.GetDeviceDpi());
    }
    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
      base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

      UpdateSpacing(deviceDpiOld, deviceDpiNew);
    }
    private void UpdateSpacing(int oldDpi, int newDpi) {
      horizontalSpacing = this.From96Dpi(5);
      verticalSpacing = this.From96Dpi(5);
    }
    private int horizontalSpacing;
    private int verticalSpacing;

    private NewIncidentPanel newIncidentPanel;
    private MoreIncidentsTile moreIncidentsTile;
    private Panel panCanvas;

    private bool isSuspended = false;
    /// <summary>
    /// Set when a refresh was requested while suspended, so resuming runs exactly one refresh
    /// instead of one per change.
    /// </summary>
    private bool refreshPending = false;
    private Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
    private List<IncidentDiagramPanel2> incidentTiles = new List<IncidentDiagramPanel2>();
    private System.ComponentModel.IContainer components = null;


    /// <summary>
    /// Only a change from true to false with a refresh pending triggers a refresh; setting the same
    /// value twice does nothing.
    /// </summary>
    public bool IsSuspended {
      get { return isSuspended; }
      set {
        if (isSuspended != value) {
          isSuspended = value;
          if (!isSuspended && refreshPending) {
            refreshPending = false;
            RefreshIncidentTiles();
          }
        }
      }
    }

    private void InitializeTiles() {
      newIncidentPanel =
        new NewIncidentPanel();
      moreIncidentsTile =
        new MoreIncidentsTile();

      // Outside runtime the panel is not added to the canvas and no handlers are wired, so the
      // control shows only its empty canvas.
      if (!(FeatureFlags.Options.IsRuntime)) {
        return;
      }
      newIncidentPanel.SetAutoScaleProps();
      moreIncidentsTile.SetAutoScaleProps();

      panCanvas.Controls.Add(
        newIncidentPanel);
      EnabledChanged += new EventHandler(HandleEnabledChanged);
      Resize += new EventHandler(HandleResize);
    }

    private void HandleResize(object sender,
        EventArgs e) {
      RefreshIncidentTiles();
    }

    private void HandleEnabledChanged(object sender,
        EventArgs e) {
      // Refreshes are dropped while the control is disabled, so re-enabling rebuilds the tiles to
      // catch up.
      if (Enabled) RefreshIncidentTiles();
    }

    public Tordaza.BowTieXP.Data.BowTieCaseFile CaseFile {
      get {
        return caseFile;
      }
      // The old file's handlers must be detached before caseFile is overwritten, otherwise the old
      // file would keep calling into this view.
      set {
        if (caseFile != value) {
          DetachCaseFileEvents();
          ClearIncidentTiles();
          caseFile = value;
          AttachCaseFileEvents();
          RefreshIncidentTiles();
        }
      }
    }

    private void AttachCaseFileEvents() {
      if (caseFile == null) {
        return;
      }
      caseFile.EntityAdded +=
        new Tordaza.BowTieXP.Data.EntityAddedEventHandler(
          HandleEntityAdded);
      caseFile.EntityDeleted +=
        new Tordaza.BowTieXP.Data.EntityDeletedEventHandler(
          HandleEntityDeleted);
      caseFile.EntityPropertiesChanged +=
        new EventHandler(
          HandleEntityPropertiesChanged);
      caseFile.EntityDeleted +=
        new Tordaza.BowTieXP.Data.EntityDeletedEventHandler(
          HandleEntityDeleted);
    }


    private void DetachCaseFileEvents() {
      if (caseFile == null) {
        return;
      }
      caseFile.EntityAdded -=
        new Tordaza.BowTieXP.Data.EntityAddedEventHandler(
          HandleEntityAdded);
      caseFile.EntityDeleted -=
        new Tordaza.BowTieXP.Data.EntityDeletedEventHandler(
          HandleEntityDeleted);
      caseFile.EntityPropertiesChanged -=
        new EventHandler(
          HandleEntityPropertiesChanged);
      caseFile.EntityDeleted -=
        new Tordaza.BowTieXP.Data.EntityDeletedEventHandler(
          HandleEntityDeleted);
    }


    /// <summary>
    /// Refreshes only for additions that change what the tiles show; disabled, pending-suspended
    /// and link-collection cases fall through without work.
    /// </summary>
    private void HandleEntityAdded(object sender,
        Tordaza.BowTieXP.Data.EntityAddedEventArgs
          e) {
      if (!Enabled) {
        return;
      }
      // A refresh is already queued for when suspension ends, so another would add nothing.
      if (IsSuspended && refreshPending) {
        // Suppress all next refreshes during batch update
      } else if (Tordaza.BowTieXP.Data.Entity.IsLinkCollection(
          e.Collection)) {
        // skip link collections
      } else {
        if (IsIncidentRelated(
            e.AddedEntity)) {
          RefreshIncidentTiles();
        }
      }
    }

    private bool IsIncidentRelated(Tordaza.BowTieXP.Data.Entity
        entity) {
      if (entity == null) {
        return false;
      }
      if (entity
        is Tordaza.BowTieXP.Data.Incidents.Incident ||
          entity
        is Tordaza.BowTieXP.Data.Incidents.IncidentDiagram
        || IsIncidentAction(entity)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// An action counts only when it sits somewhere below an incident, found by searching its
    /// parents.
    /// </summary>
    private bool IsIncidentAction(Tordaza.BowTieXP.Data.Entity
        entity) {
      if (entity
        as Tordaza.BowTieXP.Data.Action == null) {
        return false;
      }
      if (entity
        .GetNearestParent<Tordaza.BowTieXP.Data.Incidents.Incident>() !=
          null) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same filtering as for additions, applied to the deleted entity.
    /// </summary>
    private void HandleEntityDeleted(object sender,
        Tordaza.BowTieXP.Data.EntityDeletedEventArgs
          e) {
      if (!Enabled) {
      } else if (IsSuspended && refreshPending) {
        // Suppress all next refreshes during batch update
      } else if (Tordaza.BowTieXP.Data.Entity.IsLinkCollection(
          e.Collection)) {
        // skip link collections
      } else {
        if (IsIncidentRelated(
            e.DeletedEntity)) {
          RefreshIncidentTiles();
        }
      }
    }

    private void HandleEntityPropertiesChanged(object sender,
        EventArgs e) {
      // Here the changed entity is the event sender; a sender that is not an entity fails the
      // cast, becomes null and is ignored.
      if (!Enabled) {
      } else if (IsSuspended && refreshPending) {
        // Suppress all next refreshes during batch update
      } else if (IsIncidentRelated(sender
        as Tordaza.BowTieXP.Data.Entity)) {
        RefreshIncidentTiles();
      }
    }

    /// <summary>
    /// Fits whole slots of the new-incident panel's size plus spacing into the control, at least
    /// one per axis, then subtracts two slots. For example, a 584 by 479 control with a 240 by 160
    /// panel and spacing 5 gives floor(584/245)=2 columns and floor(479/165)=2 rows, so 2*2-2=2
    /// incident tiles. Returns -1 if the panel does not exist yet.
    /// </summary>
    private int CalculateTileCapacity(out int columns,
        out int rows) {
      columns = 0;
      rows = 0;
      if (newIncidentPanel == null) {
        return -1;
      }
      columns =
        (int)(Math.Floor(Width * 1.0f /
          (newIncidentPanel.Width + horizontalSpacing)));
      rows =
        (int)(Math.Floor(Height * 1.0f /
          (newIncidentPanel.Height + verticalSpacing)));
      columns =
        Math.Max(columns, 1);
      rows =
        Math.Max(rows, 1);

      return columns
        * rows - 2;
    }


    /// <summary>
    /// Rebuilds the tile set in three passes: drop tiles whose incident is no longer shown, gather
    /// tiles in display order, then position everything. Layout is suspended around the passes so
    /// the canvas reflows once.
    /// </summary>
    public void RefreshIncidentTiles() {
      if (!(FeatureFlags.Options.IsRuntime)) {
        return;
      }
      if (!Enabled) {
        return;
      }
      if (IsSuspended) {
        // Suppress all next refreshes during batch update
        refreshPending = true;
        return;
      }
      var minTiles = 1;
      int columns, rows;
      var tileCount = CalculateTileCapacity(out columns, out rows);
      // Capacity can be zero or negative in a small control; at least one incident tile is still
      // shown.
      tileCount = Math.Max(tileCount, minTiles);

      Tordaza.BowTieXP.Data.Incidents.Incident[] incidents =
        new Tordaza.BowTieXP.Data.Incidents.Incident[] { };
      if (CaseFile != null) {
        // Newest incidents come first, by DateAndTime, and only as many as fit are kept.
        incidents = CaseFile.Incidents.Incidents
          .OrderByDescending(x => x.DateAndTime)
          .Take(tileCount)
          .ToArray();
      }

      panCanvas.SuspendLayout();

      // Iterates a copy because RemoveIncidentTile removes from incidentTiles.
      foreach (var tile in incidentTiles.ToArray()) {
        if (Array.IndexOf(incidents, tile.CurrentIncident) < 0) {
          RemoveIncidentTile(tile);
        }
      }

      var orderedTiles = new List<IncidentDiagramPanel2>();
      var tabIndex = 0;
      foreach (var incident in incidents) {
        // Existing tiles are matched by incident and reused, so only new incidents get new
        // controls.
        var tile = incidentTiles.FirstOrDefault(z =>
          z.CurrentIncident == incident);
        if (tile == null) {
          tile = new IncidentDiagramPanel2();
          tile.Size = new System.Drawing.Size(240, 160);
          tile.SetAutoScaleProps();
          tile.CurrentIncident = incident;
          panCanvas.Controls.Add(tile);
        }

        // Tab order follows the newest-first order of the incidents.
        tile.TabIndex = tabIndex++;
        orderedTiles.Add(tile);
      }

      incidentTiles.Clear();
      foreach (var tile in orderedTiles) {
        incidentTiles.Add(tile);
      }

      // The new-incident panel is hidden when there is no file or its incidents are read-only.
      var canAddIncident = caseFile != null
        && !caseFile.Incidents.IsReadOnly;
      newIncidentPanel.Visible = canAddIncident;

      var tileIndex = 0;
      if (CaseFile != null) {
        var left = horizontalSpacing;
        var top = verticalSpacing;
        var stepX = newIncidentPanel.Width
          + horizontalSpacing;
        var stepY = newIncidentPanel.Height
          + verticalSpacing;
        bool allPlaced = false;
        int column = 0;
        // Walks the grid row by row. The first slot of the first row belongs to the new-incident
        // panel; when that panel is hidden, left is not advanced, so the first incident tile takes
        // its position. The walk stops at the first slot with no tile left, leaving column at that
        // free slot.
        for (int row = 0; row < rows; row++) {
          left = horizontalSpacing;
          for (column = 0; column < columns; column++) {
            var loc = new System.Drawing.Point(left, top);
            if (column == 0 && row == 0) {
              if (canAddIncident) {
                newIncidentPanel.Location = loc;
                newIncidentPanel.RefreshContent(this);
                newIncidentPanel.TabIndex = 0;
                left += stepX;
              }
            } else if (tileIndex < incidentTiles.Count) {
              // Tiles are resized on every layout so a DPI change reaches tiles created earlier at
              // the unscaled size.
              var tile = incidentTiles[tileIndex];
              tile.Location = loc;
              tile.Size = DpiControlExtensions.From96Dpi(this, new System.Drawing.Size(240, 160));
              tile.RefreshContent(this);
              tileIndex++;
              left += stepX;
            } else {
              allPlaced = true;
              break;
            }
          }
          if (allPlaced) {
            break;
          }
          top += stepY;
        }

        // Counts incidents left out. For example, 7 incidents with a capacity of 2 leave 5 for the
        // more-incidents tile.
        var remaining = CaseFile.Incidents.Incidents.Count - tileCount;
        if (remaining > 0) {
          if (!panCanvas.Controls.Contains(
              moreIncidentsTile)) {
            moreIncidentsTile.Size = DpiTools.From96Dpi(this, new System.Drawing.Size(240, 160));
            panCanvas.Controls.Add(moreIncidentsTile);
          }

          // If the walk filled the last row completely, the more-incidents tile starts again at
          // the left margin instead of past the right edge.
          if (column >= columns) {
            if (columns > 1) {
              top += stepY;
            }
            left = horizontalSpacing;
          }

          moreIncidentsTile.SetHiddenIncidentCount(remaining);
          // Placed after every incident tile in tab order.
          moreIncidentsTile.TabIndex = tabIndex + 1;
          moreIncidentsTile.Location = new System.Drawing.Point(left, top);
          moreIncidentsTile.RefreshContent(this);
        } else if (panCanvas.Controls.Contains(
            moreIncidentsTile)) {
          panCanvas.Controls.Remove(moreIncidentsTile);
        }
      }
      panCanvas.ResumeLayout();
    }

    /// <summary>
    /// The tile is taken off the canvas, unlinked from its incident and disposed before leaving the
    /// list, so no control stays in the list after disposal.
    /// </summary>
    private void RemoveIncidentTile(IncidentDiagramPanel2 tile) {
      panCanvas.Controls.Remove(tile);
      tile.CurrentIncident = null;
      tile.Dispose();
      incidentTiles.Remove(tile);
    }

    public void ClearIncidentTiles() {
      newIncidentPanel.Visible = false;
      // Iterates a copy because RemoveIncidentTile changes incidentTiles.
      foreach (var tile in incidentTiles.ToArray()) {
        RemoveIncidentTile(tile);
      }
      if (panCanvas.Controls.Contains(moreIncidentsTile)) {
        panCanvas.Controls.Remove(moreIncidentsTile);
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Unsubscribing lets the case file drop its references to this control once it is
        // disposed.
        DetachCaseFileEvents();
      }
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.panCanvas = new System.Windows.Forms.
        Panel();
      this.SuspendLayout();
      // 
      // panCanvas
      // 
      this.panCanvas.AutoScroll = true;
      this.panCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panCanvas.Location = new System.Drawing.Point(0, 0);
      this.panCanvas.Name = "panCanvas";
      this.panCanvas.Size = new System.Drawing.Size(584, 479);
      this.panCanvas.TabIndex = 0;
      // 
      // BowTieCaseView
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.panCanvas);
      this.Name = "BowTieCaseView";
      this.Size = new System.Drawing.Size(584, 479);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
