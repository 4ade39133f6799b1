/*
 * Saves and restores the picker's state through the shared config: the selected tab, the type
 * selected in each of the two lists, and the types shown under expanded parents. Types are stored
 * as full names, with lists joined by ';', and are looked up again by reflection in the assembly
 * that defines BowTieReportSectionBase. PersistSettings first calls CaptureSelectedTypes to copy
 * the live lists into fields, then writes those fields; RestoreState only refills the fields and
 * does not touch the lists. The rest drives the search box: each text change reapplies the filter
 * to allReportsListView and places a hint image that shows only while the box is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed partial class IncidentForm : Form
    {
        #region Dispose
        /// <summary>
        /// Components are disposed only when disposing is true; the base call runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        private void RestoreState()
        {
            WindowPlacementStore.Instance.RestoreWindowPosition(this, Name);

            string selTab = Tordaza.BowTieXP.Config.Inst.GetValue("ElementPickerFormSelectedTab", "");
            // Any other stored value, including the empty default, selects allReportsTab, which
            // matches PersistSettings writing an empty string for every tab but deprecatedTab.
            if (selTab == "PreventionTree") tabs.SelectedTab = deprecatedTab;
            else tabs.SelectedTab = allReportsTab;

            // Names are looked up only in this one assembly, and GetType returns null for a name
            // it cannot find there. Such a name is skipped, and the field keeps its previous
            // value.
            Assembly thisAssembly = Assembly.GetAssembly(typeof(BowTieReportSectionBase));

            string xFragment = Tordaza.BowTieXP.Config.Inst.GetValue("CurrentCauseType", "");
            if (xFragment != "")
            {
                Type tmpType = thisAssembly.GetType(xFragment);
                if (tmpType != null) this.selectedType = tmpType;
            }
            
            xFragment = Tordaza.BowTieXP.Config.Inst.GetValue("CurrentConsequenceType", "");
            if (xFragment != "")
            {
                Type tmpType = thisAssembly.GetType(xFragment);
                if (tmpType != null) this.lastType = tmpType;
            }

            string[] ss = new string[0];
            xFragment = Tordaza.BowTieXP.Config.Inst.GetValue("PreventionTreeSelectedTypes");
            // RemoveEmptyEntries drops the empty piece left by the trailing ';' that
            // PersistSettings writes, so "A.B;C.D;" yields two names.
            if (xFragment != "") ss = xFragment.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Clearing first means the restored list replaces the current contents instead of
            // merging with them; the Contains check drops repeated names.
            expandedTypes2.Clear();
            foreach (string s in ss)
            {
                Type tmpType = thisAssembly.GetType(s);
                if (tmpType != null)
                {
                    if (!expandedTypes2.Contains(tmpType)) expandedTypes2.Add(tmpType);
                }
            }

            ss = new string[0];
            xFragment = Tordaza.BowTieXP.Config.Inst.GetValue("MitigationTreeSelectedTypes");
            if (xFragment != "") ss = xFragment.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            expandedTypes.Clear();
            foreach (string s in ss)
            {
                Type tmpType = thisAssembly.GetType(s);
                if (tmpType != null)
                {
                    if (!expandedTypes.Contains(tmpType)) expandedTypes.Add(tmpType);
                }
            }
            
        }

        private void PersistSettings(object sender, EventArgs e)
        {
            Tordaza.BowTieXP.Config.Inst.SaveSettings(this, "ElementPickerForm");
            
            // Only deprecatedTab is recorded by name; every other tab is saved as an empty string.
            string currentTab = "";
            if (tabs.SelectedTab == deprecatedTab) currentTab = "PreventionTree";
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary["ElementPickerFormSelectedTab"] = currentTab;

            // This must run before the writes below so the fields reflect the lists as they are
            // now rather than as they were restored.
            CaptureSelectedTypes();
            
            string s = "";
            if (this.selectedType != null) s = this.selectedType.FullName;
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary["CurrentCauseType"] = s;
            
            s = "";
            if (this.lastType != null) s = this.lastType.FullName;
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary["CurrentConsequenceType"] = s;

            s = "";
            // Each name is followed by ';', so two types give "A;B;" and an empty list gives "".
            foreach (Type t in expandedTypes2) s += t.FullName + ";";
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary["PreventionTreeSelectedTypes"] = s;

            s = "";
            foreach (Type t in expandedTypes) s += t.FullName + ";";
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary["MitigationTreeSelectedTypes"] = s;
        }
        
        private void CaptureSelectedTypes()
        {
            // When a list has no items, its fields are left untouched, so values loaded by
            // RestoreState survive a save even if that list was never filled.
            if (allReportsListView.Items.Count > 0)
            {
                this.contextItem = null;
                this.selectedType = null;
                if (allReportsListView.SelectedItems.Count > 0)
                {
                    // Only the first selected item counts, and its Tag is cast straight to Type.
                    if (allReportsListView.SelectedItems[0].Tag != null) selectedType = ((Type)allReportsListView.SelectedItems[0].Tag);
                }
                this.expandedTypes2.Clear();
                CollectExpandedTypes(allReportsListView.Items, expandedTypes2);
            }

            if (deprecatedList.Items.Count > 0)
            {
                this.lastType = null;
                if (deprecatedList.SelectedItems.Count > 0)
                {
                    if (deprecatedList.SelectedItems[0].Tag != null) lastType = ((Type)deprecatedList.SelectedItems[0].Tag);
                }
                this.expandedTypes.Clear();
                CollectExpandedTypes(deprecatedList.Items, expandedTypes);
            }
        }

        /// <summary>
        /// Walks the tree depth-first. An item's type is collected when its own parent is expanded,
        /// so top-level items are never collected. The walk descends into children whether or not
        /// they are expanded.
        /// </summary>
        private void CollectExpandedTypes(ClvItemCollection items, List<Type> types)
        {
            foreach (ClvItem item in items)
            {
                if (item.Tag != null && item.ParentItem != null && item.ParentItem.Expanded)
                {
                    Type tmpType = (Type)item.Tag;
                    if (!types.Contains(tmpType)) types.Add(tmpType);
                }
                CollectExpandedTypes(item.Items, types);
            }

        }
        private void OnSearchBoxTextChanged(object sender, EventArgs e)
        {
            // No override is passed, so the hint's visibility follows the box's current focus.
            PositionSearchHint(null);

            // do the filtering
            filter.FilterText = searchBox.Text;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            if (!string.IsNullOrEmpty(this.filter.FilterText))
            {
                // only filter if the filter text is not empty
                // this way we can keep all elements in the filter to build a filtered tree structure
                // containing all parents even if the parent does not match the filter string itself
                allReportsListView.SetFilter(this.filter);
            }
            else
            {
                // remove the filter if the filter text is empty
                allReportsListView.SetFilter(null);
            }

            // get all selected items which are not marked as filtered
            List<ClvItem> list = new List<ClvItem>();
            // The items are gathered into a separate list before being deselected, so
            // SelectedItems is not changed while it is being enumerated.
            foreach (ClvItem item in allReportsListView.SelectedItems)
            {
                if (!item.IsFiltered)
                {
                    list.Add(item);
                }
            }
            // deselect the collected items
            foreach (ClvItem item in list)
            {
                item.Selected = false;
            }

            // expand the parents of the filtered items
            allReportsListView.BeginUpdate();
            // BeginUpdate and EndUpdate wrap the expansion so the control redraws once rather than
            // once for every parent it expands.
            this.filter.ExpandFilteredParents(allReportsListView.Items);
            allReportsListView.EndUpdate();
            
            allReportsListView.Invalidate();
        }
        private void OnSearchBoxVisibleChanged(object sender, EventArgs e)
        {
            PositionSearchHint(null);
        }

        private void OnSearchBoxEnter(object sender, EventArgs e)
        {
            // Passing true makes the hint show whenever the text is empty, without consulting
            // Focused.
            PositionSearchHint(true);
        }

        private void OnSearchBoxLeave(object sender, EventArgs e)
        {
            PositionSearchHint(null);
        }

        private void OnSearchBoxResized(object sender, EventArgs e)
        {
            PositionSearchHint(null);
        }

        private void PositionSearchHint(bool? overrideExitEvent = null)
        {
            // A 2-pixel margin defined at 96 DPI, scaled to this form's DPI.
            int margin = DpiControlExtensions.From96Dpi(this, 2);

            // Pins logoBox to the right edge inside searchBox, with one margin from the right and
            // half a margin from the top. Integer division applies here, so a margin of 3 gives a
            // top offset of 1.
            logoBox.Location = new System.Drawing.Point(searchBox.Location.X + searchBox.Width - logoBox.Width - margin, searchBox.Location.Y + margin / 2);
            // The hint needs empty text. With an override, it also needs that override to be true.
            // Without one, the box must not be focused: empty text with focus hides it, and empty
            // text without focus shows it.
            bool visible = searchBox.Text == "";
            if (overrideExitEvent.HasValue) visible = visible && overrideExitEvent.Value;
            else visible = visible && !searchBox.Focused;
            logoBox.Visible = visible;
        }
        private void ExpandFirstLevel(object sender, EventArgs e)
        {
            // Only Items[0] is treated as the root; any other top-level items are left as they
            // are.
            if (allReportsListView.Items.Count == 0) return;

            allReportsListView.BeginUpdate();

            ClvItem rootItem = allReportsListView.Items[0];
            rootItem.Expanded = true;

            foreach (ClvItem cItem in rootItem.Items)
            {
                cItem.Expanded = true;
            }
            allReportsListView.EndUpdate();
        }

        private void CollapseFirstLevel(object sender, EventArgs e)
        {
            if (allReportsListView.Items.Count == 0) return;
            allReportsListView.BeginUpdate();

            ClvItem rootItem = allReportsListView.Items[0];
            // The root stays expanded so that its children remain visible; only their own subtrees
            // are collapsed.
            rootItem.Expanded = true;

            foreach (ClvItem cItem in rootItem.Items)
            {
                cItem.Expanded = false;
            }
            allReportsListView.EndUpdate();
            // The selection is cleared after collapsing.
            allReportsListView.SelectedItems.Clear();
        }

        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            // Repaints allReportsTab whenever the splitter moves.
            allReportsTab.Invalidate();
        }
    }
}
