using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Lets the user put the entities of a list in another order. After OK, NewEntitySequence
    /// holds them in the chosen order, for Entity.Reorder.
    /// </summary>
    internal sealed class ReorderDialog : Form
    {
        private readonly ListBox listBox = new ListBox();
        private readonly Button upButton = new Button();
        private readonly Button downButton = new Button();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public ReorderDialog(IBowTieList list)
        {
            // The title stays empty when the list has no owner or the owner belongs to no case
            // file.
            Text = list.Owner != null && list.Owner.OwningBowTieCaseFile != null
                ? list.Owner.OwningBowTieCaseFile.GetPluralTypeDescription(list.ItemType) : "";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(400, 360);

            listBox.SetBounds(8, 8, 300, 344);
            listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBox.IntegralHeight = false;
            foreach (Entity entity in list) listBox.Items.Add(entity);
            // Set before the handler below is attached, so the constructor calls UpdateButtons at
            // its end instead. With an empty list nothing is selected and both arrow buttons stay
            // disabled.
            if (listBox.Items.Count > 0) listBox.SelectedIndex = 0;
            listBox.SelectedIndexChanged += (s, e) => UpdateButtons();

            upButton.Text = "\u25B2";
            upButton.SetBounds(316, 8, 76, 26);
            upButton.Click += (s, e) => MoveSelected(-1);
            downButton.Text = "\u25BC";
            downButton.SetBounds(316, 40, 76, 26);
            downButton.Click += (s, e) => MoveSelected(1);
            okButton.Text = "OK";
            okButton.SetBounds(316, 294, 76, 26);
            okButton.DialogResult = DialogResult.OK;
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(316, 326, 76, 26);
            cancelButton.DialogResult = DialogResult.Cancel;
            foreach (var b in new[] { upButton, downButton, okButton, cancelButton })
                b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // Has to run after the loop, which anchored all four buttons to the top. OK and Cancel
            // end up anchored to the bottom.
            okButton.Anchor = cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.AddRange(new Control[] { listBox, upButton, downButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            UpdateButtons();
        }

        /// <summary>
        /// The entities in the order shown.
        /// </summary>
        public List<Entity> NewEntitySequence
        {
            // Only entities are ever added to the list, so the cast holds.
            get { return listBox.Items.Cast<Entity>().ToList(); }
        }

        private void MoveSelected(int step)
        {
            int i = listBox.SelectedIndex, j = i + step;
            // Does nothing when nothing is selected or the move would pass either end.
            if (i < 0 || j < 0 || j >= listBox.Items.Count) return;
            object item = listBox.Items[i];
            // Remove-then-insert works because j is next to i. For i = 2 and step 1, the item
            // leaves index 2 and goes back in at 3, after the item that moved up to 2.
            listBox.Items.RemoveAt(i);
            listBox.Items.Insert(j, item);
            // Raises SelectedIndexChanged, which refreshes the arrow buttons.
            listBox.SelectedIndex = j;
        }

        private void UpdateButtons()
        {
            upButton.Enabled = listBox.SelectedIndex > 0;
            downButton.Enabled = listBox.SelectedIndex >= 0 && listBox.SelectedIndex < listBox.Items.Count - 1;
        }
    }
}
