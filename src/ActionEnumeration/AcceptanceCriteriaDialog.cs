using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Whether the acceptance criteria of each of the entities (threats, consequences, escalation
    /// factors, barriers) have been met, one check box each. OK writes the changed ones in one
    /// undoable transaction; an entity already in an edit gets the value in that edit.
    /// </summary>
    internal sealed class AcceptanceCriteriaDialog : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public AcceptanceCriteriaDialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(420, 320);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(list);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            okButton.Click += OnOkClick;
        }

        /// <summary>
        /// The group whose entity is shown (a single entity of a group's own list), or null.
        /// </summary>
        public BowTieGroup OverrideGroup { get; set; }

        public List<Entity> Entities { get; set; }

        private static PropertyInfo CriteriaMet(Entity entity)
        {
            return entity.GetType().GetProperty("AcceptanceCriteriaMet");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = Entities[0].GetPropertyDescription("AcceptanceCriteriaMet") + (OverrideGroup == null ? "" : " - " + OverrideGroup.Text);
            foreach (Entity entity in Entities)
                list.Items.Add(entity, (bool)CriteriaMet(entity).GetValue(entity, null));
            list.Enabled = okButton.Enabled = !Entities.Any(entity => entity.IsReadOnly);
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Edit + " " + Text);
            try
            {
                for (int i = 0; i < Entities.Count; i++)
                {
                    Entity entity = Entities[i];
                    if (list.GetItemChecked(i) == (bool)CriteriaMet(entity).GetValue(entity, null)) continue;
                    bool begun = !entity.InEdit;
                    if (begun) entity.BeginEdit();
                    CriteriaMet(entity).SetValue(entity, list.GetItemChecked(i), null);
                    if (begun) entity.EndEdit();
                }
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
        }
    }
}
