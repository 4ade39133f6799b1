/*
 * Edit control for picking an Entity from a tree-shaped drop-down, with two optional buttons to
 * its right. Fill builds the nodes in order: the type's null-value entity when it has one, then
 * each entity with its same-type child entities nested recursively, then any recorded missing
 * lookup. Each node's Tag is the entity it shows, and that Tag is the control's value.
 * SetValueControlUIValue selects the node holding the very same instance as _value. Layout places
 * the visible buttons from the right edge and gives the combo the width that is left. Read-only
 * mode shows the selected text through SetReadOnlyText.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComboTreeBox = Tordaza.Windows.Forms.ComboTreeBox;

namespace Tordaza.BowTieXP.Controls
{
    public partial class DropDownTreeEdit : EditControlBase
    {
        /// <summary>
        /// Dispose sets this to null, which drops the delegate the control holds.
        /// </summary>
        public Action<BowTieCaseFile, DropDownTreeEdit> CustomFillAction = null;
        public DropDownTreeEdit()
        {
            BeginUpdate();

            InitializeComponent();
            useReadOnlyOverlayLabel = true;
            FixMyHeight();
            ValueControl = cbValue;

            // The designer captions are blanked so the buttons show only their images.
            button1.Text = "";
            button2.Text = "";

            EndUpdate();
        }
        
        /// <summary>
        /// The designer part declares no Dispose, so this override disposes components and also
        /// drops CustomFillAction.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.CustomFillAction = null;
                components.Dispose();

            }
            base.Dispose(disposing);
        }
        private void FixMyHeight()
        {
            int height = cbValue.Height + this.Padding.Top + this.Padding.Bottom;

            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, height);
            this.Height = height;

            LayoutCaption(true);
        }
        /// <summary>
        /// The height is fixed, and the area reread, only when the area's height differs from the
        /// combo's height.
        /// </summary>
        protected override void LayoutChildControls(Rectangle area)
        {
            if(area.Size.Height != cbValue.Height)
            {
                FixMyHeight();
                area = ValueControlsArea;
            }

            cbValue.Location = area.Location;

            // Button visibility handled here (not OnVisible... too early, too many issues)
            button1.Visible = _button1Visible;
            // Enabled values set here are overwritten by SetButtonsEnabledState at the end, which
            // also checks the per-button flags and whether any nodes exist.
            button2.Visible = _button2Visible;
            button2.Enabled = _button2Visible && !ReadOnly;
            button1.Enabled = _button1Visible && !ReadOnly;

            // The buttons are packed leftward from the area's right edge, with button2 outermost.
            // For example, with area X 154 and width 200 the edge is 354. A 25-wide button2 goes
            // to 329, and a gap of padding 2 plus margin 3 leaves 324. button1 then goes to 299,
            // and the next gap leaves 294.
            int buttonX = area.Location.X + area.Width; // at least for button2
            // The buttons sit one pixel above the combo's top.
            int buttonsY = cbValue.Location.Y - 1;

            if (_button2Visible)
            {
                // The image tag is stored on the button before the DPI helper updates that
                // button's image.
                this.button2.Tag = this.Button2ImageTag;
                Tordaza.Windows.Forms.DpiTools.UpdateOptionalImageFromSvg(this.button2);
                buttonX -= button2.Width;
                button2.Location = new Point(buttonX, buttonsY);

                buttonX -= this.Padding.Left + button2.Margin.Left;
            }

            if (_button1Visible)
            {
                this.button1.Tag = this.Button1ImageTag;
                Tordaza.Windows.Forms.DpiTools.UpdateOptionalImageFromSvg(this.button1);

                buttonX -= button1.Width;
                button1.Location = new Point(buttonX, buttonsY);

                buttonX -= this.Padding.Left + button1.Margin.Left;

            }

            // The remaining X is turned into a width measured from the area's left edge. In the
            // example, 294 - 154 gives a combo width of 140.
            buttonX -= area.Location.X;

            // Legacy code: Don't understand why some controls placing relative to
            // x = 0, others relative to x = area.Location.x 
            int cbValueWidth = buttonX;

            cbValue.Enabled = !ReadOnly;
            cbValue.Size = new Size(cbValueWidth, area.Height);

            SetButtonsEnabledState();
        }

        /// <summary>
        /// The new value is the selected node's Tag, or null when no node is selected.
        /// </summary>
        private void CbValue_SelectedNodeChanged(object sender, EventArgs e)
        {
            object val = null;
            ComboTreeNode node = cbValue.SelectedNode;
            if(node != null)
            {
                val = node.Tag;
            }
            HandleValueControlUIValueChanged(val);

            ShowReadOnlyText();
        }
        

        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();
            if(_value == null) cbValue.SelectedNode = null;
            else
            {
                // Tags and _value are both typed as object, so == compares references. If no node
                // holds that instance, the selection is cleared.
                ComboTreeNode target = cbValue.AllNodes.FirstOrDefault( n => n.Tag == _value);
                cbValue.SelectedNode = target;
            }

            ShowReadOnlyText();
        }

        /// <summary>
        /// Clear removes every node and disables both buttons. It leaves _value untouched.
        /// </summary>
        public override void Clear()
        {
            button1.Enabled = false;
            button2.Enabled = false;
            cbValue.Nodes.Clear();
        }

        public int DropDownWidth
        {
            get { return cbValue.DropDownWidth; }
            set { cbValue.DropDownWidth = value; }
        }

        /// <summary>
        /// Only strict subclasses of Entity are accepted, so Entity itself also raises
        /// ApplicationException. The list used is the case file's top-level collection for that
        /// type.
        /// </summary>
        public void Fill(BowTieCaseFile bc, Type entityType, bool restoreSelection = false)
        {
            if (entityType.IsSubclassOf(typeof(Entity)))
            {
                IBowTieList bpList = bc.GetTopLevelCollectionForType(entityType);
                Fill(bpList, restoreSelection);
            }
            else throw new System.ApplicationException("DropDownTree.Fill(Type entityType) only valid for Entity.");
        }

        /// <summary>
        /// The drop-down is set to 500 by 400. UI events are suppressed during the rebuild, so
        /// clearing and adding nodes does not reach HandleValueControlUIValueChanged. When
        /// restoreSelection is true, the previously selected entity is reselected by reference
        /// after EndUpdate. If that entity is no longer present, the restore is skipped.
        /// </summary>
        public void Fill(IBowTieList list, bool restoreSelection = false)
        {
            cbValue.DropDownWidth = 500;
            cbValue.DropDownHeight = 400;

            bool oldHandleUIEvents = handleUIEvents;
            handleUIEvents = false;
            BowTieCaseFile bc = list.Owner.OwningBowTieCaseFile;
            Entity oldSelection = null;

            if(restoreSelection && cbValue.SelectedNode != null)
            {
                oldSelection = cbValue.SelectedNode.Tag as Entity;
            }
            cbValue.Nodes.Clear();

            cbValue.BeginUpdate();
            var entityType = list.ItemType; // ALL classes in a non hierarchical collection are same type
            // For types that have one, the null-value entity always becomes the first root node.
            if (BowTieCaseFile.HasNullValue(entityType))
            {
                Entity nullEntity = bc.GetNullValueForType(entityType);
                cbValue.Nodes.Add(CreateComboTreeNode(nullEntity));
            }

            foreach (Entity et in list)
            {
                var node = CreateComboTreeNode(et);
                cbValue.Nodes.Add(node);

                var childList = FindHierachicalChildList(et);
                if (childList != null) Fill_Core(node, childList);
            }

            if(bc.MissingLookups.ContainsKey(list.ItemType))
            {
                // The single MissingLookups entry for the item type is wrapped in a one-element
                // array, so exactly one extra root node is added at the end.
                foreach (var missingLookup in new[] { bc.MissingLookups[list.ItemType] })
                {
                    cbValue.Nodes.Add(CreateComboTreeNode(missingLookup));
                }
            }

            cbValue.EndUpdate();

            if (restoreSelection && oldSelection != null)
            {
                var restore = cbValue.AllNodes.Where(n => n.Tag == oldSelection).FirstOrDefault();
                if (restore != null) cbValue.SelectedNode = restore;
            }

            SetButtonsEnabledState();
            handleUIEvents = oldHandleUIEvents;
        }

        /// <summary>
        /// The tree is built depth-first. Each entity's nested same-type collection becomes child
        /// nodes, to any depth.
        /// </summary>
        private void Fill_Core(ComboTreeNode parentNode, IBowTieList list)
        {
            foreach (Entity et in list)
            {
                var node = CreateComboTreeNode(et);
                parentNode.Nodes.Add(node);

                var childList = FindHierachicalChildList(et);
                if (childList != null) Fill_Core(node, childList);
            }
        }

        /// <summary>
        /// Returns a child collection that is same as this instance type, if any.
        /// </summary>
        /// <returns>null, if no child collection is same type as this instance's type</returns>
        private IBowTieList FindHierachicalChildList(Entity et)
        {
            // Only an exact type match counts, so a collection of a subclass is not treated as a
            // child list. The first matching collection wins.
            Type thisType = et.GetType();

            foreach (var ci in et.GetChildCollectionInfos())
            {
                if (ci.CollectionItemType == thisType) return ci.Collection;
            }

            return null;
        }

        private ComboTreeNode CreateComboTreeNode(Entity et)
        {
            string t = et.Text;
            // The node label is the Description for IHasDescription entities, and Text otherwise.
            if (et is IHasDescription) t = ((IHasDescription)et).Description;

            ComboTreeNode rtn = new ComboTreeNode(t) { Tag = et };
            return rtn;
        }

        /// <summary>
        /// Changing visibility re-runs the layout, which hides or shows the button and resizes the
        /// combo.
        /// </summary>
        private bool _button1Visible = false;
        public bool Button1Visible
        {
            get { return _button1Visible; }
            set
            {
                if(_button1Visible != value)
                {
                    _button1Visible = value;
                    PerformLayoutChildControls();
                }
            }
        }

        private string _button1ImageTag = "";
        public string Button1ImageTag
        {
            get { return _button1ImageTag; }
            set
            {
                if (_button1ImageTag != value)
                {
                    _button1ImageTag = value;
                    PerformLayoutChildControls();
                }
            }
        }
        public String Button1ToolTip
        {
            get { return toolTip1.GetToolTip(button1); }
            set { toolTip1.SetToolTip(button1, value); }
        }
        /// <summary>
        /// This flag only feeds SetButtonsEnabledState. The button is actually enabled only if it
        /// is also visible, the tree has nodes and the control is not read-only.
        /// </summary>
        private bool _button1Enabled = true;
        public bool Button1Enabled
        {
            get { return _button1Enabled; }
            set
            {
                if(_button1Enabled != value)
                {
                    _button1Enabled = value;
                    SetButtonsEnabledState();
                }
            }
        }

        public Image Button1Image
        {
            get { return button1.Image; }
            set {  button1.Image = value; }
        }

        public ContentAlignment Button1ImageAlign
        {
            get { return button1.ImageAlign; }
            set { button1.ImageAlign = value; }
        }


        bool _button2Visible = false;
        public bool Button2Visible
        {
            get { return _button2Visible; }
            set
            {
                if (_button2Visible != value)
                {
                    _button2Visible = value;
                    PerformLayoutChildControls();
                }
            }
        }

        private bool _button2Enabled = true;
        public bool Button2Enabled
        {
            get { return _button2Enabled; }
            set
            {
                if(_button2Enabled != value)
                {
                    _button2Enabled = value;
                    SetButtonsEnabledState();
                }
            }
        }

        public Image Button2Image
        {
            get { return button2.Image; }
            set { button2.Image = value; }
        }

        public ContentAlignment Button2ImageAlign
        {
            get { return button2.ImageAlign; }
            set { button2.ImageAlign = value; }
        }

        public event EventHandler Button1Click;
        /// <summary>
        /// Calling OnButton1Click raises the event directly. A real click goes through
        /// button1_Click, which drops clicks while the button is hidden or UI events are
        /// suppressed.
        /// </summary>
        public void OnButton1Click()
        {
            Button1Click?.Invoke(this, new EventArgs());
        }
        private void button1_Click(object sender, EventArgs e)
        {
            if (!_button1Visible) return;
            if (!handleUIEvents) return;
            OnButton1Click();
        }

        /// <summary>
        /// Like Button1ImageTag, a change re-runs the layout, which reapplies the tag and the
        /// image.
        /// </summary>
        private string _button2ImageTag = "";
        public string Button2ImageTag
        {
            get { return _button2ImageTag; }
            set
            {
                if (_button2ImageTag != value)
                {
                    _button2ImageTag = value;
                    PerformLayoutChildControls();
                }
            }
        }
        public String Button2ToolTip
        {
            get { return toolTip1.GetToolTip(button2); }
            set { toolTip1.SetToolTip(button2, value); }
        }


        public event EventHandler Button2Click;
        public void OnButton2Click()
        {
            Button2Click?.Invoke(this, new EventArgs());
        }
        private void button2_Click(object sender, EventArgs e)
        {
            if (!_button2Visible) return;
            if (!handleUIEvents) return;
            OnButton2Click();
        }

        /// <summary>
        /// anyNodes is false when AllNodes is null or empty, so an empty tree disables both
        /// buttons.
        /// </summary>
        private void SetButtonsEnabledState()
        {
            var anyNodes = cbValue.AllNodes?.Any() ?? false;

            button1.Enabled = anyNodes && _button1Visible && _button1Enabled && !this.ReadOnly;
            button2.Enabled = anyNodes && _button2Visible && _button2Enabled && !this.ReadOnly;
        }

        /// <summary>
        /// This does nothing unless the control is read-only. No selection, or a null-value entity,
        /// shows an empty string. Otherwise the node's label is shown.
        /// </summary>
        protected override void ShowReadOnlyText()
        {
            if (!ReadOnly) return;

            ComboTreeNode t = cbValue.SelectedNode;

            String txt = "";
            if(t != null)
            {
                Entity et = t.Tag as Entity;
                if(et != null && et.IsNullValue)
                {
                    txt = "";
                }
                else txt = t.Text;
            }
            SetReadOnlyText(txt);
        }
    }
}
