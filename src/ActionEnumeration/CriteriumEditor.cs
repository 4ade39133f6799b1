using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// One row of the advanced filter: entity type, property (the entity's text when none, or a
    /// user data key), operator and value of a criterium, edited in place, and a button that
    /// asks for the criterium's removal (FilterChanged).
    /// </summary>
    internal sealed class CriteriumEditor : UserControl
    {
        private readonly AdvFilterCriterium criterium;
        private readonly BowTieCaseFile caseFile;
        private readonly ComboBox typeCombo = new ComboBox();
        private readonly ComboBox propertyCombo = new ComboBox();
        private readonly ComboBox operatorCombo = new ComboBox();
        private readonly TextBox valueBox = new TextBox();
        private readonly Button removeButton = new Button();
        private bool filling;
        private bool released;

        /// <summary>
        /// Raised when the user asks to remove the criterium.
        /// </summary>
        public event EventHandler FilterChanged;

        private sealed class Item
        {
            public Item(object value, string text) { Value = value; Text = text; }
            public object Value { get; private set; }
            public string Text { get; private set; }
            public override string ToString() { return Text; }
        }

        public CriteriumEditor(AdvFilterCriterium criterium, BowTieCaseFile caseFile, bool readOnly)
        {
            this.criterium = criterium;
            this.caseFile = caseFile;
            Height = 27;

            foreach (var combo in new[] { typeCombo, propertyCombo, operatorCombo })
            {
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.Enabled = !readOnly;
            }
            valueBox.ReadOnly = readOnly;
            removeButton.Text = "\u2715";
            removeButton.Enabled = !readOnly;
            removeButton.Click += (s, e) => FilterChanged?.Invoke(this, EventArgs.Empty);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, RowCount = 1, Margin = new Padding(0) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30));
            foreach (Control c in new Control[] { typeCombo, propertyCombo, operatorCombo, valueBox, removeButton })
            {
                c.Dock = DockStyle.Fill;
                layout.Controls.Add(c);
            }
            Controls.Add(layout);

            filling = true;
            FillTypes();
            FillProperties();
            foreach (AdvFilterCriterium.OperatorType op in Enum.GetValues(typeof(AdvFilterCriterium.OperatorType)))
                operatorCombo.Items.Add(op);
            operatorCombo.SelectedItem = criterium.Operator;
            valueBox.Text = criterium.Value ?? "";
            filling = false;

            typeCombo.SelectedIndexChanged += TypeCombo_SelectedIndexChanged;
            propertyCombo.SelectedIndexChanged += (s, e) => { if (!filling && !released) criterium.Property = (string)((Item)propertyCombo.SelectedItem).Value; };
            operatorCombo.SelectedIndexChanged += (s, e) => { if (!filling && !released) criterium.Operator = (AdvFilterCriterium.OperatorType)operatorCombo.SelectedItem; };
            valueBox.TextChanged += (s, e) => { if (!filling && !released) criterium.Value = valueBox.Text; };
        }

        public AdvFilterCriterium Criterium
        {
            get { return criterium; }
        }

        private void FillTypes()
        {
            typeCombo.Items.Clear();
            foreach (Type type in Entity.AllEntityTypes)
            {
                var item = new Item(type, caseFile.GetTypeDescription(type));
                typeCombo.Items.Add(item);
                if (type == criterium.EntityType) typeCombo.SelectedItem = item;
            }
        }

        /// <summary>
        /// The type's editable properties by their description, then its user data keys; the
        /// first choice (no property) compares the entity's text.
        /// </summary>
        private void FillProperties()
        {
            propertyCombo.Items.Clear();
            propertyCombo.Items.Add(new Item("", ""));
            Type type = criterium.EntityType;
            if (type != null)
            {
                foreach (EntityPropertyInfo p in Entity.GetEditableEntityPropertyInfosForType(type))
                    propertyCombo.Items.Add(new Item(p.PropertyName, caseFile.GetPropertyDescription(type, p.PropertyName)));
                foreach (var def in caseFile.GetUserDataDefinitions(type))
                    propertyCombo.Items.Add(new Item(def.KeyName, def.KeyName));
            }
            propertyCombo.SelectedItem = propertyCombo.Items.Cast<Item>().FirstOrDefault(i => (string)i.Value == criterium.Property)
                                         ?? propertyCombo.Items[0];
        }

        private void TypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (filling || released) return;
            criterium.EntityType = (Type)((Item)typeCombo.SelectedItem).Value;
            filling = true;
            FillProperties();
            filling = false;
            criterium.Property = (string)((Item)propertyCombo.SelectedItem).Value;
        }

        /// <summary>
        /// The user data keys of the type changed: the property choices are filled again.
        /// </summary>
        public void UserDataKeyChanged(Type type)
        {
            if (released || type != criterium.EntityType) return;
            filling = true;
            FillProperties();
            filling = false;
        }

        /// <summary>
        /// The case file's names of types or properties changed: the choices are named again.
        /// </summary>
        public void TypeOrPropertyDescriptionChanged()
        {
            if (released) return;
            filling = true;
            FillTypes();
            FillProperties();
            filling = false;
        }

        /// <summary>
        /// The editor is being dropped: from now on it neither changes the criterium nor reads
        /// the case file.
        /// </summary>
        public void ReleaseCaseFileEvents()
        {
            released = true;
        }
    }
}
