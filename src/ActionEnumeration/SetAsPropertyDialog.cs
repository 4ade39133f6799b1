using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed partial class SetAsPropertyDialog : System.Windows.Forms.Form
    {

        #region DragSourceKind

        private enum DragSourceKind
        {
            None,
            Entities,
            ClipEntities,
        }

        #endregion DragSourceKind

        /// <summary>
        /// One combo box is shared by all rows and moved into whichever row is selected.
        /// DropDownList allows only the listed options.
        /// </summary>
        private System.Windows.Forms.ComboBox propertyComboBox = new System.Windows.Forms.ComboBox() { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList };

        private DragSourceKind sourceKind = DragSourceKind.Entities;

        private System.Type draggedType = null;

        System.Collections.Generic.List<PropertyOption> propertyOptions =
            new System.Collections.Generic.List<PropertyOption>();

        public SetAsPropertyDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            InitializeComponent();
            UpdateFonts();
            AttachListEvents();
        }

#if !MONO
        protected override void OnDpiChanged(System.Windows.Forms.DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            UpdateFonts();
        }
#endif

        /// <summary>
        /// The bold font is derived from Font, so it is rebuilt after a DPI change.
        /// </summary>
        private void UpdateFonts()
        {
            entityTextLabel.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
        }

        /// <summary>
        /// Null, empty and single-element arrays count as uniform. Types are compared exactly, so a
        /// subclass counts as a different type.
        /// </summary>
        private bool AreAllSameType(Tordaza.BowTieXP.Data.Entity[] entities)
        {
            if (entities == null)
                return true;
            else
                if (entities.Length <= 1)
                return true;
            else
            {
                System.Type t = entities[0].GetType();
                for (int i = 1; i < entities.Length; i++)
                {
                    if (entities[i].GetType() != t)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Compares the EntityType each clip describes, not the type of the clip object.
        /// </summary>
        private bool AreAllSameType(Tordaza.BowTieXP.Data.ClipEntity[] clipEntities)
        {
            if (clipEntities == null)
                return true;
            else
                if (clipEntities.Length <= 1)
                return true;
            else
            {
                System.Type t = clipEntities[0].EntityType;
                for (int i = 1; i < clipEntities.Length; i++)
                {
                    if (clipEntities[i].EntityType != t)
                        return false;
                }
                return true;
            }
        }

        public void ConfigureForDrop(Tordaza.BowTieXP.Data.Entity targetEntity, object[] draggedItems, Tordaza.BowTieXP.Data.EntityPropertyInfo[] properties)
        {

            // Reset first, so that a rejected call leaves no earlier kind in place.
            sourceKind = DragSourceKind.None;

            if (targetEntity == null)
                throw new System.NullReferenceException(StringTable.GetResourceString(480417));
            if (draggedItems.Length == 0)
                throw new System.ApplicationException(StringTable.GetResourceString(480448));

            // The casts below need the array's runtime type to be Entity[] or ClipEntity[];
            // checking only the first element is not enough for the cast. ClipEntity is matched by
            // exact type, so subclasses fall through to the final exception.
            if (draggedItems[0] is Tordaza.BowTieXP.Data.Entity)
            {
                sourceKind = DragSourceKind.Entities;
                if (!AreAllSameType((Tordaza.BowTieXP.Data.Entity[])draggedItems))
                    throw new System.ApplicationException(StringTable.GetResourceString(480547));

                draggedType = ((Tordaza.BowTieXP.Data.Entity[])draggedItems)[0].GetType();
            }
            else if (draggedItems[0].GetType() == typeof(Tordaza.BowTieXP.Data.ClipEntity))
            {
                sourceKind = DragSourceKind.ClipEntities;
                if (!AreAllSameType((Tordaza.BowTieXP.Data.ClipEntity[])draggedItems))
                    throw new System.ApplicationException(StringTable.GetResourceString(480634));

                draggedType = ((Tordaza.BowTieXP.Data.ClipEntity[])draggedItems)[0].EntityType;
            }
            else
                throw new System.ApplicationException(StringTable.GetResourceString(480751));

            // Each candidate property must have exactly the dragged type. There may not be more
            // dragged items than properties, because each property can be given to only one row.
            if (properties.Length < 2)
                throw new System.ApplicationException(StringTable.GetResourceString(480856));

            foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in properties)
                if (epi.PropertyType != draggedType)
                    throw new System.ApplicationException(StringTable.GetResourceString(480919));

            if (draggedItems.Length > properties.Length)
                throw new System.ApplicationException(StringTable.GetResourceString(481030));


            // Cleared so that a repeated call does not duplicate the options.
            propertyOptions.Clear();
            foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in properties)
            {
                PropertyOption cb =
                    new PropertyOption(GetPropertyCaption(targetEntity, epi.PropertyName));
                // The Tag links each option to its property. Only the placeholder has a null Tag.
                cb.Tag = epi;
                propertyOptions.Add(cb);
            }


            string noProperty = ResourceStrings.FormDNDSetAsPropertyDialog_NoPropertySelected;
            entityTypeLabel.Text = targetEntity.GetTypeDescription() + StringTable.GetResourceString(35671);
            entityTextLabel.Text = targetEntity.Text;

            string text = "";
            for (int j = 0; j < properties.Length; j++)
            {
                Tordaza.BowTieXP.Data.EntityPropertyInfo info = properties[j];
                text += GetPropertyCaption(targetEntity, info.PropertyName) + StringTable.GetResourceString(6152);
            }
            // If the separator is a comma plus spaces, "A, B, " first loses the trailing space and
            // then the comma, giving "A, B".
            text = text.Trim().TrimEnd(new char[] { ',' });        //get rid of the final comma

            string TypeName = targetEntity.OwningBowTieCaseFile.GetPluralTypeDescription(draggedType);
            string instructions = string.Format(ResourceStrings.FormDNDSetAsPropertyDialog_PleaseSpecifyToWhichPropertyTheDragged, TypeName, text);
            instructionsLabel.Text = instructions;

            // Placeholder is static and shared by every instance of this dialog. Its text must be
            // set before FillList, because CreateListItem copies it into each new row.
            PropertyOption.Placeholder.Text = noProperty;

            // The selection handler is detached while rows are added, so it cannot run against a
            // half-filled list.
            DetachListEvents();
            FillList(targetEntity, draggedItems);
            AttachListEvents();

            // List events are attached again before this, so selecting the first row raises the
            // selection handler, which hosts the shared combo box in that row's property cell.
            PropertyList.Items[0].Selected = true;
            // Every row starts with no property, so this disables OK and shows the error hint
            // until all rows are assigned.
            ValidateAssignments();
        }

        /// <summary>
        /// Falls back to the raw property name if the description lookup throws.
        /// </summary>
        private string GetPropertyCaption(Entity entity, string propertyName)
        {
            string result = propertyName;
            try
            {
#pragma warning disable 184
                result = entity.GetPropertyDescription(propertyName);
            }
            catch { };
#pragma warning restore 184
            return result;
        }

        /// <summary>
        /// Results follow row order. A row still unassigned contributes null, and OK is enabled
        /// only once no row is unassigned.
        /// </summary>
        public Tordaza.BowTieXP.Data.EntityPropertyInfo[] GetSelectedProperties()
        {
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.EntityPropertyInfo> l = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.EntityPropertyInfo>();
            foreach (Tordaza.Windows.Forms.ClvItem clvi in PropertyList.Items)
            {
                ItemBinding tag = clvi.Tag as ItemBinding;
                if (tag != null)
                    l.Add(tag.TargetProperty);
            }
            return l.ToArray();
        }

        private void FillList(Tordaza.BowTieXP.Data.Entity targetEntity, object draggedItems)
        {
            PropertyList.Columns[0].Text = string.Format(ResourceStrings.FormDNDSetAsPropertyDialog_SetDragged0, targetEntity.OwningBowTieCaseFile.GetTypeDescription(draggedType));
            PropertyList.Columns[1].Text = string.Format(ResourceStrings.FormDNDSetAsPropertyDialog_ToProperty);

            if (sourceKind == DragSourceKind.Entities)
            {
                foreach (Tordaza.BowTieXP.Data.Entity draggedEntity in ((Tordaza.BowTieXP.Data.Entity[])draggedItems))
                {
                    string itemText = draggedEntity.Text;
                    Tordaza.Windows.Forms.ClvItem clvi = CreateListItem(draggedEntity, null, itemText);
                    PropertyList.Items.Add(clvi);
                }
            }
            else if (sourceKind == DragSourceKind.ClipEntities)
            {
                foreach (Tordaza.BowTieXP.Data.ClipEntity clip in ((Tordaza.BowTieXP.Data.ClipEntity[])draggedItems))
                {
                    string itemText = clip.GetEntityText(targetEntity.OwningBowTieCaseFile);
                    Tordaza.Windows.Forms.ClvItem clvi = CreateListItem(null, clip, itemText);
                    PropertyList.Items.Add(clvi);
                }
            }
        }

        private Tordaza.Windows.Forms.ClvItem CreateListItem(Entity sourceEntity, Tordaza.BowTieXP.Data.ClipEntity sourceClip, string text)
        {
            Tordaza.Windows.Forms.ClvItem result = new Tordaza.Windows.Forms.ClvItem(text);
            // Pads the row so SubItems[1] exists for the placeholder text and the hosted combo
            // box.
            while (result.SubItems.Count < PropertyList.Columns.Count)
                result.SubItems.Add(new Tordaza.Windows.Forms.ClvSubItem(""));
            // Leaves 2 pixels above the combo box's height, matching the vertical margin set when
            // it is hosted.
            result.Height = propertyComboBox.Height + 2;
            result.SubItems[1].Text = PropertyOption.Placeholder.Text;

            ItemBinding tag = new ItemBinding();
            tag.SourceEntity = sourceEntity;
            tag.SourceClip = sourceClip;
            tag.TargetProperty = null;
            result.Tag = tag;
            return result;
        }

        private void AttachComboEvents()
        {
            propertyComboBox.SelectedIndexChanged += new System.EventHandler(PropertyComboBox_SelectedIndexChanged);
        }

        private void DetachComboEvents()
        {
            propertyComboBox.SelectedIndexChanged -= new System.EventHandler(PropertyComboBox_SelectedIndexChanged);
        }

        private void PropertyComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The combo box's Tag holds the cell it is currently editing, or null when it is not
            // hosted.
            Tordaza.Windows.Forms.ClvSubItem subItem = propertyComboBox.Tag as Tordaza.Windows.Forms.ClvSubItem;
            if (subItem != null)
            {
                ItemBinding g = subItem.Item.Tag as ItemBinding;
                if (g != null)
                {
                    PropertyOption option = propertyComboBox.SelectedItem as PropertyOption;
                    // The placeholder's Tag is null, so choosing it clears this row's assignment.
                    g.TargetProperty = option.Tag;
                    subItem.Text = option.Text;
                }
            }
            ValidateAssignments();
        }

        /// <summary>
        /// Offers the placeholder plus only the properties no other row holds, which keeps each
        /// property assigned to at most one row.
        /// </summary>
        private void FillPropertyComboBox(Tordaza.Windows.Forms.ClvItem item)
        {
            Tordaza.BowTieXP.Data.EntityPropertyInfo currentProperty = null;

            ItemBinding co = item.Tag as ItemBinding;
            if (co != null)
            {
                currentProperty = co.TargetProperty;

            }

            System.Collections.Generic.List<Tordaza.BowTieXP.Data.EntityPropertyInfo> l = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.EntityPropertyInfo>();
            foreach (Tordaza.Windows.Forms.ClvItem clvi in PropertyList.Items)
            {
                if (clvi == item) continue;     //don't want to remove the one we're looking at
                ItemBinding tag = clvi.Tag as ItemBinding;
                if (tag != null)
                    if (tag.TargetProperty != null) l.Add(tag.TargetProperty);
            }


            // Detached so that setting SelectedItem below does not write back into the binding or
            // revalidate.
            DetachComboEvents();


            propertyComboBox.Items.Clear();
            propertyComboBox.Items.Add(
                PropertyOption.Placeholder);
            // The row's own property is never excluded, because its row is skipped above, so it
            // can always be reselected.
            if (currentProperty == null)
                propertyComboBox.SelectedItem = PropertyOption.Placeholder;

            foreach (PropertyOption option in propertyOptions)
            {
                if (l.IndexOf(option.Tag) < 0)
                {
                    propertyComboBox.Items.Add(option);
                    if (currentProperty == option.Tag)
                        propertyComboBox.SelectedItem = option;
                }
            }


            //'Restore the form event handler 

            AttachComboEvents();
            return;
        }

        /// <summary>
        /// A row counts as unassigned when its TargetProperty is null. With no rows the result is
        /// true.
        /// </summary>
        private bool ValidateAssignments()
        {

            errorProvider.Clear();
            bool result = true;
            foreach (Tordaza.Windows.Forms.ClvItem clvi in PropertyList.Items)
            {
                ItemBinding g = clvi.Tag as ItemBinding;
                if (g.TargetProperty == null)
                {
                    result = false;
                }
            }
            if (!result)
            {
                errorProvider.SetIconAlignment(OkButton, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(OkButton, ResourceStrings.FormDNDSetAsPropertyDialog_PleaseAssignDestinationPropertiesTo);
            }
            OkButton.Enabled = result;
            return result;
        }

        private void AttachListEvents()
        {
            PropertyList.SelectedItemsChanged += new System.EventHandler(PropertyList_SelectedItemsChanged);
        }

        private void DetachListEvents()
        {
            PropertyList.SelectedItemsChanged -= new System.EventHandler(PropertyList_SelectedItemsChanged);
        }

        /// <summary>
        /// Detached while the editor moves, so the changes made here do not re-enter this handler.
        /// </summary>
        private void PropertyList_SelectedItemsChanged(object sender, System.EventArgs e)
        {
            DetachListEvents();
            Tordaza.Windows.Forms.ClvSubItem s1 = propertyComboBox.Tag as Tordaza.Windows.Forms.ClvSubItem;
            Tordaza.Windows.Forms.ClvSubItem s2 = null;
            if (PropertyList.SelectedItems.Count > 0)
            {
                s2 = PropertyList.SelectedItems[0].SubItems[1];
            }
            if (s1 != s2)        //to check 'Is'
            {
                if (s1 != null)
                {
                    // The shared combo box is taken out of the previous cell before it is hosted
                    // in the new one.
                    s1.ItemControl = null;
                    propertyComboBox.Tag = null;
                    PropertyList.Update();
                }
                if (s2 != null)
                {
                    // Refilled before hosting, so the options reflect the other rows' current
                    // choices.
                    FillPropertyComboBox(s2.Item);
                    s2.ItemControl = propertyComboBox;
                    s2.ControlResizeBehavior = Tordaza.Windows.Forms.ControlResizeBehavior.BothFit;
                    s2.ControlUseFullCell = false;
                    s2.ControlHorizontalMargin = 0;
                    s2.ControlVerticalMargin = 2;
                    propertyComboBox.Tag = s2;
                    propertyComboBox.Select();
                }
            }
            AttachListEvents();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void CancelBtn_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
