using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A cell of the risk matrix: an InlineEditLabel whose title is the cell's caption (its code)
    /// and whose text is edited in place. A click selects or deselects it; a right-click or
    /// double-click activates it (ItemActivated) before its menu shows.
    /// </summary>
    public sealed class InlineEditHost : InlineEditLabel
    {
        public event EventHandler SelectionChanged;
        public event EventHandler ItemActivated;

        public InlineEditHost()
        {
            ShowMenuOnRightClick = true;
        }

        public string Caption
        {
            get { return LabelText; }
            set { LabelText = value; }
        }

        public bool AllowSelect { get; set; } = true;

        /// <summary>
        /// Together with EnableEditing: F2 and double-click start an edit only when both are set.
        /// </summary>
        public bool Editable { get; set; } = true;

        public bool EnableEditing { get; set; }

        public bool IsAssessmentGrid { get; set; } = true;

        public RiskMatrixData LinkedRiskMatrix { get; set; }

        public new bool Selected
        {
            get { return base.Selected; }
            set
            {
                if (value == base.Selected) return;
                base.Selected = value;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                ItemActivated?.Invoke(this, EventArgs.Empty);
            else if (e.Button == MouseButtons.Left && AllowSelect)
                Selected = !Selected;
            base.OnMouseDown(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            ItemActivated?.Invoke(this, EventArgs.Empty);
            if (Editable && EnableEditing) BeginEdit();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F2 edits only an editable cell.
            if (e.KeyData == Keys.F2 && !(Editable && EnableEditing)) return;
            base.OnKeyDown(e);
        }
    }
}
