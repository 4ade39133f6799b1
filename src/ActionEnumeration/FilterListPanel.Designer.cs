namespace ActionEnumeration
{
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public sealed class FilterListPanel : UserControl
    {
        public FilterListPanel()
        {
            InitializeComponent();

            ScaleConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
            VisibleChanged += FilterMenu_VisibleChanged;
        }

        private void FilterMenu_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && lastDpi != this.GetDeviceDpi())
                ScaleConstants(lastDpi, this.GetDeviceDpi());
        }

        #region Common Adjustments for Different Font Sizes

        private int lastDpi;

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            ScaleConstants(deviceDpiOld, deviceDpiNew);
        }

        private void ScaleConstants(int dpiOld, int dpiNew)
        {
            RescaleComponents(dpiNew);
            lastDpi = dpiNew;
        }
        #endregion

        #region Common Adjustments for Different Font Sizes

        private void ScaleFlConstants()
        {
            RescaleComponents(lastDpi);
        }
        #endregion

        private void RescaleComponents(int dpi)
        {
            if (filterItems.Count == 0)
            {
                Size = new System.Drawing.Size(0, 0);
                return;
            }
            else
            {
                int y = 0, x = 0;
                int maxItemsWidth = 0;

                foreach (FilterItemControl item in filterItems)
                {
                    item.LayoutControls(dpi);

                    if (item.Width > maxItemsWidth)
                        maxItemsWidth = item.Width;

                    item.Location = new System.Drawing.Point(x, y);

                    y += item.Height + Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, 1);
                }

                var yp = y;
                var mh = Tordaza.Windows.Forms.DpiTools.From96Dpi(this, 400);
                if (yp > mh)
                {
                    yp = mh;
                    Size = new System.Drawing.Size(maxItemsWidth, yp);
                    MaximumSize = new System.Drawing.Size(yp, mh);
                    AutoScroll = true;
                }
                else
                {
                    Size = new System.Drawing.Size(maxItemsWidth, yp);
                    MaximumSize = System.Drawing.Size.Empty;
                }
            } 
        }

        #region Add/Remove Filter Items

        private void AddFilterItem(string name, AdvFilterSettings settings)
        {
            var addControl = new FilterItemControl();
            addControl.Name = $"c_filter_{settings.GetHashCode().ToString()}";
            Controls.Add(addControl);
            
            addControl.SelectionChanged += addControl_FilterApplyClick;
            addControl.FilterChanged += addControl_FilterDeleteClick;

            filterItems.Add(addControl);
            addControl.Filter = settings;
            addControl.Text = name;
        }

        private void ClearFilterItems()
        {
            Width = Tordaza.Windows.Forms.DpiTools.From96Dpi(this, 10);
            foreach (FilterItemControl item in filterItems)
            {
                item.SelectionChanged -= addControl_FilterApplyClick;
                item.FilterChanged -= addControl_FilterDeleteClick;
                this.Controls.Remove(item);
            }

            Console.WriteLine("count before add: " + EntryCount + "");
            filterItems.Clear();

            MaximumSize = System.Drawing.Size.Empty;
            AutoScroll = false;
        }

        public void Reload()
        {
            ClearFilterItems();

            var filters = AdvancedDiagramFilter.LoadAllSettings();
            foreach (var filter in filters.Keys)
                AddFilterItem(filters[filter], filter);

            ScaleFlConstants();
            Console.WriteLine("count now: " + EntryCount + "");
        }
        #endregion

        #region Control Events

        private void addControl_FilterDeleteClick(object sender, EventArgs e)
        {
            var onThis = sender as FilterItemControl;
            if (sender == null) return;

            OnFilterDeleteClick(onThis.Text, onThis.Filter);
        }

        private void addControl_FilterApplyClick(object sender, EventArgs e)
        {
            var onThis = sender as FilterItemControl;
            if (sender == null) return;

            OnFilterApplyClick(onThis.Text, onThis.Filter);
        }
        #endregion

        #region Events

        public event EventHandler SelectionChanged;

        private void OnFilterApplyClick(string name, AdvFilterSettings filter)
        {
            this.SelectedFilter = filter;
            this.SelectedName = name;
            this.SelectionChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler FilterChanged;

        private void OnFilterDeleteClick(string name, AdvFilterSettings filter)
        {
            this.SelectedFilter = filter;
            this.SelectedName = name;
            this.FilterChanged?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Fields

        private ToolTip toolTip;
        private readonly List<FilterItemControl> filterItems = new List<FilterItemControl>();
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Properties

        public AdvFilterSettings SelectedFilter { get; private set; }

        public string SelectedName { get; private set; }
        #endregion
        #region Collection View

        #region Filter Item Count

        public int EntryCount
        {
            get
            {
                return filterItems.Count;
            }
        }
        #endregion
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterListPanel));
            toolTip = new ToolTip(components);
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "FilterListPanel";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}
