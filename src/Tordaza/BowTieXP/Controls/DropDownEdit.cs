/*
 * A drop-down editor built on EditControlBase: a pick-only combo box with up to two optional image
 * buttons to its right. Each Fill overload replaces the combo's items with ComboItem wrappers
 * built from entities, enum values, strings or (object, text) pairs. While it does so,
 * handleUIEvents is turned off so the refill is not taken as user input, and with restorevalue the
 * earlier selection is chosen again through Value. A user's pick flows from SelectedIndexChanged
 * into HandleValueControlUIValueChanged as the wrapped object, and SetValueControlUIValue goes the
 * other way, finding the item whose object is _value. Layout places the buttons from the right
 * edge inward and gives the combo whatever width is left, while SetButtonsEnabledState decides
 * whether each button can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Controls
{
    public class DropDownEdit : EditControlBase
    {
        /// <summary>
        /// Setup runs between BeginUpdate and EndUpdate. The button captions the designer sets are
        /// blanked because the buttons show images, which are applied from their tags during
        /// layout.
        /// </summary>
        public DropDownEdit()
        {
            BeginUpdate();

            InitializeComponent();

            useReadOnlyOverlayLabel = true;
            FixMyHeight();

            // Registers the combo as the value control with the base class.
            ValueControl = cbValue;

            button1.Text = "";
            button2.Text = "";
            EndUpdate();
        }

        /// <summary>
        /// The CustomFillAction delegate is dropped only on the disposing path, and only when the
        /// designer container exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                CustomFillAction = null;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Height is the combo height plus top and bottom padding; with the designer's 21-pixel
        /// combo and padding of 2 this gives 25. The minimum height is raised to match, and the
        /// minimum width is kept.
        /// </summary>
        private void FixMyHeight()
        {
            var h = this.cbValue.Height + this.Padding.Top + this.Padding.Bottom;

            this.MinimumSize = new System.Drawing.Size(MinimumSize.Width, h);
            this.Height = h;
            LayoutCaption(true);
        }

        /// <summary>
        /// If the area's height differs from the combo's height, the control's height is fixed
        /// first and the area is read again from the base. Button2 then takes the rightmost slot
        /// and button1 sits left of it, and the combo gets the rest of the width. For example, take
        /// area X 184 and width 188, buttons 25 wide, padding 2 and a button margin of 3. The right
        /// edge is 372, button2 goes at 347, button1 goes at 342 − 25 = 317, and the combo is 312 −
        /// 184 = 128 wide.
        /// </summary>
        protected override void LayoutChildControls(Rectangle area)
        {
            if (area.Size.Height != this.cbValue.Height)
            {
                FixMyHeight();
                area = ValueControlsArea;
            }

            cbValue.Location = area.Location;

            // Enabled is set here from visibility and ReadOnly only; SetButtonsEnabledState at the
            // end of the method overwrites it with the full rule.
            this.button1.Visible = _button1Visible;

            this.button2.Visible = _button2Visible;
            this.button2.Enabled = _button2Visible && !this.ReadOnly;
            this.button1.Enabled = _button1Visible && !this.ReadOnly;

            var nextX = area.Location.X + area.Width;

            // Buttons are placed one pixel above the combo's top.
            var buttonsTop = cbValue.Location.Y - 1;

            if (_button2Visible)
            {
                // The image tag is set just before the button image is refreshed at size 16, so a
                // changed tag shows up on the next layout.
                this.button2.Tag = this.Button2ImageTag;
                Tordaza.Windows.Forms.DpiTools.UpdateOptionalImageFromSvg(this.button2, 16);

                nextX -= this.button2.Width;
                this.button2.Location = new System.Drawing.Point(nextX, buttonsTop);

                nextX -= this.Padding.Left + button2.Margin.Left;
            }

            if (_button1Visible)
            {
                this.button1.Tag = this.Button1ImageTag;
                Tordaza.Windows.Forms.DpiTools.UpdateOptionalImageFromSvg(this.button1, 16);

                nextX -= this.button1.Width;
                this.button1.Location = new System.Drawing.Point(nextX, buttonsTop);

                nextX -= this.Padding.Left + button1.Margin.Left;
            }

            // nextX holds an absolute right edge; subtracting the area's left edge turns it into
            // the combo's width.
            nextX -= area.Location.X;

            var width = nextX;
            this.cbValue.Enabled = !this.ReadOnly;
            cbValue.Size = new System.Drawing.Size(width, area.Height);

            SetButtonsEnabledState();
        }

        /// <summary>
        /// Turns the selected row into its wrapped object. No selection (index −1), or a row that
        /// is not a ComboItem, reports null to the base class. The read-only text is then
        /// refreshed.
        /// </summary>
        private void CbValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            object value = null;

            var index = this.cbValue.SelectedIndex;
            if (index >= 0)
            {
                if (this.cbValue.Items[index] is ComboItem item)
                {
                    value = item.Object;
                }
            }

            HandleValueControlUIValueChanged(value);
            ShowReadOnlyText();
        }

        /// <summary>
        /// Finds the first item whose object matches _value by linear search; if _value is null or
        /// nothing matches, the index stays −1 and the selection is cleared. Enum values are
        /// compared with Object.Equals because a boxed enum is a separate box each time: two boxes
        /// holding the same value fail the reference test == but pass Equals. Every other value
        /// must be the very same instance.
        /// </summary>
        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();

            var index = -1;

            if (_value != null)
            {
                if (this.cbValue.Items != null)
                {
                    var isEnum = _value is System.Enum;

                    for (var n = 0; n < this.cbValue.Items.Count; n++)
                    {
                        var comboItem = this.cbValue.Items[n] as ComboItem;
                        var foundIt = isEnum ?
                            Object.Equals(comboItem.Object, _value) :
                            comboItem.Object == _value;

                        if (foundIt)
                        {
                            index = n;
                            break;
                        }
                    }
                }
            }

            cbValue.SelectedIndex = index;
            ShowReadOnlyText();
        }

        /// <summary>
        /// DataSource is set to null before Items is cleared, because WinForms does not allow Items
        /// to be changed while a DataSource is bound. Buttons are then disabled, since the list is
        /// empty.
        /// </summary>
        public override void Clear()
        {
            this.cbValue.DataSource = null;
            this.cbValue.Items.Clear();
            SetButtonsEnabledState();
        }

        public int DropDownWidth
        {
            get
            {
                return this.cbValue.DropDownWidth;
            }

            set
            {
                this.cbValue.DropDownWidth = value;
            }
        }

        /// <summary>
        /// Picks a list from the property type. An Entity subclass that has a null value gets all
        /// matching entities from the case file; an enum gets every value, labelled with its
        /// ToString; any other type empties the list. The event flag is saved and restored, so a
        /// nested Fill that does the same leaves it correct.
        /// </summary>
        public void Fill(Tordaza.BowTieXP.Data.BowTieCaseFile btf, Type pType, bool restorevalue = false)
        {
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;

            // Determine if the property type is an entity.

            if (pType.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.Entity)) &&
                Tordaza.BowTieXP.Data.BowTieCaseFile.HasNullValue(pType))
            {
                var entities = btf.GetAllEntitiesForBinding(pType);
                Fill(entities, restorevalue);
            }
            else if (pType.IsEnum)
            {
                var v = Enum.GetValues(pType);
                // Enum.GetValues returns an untyped Array; copying into Enum[] boxes each value so
                // it can be paired with its name, and the pairs then match the (Enum, string)
                // overload.
                Enum[] items = new Enum[v.Length];
                Array.Copy(v, items, v.Length);
                var tuples = items.Select(e => (e, e.ToString()));
                Fill(tuples, restorevalue);
            }
            else this.Clear();

            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// Rebuilds the list from entities. With restorevalue, the earlier selected object is set
        /// again. If it is not in the new list, the first entity that FromObjects reports is
        /// selected instead, so the result is empty only when that entity is null.
        /// </summary>
        public void Fill(IEnumerable<Tordaza.BowTieXP.Data.Entity> entities, bool restorevalue = false)
        {
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;
            var cb = this.cbValue;
            ComboItem saveItem = null;
            if (restorevalue && (cb.SelectedItem is ComboItem))
                saveItem = (ComboItem)cb.SelectedItem;
            this.Clear();
            Tordaza.BowTieXP.Data.Entity firstEntity;
            var citems = ComboItem.FromObjects(entities, out firstEntity);
            cb.DataSource = null;
            cb.Items.Clear();
            cb.Items.AddRange(citems);
            if (restorevalue)
            {
                if (saveItem != null) Value = saveItem.Object;
                // Very important. If the Value that we are setting is still not present on new list
                // then set the first item on the list.
                if (cb.SelectedIndex == -1 && firstEntity != null)
                {
                    // NOTE: Set the Value property, not the cb.SelectedIndex.
                    Value = firstEntity;
                }
            }
            SetButtonsEnabledState();
            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// Same refill sequence for enum values paired with display text. Unlike the entity
        /// overload, there is no fallback to the first item when the earlier value is gone.
        /// </summary>
        public void Fill(IEnumerable<(Enum, string)> values, bool restorevalue = false)
        {
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;
            var cb = this.cbValue;
            ComboItem saveItem = null;
            if (restorevalue && (cb.SelectedItem is ComboItem))
                saveItem = (ComboItem)cb.SelectedItem;
            this.Clear();
            var citems = ComboItem.JustValues(values);
            cb.DataSource = null;
            cb.Items.Clear();
            cb.Items.AddRange(citems);
            if (restorevalue)
            {
                if (saveItem != null) Value = saveItem.Object;
            }
            SetButtonsEnabledState();
            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// Same refill sequence for bare enum values, labelled by ComboItem.JustValues, with no
        /// first-item fallback.
        /// </summary>
        public void Fill(IEnumerable<Enum> values, bool restorevalue = false)
        {
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;
            var cb = this.cbValue;
            ComboItem saveItem = null;
            if (restorevalue && (cb.SelectedItem is ComboItem))
                saveItem = (ComboItem)cb.SelectedItem;
            this.Clear();
            var citems = ComboItem.JustValues(values);
            cb.DataSource = null;
            cb.Items.Clear();
            cb.Items.AddRange(citems);
            if (restorevalue)
            {
                if (saveItem != null) Value = saveItem.Object;
            }
            SetButtonsEnabledState();
            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// A null sequence is treated as empty, so the list is simply cleared. The firstEntity
        /// output of FromObjects is not used here.
        /// </summary>
        public void Fill(IEnumerable<string> values, bool restorevalue = false)
        {
            if (values == null) values = new string[] { };
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;
            var cb = this.cbValue;
            ComboItem saveItem = null;
            if (restorevalue && (cb.SelectedItem is ComboItem))
                saveItem = (ComboItem)cb.SelectedItem;
            this.Clear();
            Tordaza.BowTieXP.Data.Entity firstEntity;
            var citems = ComboItem.FromObjects(values, out firstEntity);
            cb.DataSource = null;
            cb.Items.Clear();
            cb.Items.AddRange(citems);
            if (restorevalue)
            {
                if (saveItem != null) Value = saveItem.Object;
            }
            SetButtonsEnabledState();
            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// Refill from object and display-text pairs through ComboItem.TryFromTuples, with no
        /// first-item fallback.
        /// </summary>
        public void Fill(IEnumerable<(object, string)> tuples, bool restorevalue = false)
        {
            var reenableUIEvents = handleUIEvents;
            handleUIEvents = false;
            var cb = this.cbValue;
            ComboItem saveItem = null;
            if (restorevalue && (cb.SelectedItem is ComboItem))
                saveItem = (ComboItem)cb.SelectedItem;
            this.Clear();
            var citems = ComboItem.TryFromTuples(tuples);
            cb.DataSource = null;
            cb.Items.Clear();
            cb.Items.AddRange(citems);
            if (restorevalue)
            {
                if (saveItem != null) Value = saveItem.Object;
            }
            SetButtonsEnabledState();
            handleUIEvents = reenableUIEvents;
        }

        /// <summary>
        /// Copies the wrappers into a new list first, so the lazily projected sequence of wrapped
        /// objects is not affected by a later refill of the combo. Each entry is cast to ComboItem.
        /// </summary>
        public IEnumerable<object> DropDownItems
        {
            get
            {
                List<ComboItem> citems = new List<ComboItem>();
                if (cbValue.Items != null && cbValue.Items.Count > 0)
                {
                    foreach (ComboItem ci in cbValue.Items)
                    {
                        citems.Add(ci);
                    }
                }
                return citems.Select(ci => ci.Object);
            }
        }

        /// <summary>
        /// DrawItem is raised only in owner-draw mode, which the DrawItemHandler setter switches
        /// on; the event is passed on unchanged.
        /// </summary>
        private void cbValue_DrawItem(object sender, DrawItemEventArgs e)
        {
            this.DrawItemHandler?.Invoke(sender, e);
        }

        private Action<object, DrawItemEventArgs> _drawItemHandler;
        public Action<object, DrawItemEventArgs> DrawItemHandler
        {
            get
            {
                return this._drawItemHandler;
            }
            // Setting a handler switches the combo to OwnerDrawFixed, and setting null returns it
            // to Normal; setting the same handler again changes nothing.
            set
            {
                if (value != this._drawItemHandler)
                {
                    this._drawItemHandler = value;
                    if (this._drawItemHandler != null)
                        this.cbValue.DrawMode = DrawMode.OwnerDrawFixed;
                    else
                        this.cbValue.DrawMode = DrawMode.Normal;
                }
            }
        }

        /// <summary>
        /// Static handler meant for DrawItemHandler, and every item's object must be a Hazard or it
        /// throws. Both the closed combo and the edit part of an open combo show the hazard's
        /// shortened text, or its Text for the null-value hazard. Rows in an open list show three
        /// columns at 50%, 25% and 25% of the width: top event, parent text, and "code: name". On a
        /// 400-pixel row these start at x, x + 200 and x + 300. For the null-value hazard, the
        /// columns show bold case-file terms, like a header row.
        /// </summary>
        public static void HazardDropDownDrawItemHandler(object sender, DrawItemEventArgs e)
        {
            // Index −1 is raised for the empty edit area when nothing is selected.
            if (e.Index == -1) return;

            var cb = sender as ComboBox;
            if (cb == null) return;

            var ci = (ComboItem)cb.Items[e.Index];

            var dropdown = cb.DroppedDown;
            // selected is true when the Focus bit is clear, so the focus rectangle below is drawn
            // only for the focused item.
            var selected = (e.State & DrawItemState.Focus) == 0;

            var haz = ci.Object as Tordaza.BowTieXP.Data.Hazard;
            if (haz == null) throw new ApplicationException("pass Hazard into HazardDropDownDrawItemHandler");

            var btf = haz.OwningBowTieCaseFile;
            var isnull = haz.IsNullValue;

            var hazRiskEvent = (isnull ? btf.ToTerm("Risk Event") : haz.TopEvent);
            var vunName = isnull ? btf.ToTerm("Vulnerability") : (haz.Parent == null ? "" : haz.Parent.Text);
            var cName = isnull ? btf.ToTerm("Consequence") : (haz.Code + ": " + haz.Name).Trim();

            Brush backBrush = SystemBrushes.Control;
            Brush foreBrush = SystemBrushes.ControlText;

            // Highlight colours are used only in the open list; a closed combo keeps the control
            // background.
            if (dropdown)
            {
                if (e.State.HasFlag(DrawItemState.Selected))
                {
                    backBrush = SystemBrushes.Highlight;
                    foreBrush = SystemBrushes.HighlightText;
                }
                else
                {
                    backBrush = SystemBrushes.Window;
                }
            }
            e.Graphics.FillRectangle(backBrush, e.Bounds);

            if (dropdown == false)
            {
                if (isnull)
                {
                    e.Graphics.DrawString(haz.Text, e.Font, System.Drawing.SystemBrushes.ControlText, e.Bounds.X, e.Bounds.Y);
                }
                else
                {
                    e.Graphics.DrawString(haz.ShortenedText, e.Font, System.Drawing.SystemBrushes.ControlText, e.Bounds.X, e.Bounds.Y);
                }
                if (!selected)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
                }
            }
            else
            {
                if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                    if (isnull)
                    {
                        e.Graphics.DrawString(haz.Text, e.Font, System.Drawing.SystemBrushes.ControlText, e.Bounds.X, e.Bounds.Y);
                    }
                    else
                    {
                        e.Graphics.DrawString(haz.ShortenedText, e.Font, System.Drawing.SystemBrushes.ControlText, e.Bounds.X, e.Bounds.Y);
                    }
                }
                else
                {
                    var x = e.Bounds.Height;
                    var y = (float)e.Bounds.Width;
                    var z = e.Bounds.Y;
                    var f1 = y * 0.5f;
                    var f2 = y * 0.25f;
                    var f3 = y - f1 - f2;
                    var l1 = e.Bounds.X;
                    var l2 = l1 + f1;
                    var l3 = l2 + f2;
                    var r1 = new RectangleF(new PointF(l1, z), new SizeF(f1, x));
                    var r2 = new RectangleF(new PointF(l2, z), new SizeF(f2, x));
                    var r3 = new RectangleF(new PointF(l3, z), new SizeF(f3, x));
                    var font = new Font(e.Font, FontStyle.Bold);
                    e.Graphics.DrawString(hazRiskEvent, isnull ? font : e.Font, foreBrush, r1);
                    e.Graphics.DrawString(vunName, isnull ? font : e.Font, foreBrush, r2);
                    e.Graphics.DrawString(cName, isnull ? font : e.Font, foreBrush, r3);
                }
            }
        }

        /// <summary>
        /// Changing visibility moves the buttons and resizes the combo, so it triggers a relayout,
        /// but only on an actual change.
        /// </summary>
        private bool _button1Visible = false;
        public bool Button1Visible
        {
            get => _button1Visible;
            set
            {
                if (_button1Visible != value)
                {
                    _button1Visible = value;
                    PerformLayoutChildControls();
                }
            }
        }

        /// <summary>
        /// The enabled flag is one of four conditions; SetButtonsEnabledState also needs items,
        /// visibility and not ReadOnly.
        /// </summary>
        private bool _button1Enabled = true;
        public bool Button1Enabled
        {
            get => _button1Enabled;
            set
            {
                if (_button1Enabled != value)
                {
                    _button1Enabled = value;
                    SetButtonsEnabledState();
                }
            }
        }

        /// <summary>
        /// The tag is applied to the button during layout, so a change triggers a relayout.
        /// </summary>
        private string _button1ImageTag = "";
        public string Button1ImageTag
        {
            get => _button1ImageTag;
            set
            {
                if (_button1ImageTag != value)
                {
                    _button1ImageTag = value;
                    PerformLayoutChildControls();
                }
            }
        }

        public Image Button1Image
        {
            get { return this.button1.Image; }
            set { this.button1.Image = value; }
        }

        public ContentAlignment Button1ImageAlign
        {
            get { return this.button1.ImageAlign; }
            set { this.button1.ImageAlign = value; }
        }

        /// <summary>
        /// Stored in the shared toolTip1 component, not on the button itself.
        /// </summary>
        public string Button1ToolTip
        {
            get { return this.toolTip1.GetToolTip(this.button1); }
            set { this.toolTip1.SetToolTip(this.button1, value); }
        }

        private bool _button2Visible = false;
        public bool Button2Visible
        {
            get => _button2Visible;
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
            get => _button2Enabled;
            set
            {
                if (_button2Enabled != value)
                {
                    _button2Enabled = value;
                    SetButtonsEnabledState();
                }
            }
        }

        public Image Button2Image
        {
            get { return this.button2.Image; }
            set { this.button2.Image = value; }
        }

        public ContentAlignment Button2ImageAlign
        {
            get { return this.button2.ImageAlign; }
            set { this.button2.ImageAlign = value; }
        }

        /// <summary>
        /// Public delegate slot, cleared in Dispose so the control does not keep its target alive.
        /// </summary>
        public Action<Tordaza.BowTieXP.Data.BowTieCaseFile, DropDownEdit> CustomFillAction = null;

        public event EventHandler Button1Click;

        /// <summary>
        /// Raises Button1Click directly and skips the visibility and handleUIEvents checks that a
        /// real click goes through.
        /// </summary>
        public void OnButton1Click()
        {
            Button1Click?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Clicks are ignored while the button is hidden or while UI events are off, for example
        /// during a Fill.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!_button1Visible) return;
            if (!handleUIEvents) return;
            OnButton1Click();
        }

        private string _button2ImageTag = "";
        public string Button2ImageTag
        {
            get => _button2ImageTag;
            set
            {
                if (_button2ImageTag != value)
                {
                    _button2ImageTag = value;
                    PerformLayoutChildControls();
                }
            }
        }

        public string Button2ToolTip
        {
            get { return this.toolTip1.GetToolTip(this.button2); }
            set { this.toolTip1.SetToolTip(this.button2, value); }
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
        /// A button is clickable only if the list has items, the button is visible, its enabled
        /// flag is set, and the control is not ReadOnly. A visible, enabled button over an empty
        /// list stays disabled.
        /// </summary>
        private void SetButtonsEnabledState()
        {
            var hasItems = (cbValue.Items != null) && (cbValue.Items.Count > 0);

            this.button1.Enabled = hasItems && this._button1Visible && this._button1Enabled && !this.ReadOnly;
            this.button2.Enabled = hasItems && this._button2Visible && this._button2Enabled && !this.ReadOnly;
        }

        /// <summary>
        /// Runs only in read-only mode. No selection, or the null-value entity, shows an empty
        /// string; any other item shows its ComboItem text.
        /// </summary>
        protected override void ShowReadOnlyText()
        {
            if (!ReadOnly) return;

            string s = "";
            var ci = cbValue.SelectedItem as ComboItem;
            if (ci != null)
            {
                var ent = ci.Object as Tordaza.BowTieXP.Data.Entity;
                if (ent != null && ent.IsNullValue)
                {
                    s = "";
                }
                else
                    s = ci.ToString();
            }
            SetReadOnlyText(s);
        }

        #region don't mess with

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Fields and layout below come from the designer. The combo's DropDownList style allows
        /// picking only, never typing. The button sizes are clamped to 25×23 by equal minimum and
        /// maximum sizes, and the control's padding of 2 feeds FixMyHeight.
        /// </summary>
        private System.Windows.Forms.ComboBox cbValue;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolTip toolTip1;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbValue = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cbValue
            // 
            this.cbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbValue.Location = new System.Drawing.Point(184, 6);
            this.cbValue.Name = "cbValue";
            this.cbValue.Size = new System.Drawing.Size(119, 21);
            this.cbValue.TabIndex = 0;
            this.cbValue.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbValue_DrawItem);
            this.cbValue.SelectedIndexChanged += new System.EventHandler(this.CbValue_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(309, 4);
            this.button1.MaximumSize = new System.Drawing.Size(25, 23);
            this.button1.MinimumSize = new System.Drawing.Size(25, 23);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(25, 24);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(340, 4);
            this.button2.MaximumSize = new System.Drawing.Size(25, 23);
            this.button2.MinimumSize = new System.Drawing.Size(25, 23);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(25, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // DropDownEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cbValue);
            this.Name = "DropDownEdit";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(372, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
