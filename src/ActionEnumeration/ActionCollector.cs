/*
 * Builds a bow-tie diagram for one hazard into a GoDocument and keeps lookup tables from data
 * entities to the DiagramItem drawn for each, so callers can find the shape for an entity in a
 * list, for a pair of entities, or for a visual barrier group. ApplyHazardSettings selects the
 * hazard, clears the document and copies sizes from the case file's display options.
 * InitializeLayout then adds the hazard, lays out the causes and consequences grids and refreshes
 * each stored item's expandable flag. Every lookup and store is keyed by the current hazard, so
 * ApplyHazardSettings must run first. Per-group visibility overrides live in a table that none of
 * the reset methods clear, so they survive rebuilds.
 */
namespace ActionEnumeration {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView {
        /// <summary>
        /// Receives the diagram shapes; required at construction and emptied by ClearDiagramState.
        /// </summary>
        private readonly Northwoods.Go.GoDocument document;

        private readonly bool isFlatLayout;
        /// <summary>
        /// DateTime.Now ticks taken when ApplyHazardSettings starts and read by ReportElapsedTime.
        /// </summary>
        private long layoutStartTicks;
        /// <summary>
        /// Set by InitializeLayout; ApplyLayout and ResetState set both grids back to null.
        /// </summary>
        private DiagramGrid causesGrid;
        private DiagramGrid consequencesGrid;
        /// <summary>
        /// Copied from the case file's display options in ApplyHazardSettings; a null hazard leaves
        /// the previous values in place.
        /// </summary>
        private float barrierWidth;
        private float eventWidth;
        private float laneHeight;
        private float hazardSpacing;
        private float startOffset;
        private float columnGap;
        private float rowGap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler changeHandler;

        internal ActionCollector(Northwoods.Go.GoDocument document, bool isFlatLayout) {
            Northwoods.Go.GoDocument goDocument = document;

            // The check tests the parameter, so a null document throws ArgumentNullException
            // before any field is set.
            if (document == null) {
                throw new ArgumentNullException(StringTable.GetResourceString(252687));
            }

            this.document = goDocument;
            this.isFlatLayout = isFlatLayout;
        }

        /// <summary>
        /// The key for every lookup table; replaced by ApplyHazardSettings and set to null only by
        /// ResetState.
        /// </summary>
        private Tordaza.BowTieXP.Data.Hazard currentHazard = null;
        /// <summary>
        /// Starts at 2 and is overwritten by DiagramLineThickness once a non-null hazard is
        /// applied.
        /// </summary>
        private int lineThickness = 2;
        /// <summary>
        /// Per hazard and list, the item drawn for each entity; filled by the entity StoreEntry
        /// overload and read by FindEntityEntry.
        /// </summary>
        private Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>>> documentEntries = new Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>>>();
        private List<StyledLink> layoutRecords = new List<StyledLink>();
        /// <summary>
        /// Per hazard, items for entity pairs; FindEntry indexes by its second entity first, then
        /// by its first.
        /// </summary>
        private Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.Entity, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>>> connectionEntries = new Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.Entity, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>>>();
        /// <summary>
        /// Per hazard and list, the single item drawn for a visual barrier group, keyed by the
        /// grouping object; filled by the group StoreEntry overload and read by FindControlEntry.
        /// </summary>
        private Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, DiagramItem>>> objectEntries = new Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, DiagramItem>>>();

        protected override void ApplyHazardSettings(Tordaza.BowTieXP.Data.Hazard hazard) {
            // Either way currentHazard ends equal to hazard, null included, so later lookups use
            // the new hazard's tables.
            if (!ReferenceEquals(currentHazard, hazard)) currentHazard = hazard;
            layoutStartTicks = DateTime.Now.Ticks;
            // The document is emptied before the new sizes are read, so the next layout does not
            // draw over the previous hazard's shapes.
            ClearDiagramState();

            if (hazard != null) {
                var displayOptions = hazard.OwningBowTieCaseFile.DisplayOptions;
                lineThickness = displayOptions.DiagramLineThickness;
                this.barrierWidth = displayOptions.BarrierWidth;
                this.eventWidth = displayOptions.BowTieEventWidth;
                this.laneHeight = displayOptions.TopEventDiameter;
                this.hazardSpacing = displayOptions.TopEventToHazardDistance;
                this.startOffset = displayOptions.TopEventToShapeDistance;
                this.columnGap = displayOptions.HorizShapeSpacing;
                this.rowGap = displayOptions.VerticalShapeSpacing;
                // AllowManualRouting is static on StyledLink, so this setting reaches every link,
                // not only this collector's.
                StyledLink.AllowManualRouting = displayOptions.DrawBowTieEdgesAsBeziers;
            }
        }

