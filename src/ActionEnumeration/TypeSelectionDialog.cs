using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Lets the user pick one entity type from a list, each shown by its description in the case file.
    /// </summary>
    public sealed class TypeSelectionDialog : Form
    {
        private readonly ListBox typeList = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Value" };

        public TypeSelectionDialog()
        {
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(typeList);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            StartPosition = FormStartPosition.CenterParent;
            typeList.DoubleClick += (s, e) => { if (typeList.SelectedItem != null) DialogResult = DialogResult.OK; };
        }

        /// <summary>Lists the types by their descriptions in the case file, in alphabetical order; the first is selected.</summary>
        public void LoadTypes(BowTieCaseFile caseFile, List<Type> types)
        {
            typeList.Items.Clear();
            foreach (KeyValuePair<Type, string> pair in types.Select(t => new KeyValuePair<Type, string>(t, caseFile.GetTypeDescription(t))).OrderBy(p => p.Value))
                typeList.Items.Add(pair);
            if (typeList.Items.Count > 0) typeList.SelectedIndex = 0;
        }

        /// <summary>The type picked; null when none is selected.</summary>
        public Type GetSelectedType()
        {
            return typeList.SelectedItem == null ? null : ((KeyValuePair<Type, string>)typeList.SelectedItem).Key;
        }
    }
}
