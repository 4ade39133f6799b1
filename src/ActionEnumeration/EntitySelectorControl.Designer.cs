using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public partial class EntitySelectorControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EntitySelectorControl));
            this._searchTextBox = new System.Windows.Forms.TextBox();
            this._label = new System.Windows.Forms.Label();
            this._entitiesListView = new global::Tordaza.Windows.Forms.ClvListView();
            this._checkBoxShowAllSubTree = new System.Windows.Forms.CheckBox();
            this._buttCollapse = new System.Windows.Forms.Button();
            this._buttExpand = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _searchTextBox
            // 
            resources.ApplyResources(this._searchTextBox, "_searchTextBox");
            this._searchTextBox.Name = "_searchTextBox";
            this._searchTextBox.TextChanged += new System.EventHandler(this.OnSearchTextBox);
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            this._label.Tag = "Search";
            this._label.TextChanged += new System.EventHandler(this.OnSearchTextBox);
            // 
            // _entitiesListView
            // 
            this._entitiesListView.AllowColumnReorder = true;
            this._entitiesListView.AllowDrop = true;
            this._entitiesListView.AllowMultiColumnSort = true;
            this._entitiesListView.AllowMultiSelect = true;
            resources.ApplyResources(this._entitiesListView, "_entitiesListView");
            this._entitiesListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            this._entitiesListView.HideSelection = false;
            this._entitiesListView.Name = "_entitiesListView";
            this._entitiesListView.NonReorderableColumnsFromLeft = 1;
            this._entitiesListView.VerticalScrollBarValue = 0;
            this._entitiesListView.DoubleClick += new System.EventHandler(this.OnEntityDoubleClicked);
            // 
            // _checkBoxShowAllSubTree
            // 
            resources.ApplyResources(this._checkBoxShowAllSubTree, "_checkBoxShowAllSubTree");
            this._checkBoxShowAllSubTree.Name = "_checkBoxShowAllSubTree";
            this._checkBoxShowAllSubTree.UseVisualStyleBackColor = true;
            this._checkBoxShowAllSubTree.CheckedChanged += new System.EventHandler(this.OnCheckBoxShowAll);
            // 
            // _expandListView16
            // 
            resources.ApplyResources(this._buttCollapse, "_expandListView16");
            this._buttCollapse.Name = "_expandListView16";
            this._buttCollapse.Tag = "ExpandList16";
            this._buttCollapse.Click += new System.EventHandler(this.OnCollapseAll);
            // 
            // _buttExpand
            // 
            resources.ApplyResources(this._buttExpand, "_buttExpand");
            this._buttExpand.Name = "_buttExpand";
            this._buttExpand.Tag = "Expand";
            this._buttExpand.Click += new System.EventHandler(this.OnExpandAll);
            // 
            // ChooseEntityInTreeControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._searchTextBox);
            this.Controls.Add(this._entitiesListView);
            this.Controls.Add(this._checkBoxShowAllSubTree);
            this.Controls.Add(this._buttCollapse);
            this.Controls.Add(this._buttExpand);
            this.Controls.Add(this._label);
            this.Name = "ChooseEntityInTreeControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private sealed class CompositeFilter : global::Tordaza.Windows.Forms.IClvFilter
        {
            private readonly IList<IClvFilter> _filters = new List<IClvFilter>(); 

            public CompositeFilter() {
            }

            public IList<IClvFilter> Filters
            {
                get {
                    return _filters; 
                }
            }

            public bool Belongs(ClvItem item) {
                foreach (IClvFilter filter in _filters) {
                    if (!filter.Belongs(item)) { 
                        return false; 
                    }
                }

                return true; //return true if it is unfiltered
            }
        }

        private sealed class TextSearchFilter : global::Tordaza.Windows.Forms.IClvFilter
        {
            private TextMatchOptions _searchOptions;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            private string[] _searchTerms;

            public TextSearchFilter(TextMatchOptions textMatchOptions) {
                this._searchOptions = textMatchOptions;
            }

            public string[] SearchTerms {
                get {
                    return _searchTerms;
                }
                set {
                    _searchTerms = value;
                }
            }

            public bool Belongs(ClvItem item) {
                if (item == null) { return false; }
                if (SearchTerms == null || SearchTerms.Length == 0) { return true; }
                if (item.SubItems.Count == 0) { return false; }
                if (CheckItem(item)) { return true; }
                return false;
            }

            private bool CheckItem(ClvItem item) {
                if (CheckSubItemsMatchingAnySearchTerms(item)) { return true; }
                if (item.Items.Count == 0 && item.ParentItem != null) // let children show their parent
                    if (CheckSubItemsMatchingAnySearchTerms(item.ParentItem)) { return true; }

                foreach (ClvItem next_item in item.Items) {
                    if (CheckItem(next_item)) { return true; }
                }
                return false;
            }

            private bool CheckSubItemsMatchingAnySearchTerms(ClvItem item) {
                for (int i = 0; i < item.SubItems.Count; i++) {
                    string compareWith = item.SubItems[i].Text;
                    StringMatch[] matchedPositions = EntitySearch.SearchText(compareWith, _searchOptions, SearchTerms);
                    if (matchedPositions.Length != 0) {
                        return true;
                    }
                }
                return false;
            }
        }

        private System.Windows.Forms.TextBox _searchTextBox;
        private System.Windows.Forms.Label _label;
        private global::Tordaza.Windows.Forms.ClvListView _entitiesListView;
        private System.Windows.Forms.CheckBox _checkBoxShowAllSubTree;
        private System.Windows.Forms.Button _buttCollapse;
        private System.Windows.Forms.Button _buttExpand;
    }
}