        protected override bool ShouldCompactVertically(Tordaza.BowTieXP.Data.DiagramDisplayOptions displayOptions) {
            // Vertical compacting happens only when the base rule and the global configuration
            // flag both allow it.
            return base.ShouldCompactVertically(displayOptions) && Tordaza.BowTieXP.Config.Inst.EnableVerticalDiagramCompacting;
        }

        protected override void InitializeLayout(Tordaza.BowTieXP.Data.Hazard hazard, DiagramGrid causesGrid, DiagramGrid consequencesGrid) {
            this.causesGrid = causesGrid;
            this.consequencesGrid = consequencesGrid;
            // The hazard is added before either grid is laid out, and the flags are refreshed last
            // because RefreshDocumentFlags reads the entries stored for this hazard.
            this.AddHazard(hazard, causesGrid, consequencesGrid);
            this.LayoutGrid(causesGrid, true);
            this.LayoutGrid(consequencesGrid, false);
            this.RefreshDocumentFlags(hazard);
        }

        /// <summary>
        /// Sets each stored item's IsExpandable to its IsInDocument value across all three tables
        /// for the hazard.
        /// </summary>
        private void RefreshDocumentFlags(Tordaza.BowTieXP.Data.Hazard hazard) {
            // Uses the indexer, so the hazard must already have entity entries; unlike the two
            // tables below, a missing key here throws KeyNotFoundException.
            var entriesByList = this.documentEntries[hazard];

            foreach (var listEntry in entriesByList) {
                foreach(var itemEntry in listEntry.Value) {
                    itemEntry.Value.IsExpandable = itemEntry.Value.IsInDocument;
                }
            }

            if (this.connectionEntries.ContainsKey(hazard)) {
                var entriesByEntity = this.connectionEntries[hazard];

                foreach (var entityEntry in entriesByEntity) {
                    foreach (var itemEntry in entityEntry.Value) {
                        itemEntry.Value.IsExpandable = itemEntry.Value.IsInDocument;
                    }
                }
            }

            if (this.objectEntries.ContainsKey(hazard)) {
                var groupsByList = this.objectEntries[hazard];

                foreach (var listEntry in groupsByList) {
                    foreach(var itemEntry in listEntry.Value) {
                        itemEntry.Value.IsExpandable = itemEntry.Value.IsInDocument;
                    }
                }
            }
        }

        protected override void ReportElapsedTime(Tordaza.BowTieXP.Data.Hazard hazard) {
            var elapsedTicks = DateTime.Now.Ticks - layoutStartTicks;
            // DateTime ticks are 100 nanoseconds, so dividing by 10,000,000 gives seconds; for
            // example 25,000,000 ticks gives 2.5.
            double elapsedSeconds = (double)elapsedTicks / 10000000;
            Console.WriteLine(StringTable.GetResourceString(251971), elapsedSeconds);
        }

        /// <summary>
        /// Per hazard, list and grouping key, the flag returned by GetVisibilityOverride; a true
        /// value makes HitTest look up the group's shared item.
        /// </summary>
        private Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, bool>>> visibilityOverrides=new Dictionary<Tordaza.BowTieXP.Data.Hazard, Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, bool>>>();
        private bool hasPendingChanges = false;

        /// <summary>
        /// Looks up the recorded flag for the control's parent list and grouping key under the
        /// current hazard; a control without a parent list or grouping key gives false.
        /// </summary>
        protected override Boolean GetVisibilityOverride(Tordaza.BowTieXP.Data.BowTieControl control) {
            var Hazard = currentHazard;
            var parentList = control.ParentCollection;
            if (parentList == null) return false;
            var groupKey = GetVisualBarrierGrouping(control);
            if (groupKey == null) return false;
            // When nothing is recorded for the hazard, list or group, the result is true.
            var defaultIgnoreValue = true;
            Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, Boolean>> overridesByList = visibilityOverrides.ContainsKey(Hazard) ? visibilityOverrides[Hazard] : null;
            Dictionary<Object, Boolean> overridesByGroup = overridesByList != null ? overridesByList.ContainsKey(parentList) ? overridesByList[parentList] : null : null;
            var result = overridesByGroup != null && overridesByGroup.ContainsKey(groupKey) ? overridesByGroup[groupKey] : defaultIgnoreValue;
            return result;
        }

        /// <summary>
        /// A control without a grouping key changes nothing and triggers no refresh.
        /// </summary>
        public void SetVisibilityOverride(Tordaza.BowTieXP.Data.BowTieControl control, Boolean visible,
            Boolean suppressRefresh = false) {
            var parentList = control.ParentCollection;

            var groupKey = GetVisualBarrierGrouping(control);
            if (groupKey == null) {
                return;
            }

            SetVisibilityOverride(parentList, groupKey, visible,
                suppressRefresh);
        }

        /// <summary>
        /// Creates any missing hazard or list level before storing the flag for the group.
        /// </summary>
        public void SetVisibilityOverride(Tordaza.BowTieXP.Data.IBowTieList list, Object groupKey, Boolean visible,
            Boolean suppressRefresh = false) {
            var Hazard = currentHazard;

            Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, Boolean>> overridesByList;
            if (!this.visibilityOverrides.TryGetValue(Hazard, out overridesByList)) {
                overridesByList = new Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, Boolean>>();
                this.visibilityOverrides[Hazard] = overridesByList;
            }

            Dictionary<Object, Boolean> overridesByGroup;
            if (!overridesByList.TryGetValue(list, out overridesByGroup)) {
                overridesByGroup = new Dictionary<Object, Boolean>();
                overridesByList[list] = overridesByGroup;
            }

            // An unchanged value returns early, so repeated calls do not rebuild the diagram.
            if (overridesByGroup.ContainsKey(groupKey) && overridesByGroup[groupKey] == visible) {
                return;
            }

            overridesByGroup[groupKey] = visible;

            // Rebuilding the whole diagram and clearing the selection makes the new flag take
            // effect; batch callers pass suppressRefresh and rebuild once themselves.
            if (!suppressRefresh) {
                BowTieDiagramView.Instance.RebuildDiagram();

                BowTieDiagramView.Instance.SelectEntity((Tordaza.BowTieXP.Data.Entity)null);
            }
        }

        public void HideAllControls() {
            this.SetAllControlsVisibility(false);
        }

        public void ShowAllControls() {
            this.SetAllControlsVisibility(true);
        }

        /// <summary>
        /// Each control is stored with refresh suppressed, then one rebuild follows; the rebuild
        /// runs even when no hazard is current.
        /// </summary>
        private void SetAllControlsVisibility(Boolean visible) {
            if (this.currentHazard != null) {
                var controls = this.currentHazard.GetAllContainedOfType<Tordaza.BowTieXP.Data.BowTieControl>();

                foreach (var control in controls) {
                    this.SetVisibilityOverride(control, visible, true);
                }
            }

            BowTieDiagramView.Instance.RebuildDiagram();
            BowTieDiagramView.Instance.SelectEntity((Tordaza.BowTieXP.Data.Entity)null);
        }

        /// <summary>
        /// Clears the grids, lookup tables and link records, but leaves the document's shapes, the
        /// current hazard and the visibility overrides.
        /// </summary>
        public void ApplyLayout() {
            this.causesGrid = null;
            this.consequencesGrid = null;
            this.documentEntries.Clear();
            this.connectionEntries.Clear();
            this.objectEntries.Clear();
            this.layoutRecords.Clear();
        }

        /// <summary>
        /// Empties the EditGroupIndicator cache, the document and the link records, keeping the
        /// lookup tables and the current hazard.
        /// </summary>
        public void ClearDiagramState() {
            EditGroupIndicator.ClearCache();
            this.document.Clear();
            this.layoutRecords.Clear();
        }

        /// <summary>
        /// Full reset: diagram state, grids, lookup tables and current hazard, though visibility
        /// overrides are kept.
        /// </summary>
        public void ResetState() {
            this.ClearDiagramState();
            this.causesGrid = null;
            this.consequencesGrid = null;
            this.documentEntries.Clear();
            this.connectionEntries.Clear();
            this.objectEntries.Clear();
            this.currentHazard = null;
        }

        /// <summary>
        /// Always throws; lookups need the list the entity sits in.
        /// </summary>
        public DiagramItem HitTest(Tordaza.BowTieXP.Data.Entity entity) {
            throw new InvalidOperationException(StringTable.GetResourceString(252024));
        }

        /// <summary>
        /// Returns the group's shared item or the entity's own item depending on grouping mode and
        /// override.
        /// </summary>
        public DiagramItem HitTest(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.IBowTieList list) {
            var boxEntity = entity as Tordaza.BowTieXP.Data.BowTieControl;
            var groupingMode = entity.OwningBowTieCaseFile.DisplayOptions.VisualBarrierGrouping;
            var cbBoxIsPartOfGrouping = groupingMode != Tordaza.BowTieXP.Data.DiagramDisplayOptions.VisualBarrierGroupingMode.Off;

            // For example, with grouping not Off and a control whose group has no recorded
            // override, the default true sends the lookup to the grouped table.
            if (cbBoxIsPartOfGrouping && boxEntity  != null && this.GetVisibilityOverride(boxEntity)) {
                return this.FindControlEntry(list, boxEntity);
            } else {
                return this.FindEntityEntry(entity, list);
            }
        }

        /// <summary>
        /// Returns null when the control has no grouping key or when the hazard, list or group has
        /// no stored item.
        /// </summary>
        private DiagramItem FindControlEntry(Tordaza.BowTieXP.Data.IBowTieList list, Tordaza.BowTieXP.Data.BowTieControl control) {
            var Hazard = currentHazard;

            var groupKey = this.GetVisualBarrierGrouping(control);
            if (groupKey == null) return null;

            var groupsByList = this.objectEntries.ContainsKey(Hazard) ? this.objectEntries[Hazard] : null;
            var itemsByGroup = groupsByList != null ? groupsByList.ContainsKey(list) ? groupsByList[list] : null : null;
            var result = itemsByGroup == null ? null : itemsByGroup.ContainsKey(groupKey) ? itemsByGroup[groupKey] : null;
            return result;
        }

        private DiagramItem FindEntityEntry(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.IBowTieList list) {
            var Hazard = currentHazard;

            // A hazard with no stored entity entries yields null before any argument check.
            if (!this.documentEntries.ContainsKey(Hazard)) return null;

            if (entity != null && list != null) {
                var entriesByList = this.documentEntries[Hazard];

                if (entriesByList.ContainsKey(list) && entriesByList[list].ContainsKey(entity)) return entriesByList[list][entity];
                else return null;
            } else if (entity != null && list == null) {
                return null;
            } else {
                // A null entity reaches this branch and throws.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Finds the item for a pair of entities under the current hazard; null when the hazard or
        /// pair is not stored.
        /// </summary>
        public DiagramItem FindEntry(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.Entity otherEntity) {
            var Hazard = currentHazard;

            if (!this.connectionEntries.ContainsKey(Hazard)) return null;

            if (entity != null && otherEntity != null) {
                var entriesByEntity = this.connectionEntries[Hazard];

                // The outer key is otherEntity and the inner key entity, matching how the pair
                // table is indexed.
                if (entriesByEntity.ContainsKey(otherEntity) && entriesByEntity[otherEntity].ContainsKey(entity)) return entriesByEntity[otherEntity][entity];
                else return null;
            } else {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Stores one item per grouping key, creating missing hazard and list levels; a later store
        /// for the same key replaces the earlier item.
        /// </summary>
        private void StoreEntry(Object groupKey, List<Tordaza.BowTieXP.Data.Entity> entities, 
                                                                               Tordaza.BowTieXP.Data.IBowTieList list, DiagramItem item) {
            var Hazard = this.currentHazard;

            var entriesByHazard = this.objectEntries;
            Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, DiagramItem>> groupsByList;
            if (!entriesByHazard.TryGetValue(Hazard, out groupsByList)) {
                groupsByList = new Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Object, DiagramItem>>();
                entriesByHazard[Hazard] = groupsByList;
            }

            Dictionary<Object, DiagramItem> itemsByGroup;
            if (!groupsByList.TryGetValue(list, out itemsByGroup)) {
                itemsByGroup = new Dictionary<Object, DiagramItem>();
                groupsByList[list] = itemsByGroup;
            }

            itemsByGroup[groupKey] = item;
        }

        /// <summary>
        /// Stores the item for an entity in a list under the current hazard, creating missing
        /// levels.
        /// </summary>
        private void StoreEntry(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.IBowTieList list, DiagramItem item) {
            var Hazard = this.currentHazard;

            if (entity != null && list != null) {
                Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>> entriesByList;
                if (this.documentEntries.ContainsKey(Hazard)) {
                    entriesByList = this.documentEntries[Hazard];
                } else {
                    entriesByList = new Dictionary<Tordaza.BowTieXP.Data.IBowTieList, Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>>();
                    this.documentEntries.Add(Hazard, entriesByList);
                }

                Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem> itemsByEntity;
                if (entriesByList.ContainsKey(list)) {
                    itemsByEntity = entriesByList[list];
                } else {
                    itemsByEntity = new Dictionary<Tordaza.BowTieXP.Data.Entity, DiagramItem>();
                    entriesByList.Add(list, itemsByEntity);
                }

                // An entity already stored for this list has its item replaced rather than added
                // twice.
                if (itemsByEntity.ContainsKey(entity)) {
                    itemsByEntity[entity] = item;
                } else {
                    itemsByEntity.Add(entity, item);
                }
            } else {
                // A null entity or list throws ApplicationException and nothing is stored.
                throw new ApplicationException();
            }
        }
    }
}
