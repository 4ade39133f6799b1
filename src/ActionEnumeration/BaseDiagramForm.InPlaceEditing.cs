using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// In-place editing of the incident diagram and the timeline: a text box over the item
    /// edits the entity's name; Enter or leaving the box keeps the text (one undo step),
    /// Escape drops it.
    /// </summary>
    public abstract partial class BaseDiagramForm
    {
        /// <summary>The case file of the diagram shown.</summary>
        internal BowTieCaseFile CaseFile
        {
            get { return ActiveBowTieCaseFile; }
        }

        private TextBox inPlaceEditor;
        private Entity inPlaceEntity;

        /// <summary>
        /// True when the clicked object belongs to the one selected, editable item.
        /// </summary>
        internal bool ShouldEditInPlace(GoObject goObject, PointF docPoint, EntitySelectionContext selection)
        {
            if (selection == null || !selection.IsSingleSelection) return false;
            DiagramItem item = FindDiagramItem(goObject);
            if (item == null || item.Entity != selection.SelectedEntity.Entity) return false;
            return item.Entity is GraphableEntity && !item.Entity.IsReadOnly && NamePropertyOf(item.Entity) != null;
        }

        /// <summary>Selects an added entity, its parents expanded, and, with in-place editing on, opens its editor.</summary>
        internal void ShowNewEntity(Entity added)
        {
            GraphableEntity entity = added as GraphableEntity;
            if (entity == null) return;
            entity.ExpandParents();
            SelectEntity(entity);
            if (Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing) BeginInPlaceEditing(entity, true);
        }

        /// <summary>Starts in-place editing of the entity's shape, wherever it is drawn.</summary>
        internal void BeginInPlaceEditing(Entity entity, bool selectAll)
        {
            // The bow-tie diagram finds a shape only together with the list it is drawn from.
            DiagramItem item = DiagramView == null ? null : DiagramView.HitTest(entity, entity.ParentCollection);
            if (item == null) return;
            DisplayPopupEditorAtDocPosition(item, item.Center, (GraphableEntity)entity, selectAll);
        }

        internal void DisplayPopupEditorAtDocPosition(GoObject goObject, PointF docPoint, GraphableEntity entity, bool selectAll)
        {
            System.Reflection.PropertyInfo property = NamePropertyOf(entity);
            if (property == null || entity.IsReadOnly) return;
            EndInPlaceEditing(true);
            DiagramItem item = FindDiagramItem(goObject);
            Rectangle bounds = item != null ? View.ConvertDocToView(item.Bounds) : new Rectangle(View.ConvertDocToView(docPoint), new Size(160, 24));
            inPlaceEntity = entity;
            inPlaceEditor = new TextBox
            {
                Multiline = true,
                Text = (string)property.GetValue(entity, null) ?? string.Empty,
                Bounds = new Rectangle(bounds.Left, bounds.Top, Math.Max(bounds.Width, 120), Math.Max(bounds.Height, 24)),
            };
            inPlaceEditor.KeyDown += OnInPlaceEditorKeyDown;
            inPlaceEditor.Leave += (s, e) => EndInPlaceEditing(true);
            View.Controls.Add(inPlaceEditor);
            inPlaceEditor.Focus();
            if (selectAll) inPlaceEditor.SelectAll();
            else inPlaceEditor.SelectionStart = inPlaceEditor.TextLength;
        }

        private void OnInPlaceEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) { EndInPlaceEditing(false); e.Handled = true; }
            else if (e.KeyCode == Keys.Enter && !e.Shift) { EndInPlaceEditing(true); e.Handled = true; e.SuppressKeyPress = true; }
        }

        private void EndInPlaceEditing(bool keep)
        {
            TextBox editor = inPlaceEditor;
            Entity entity = inPlaceEntity;
            if (editor == null) return;
            inPlaceEditor = null;
            inPlaceEntity = null;
            if (keep)
            {
                System.Reflection.PropertyInfo property = NamePropertyOf(entity);
                if (!string.Equals((string)property.GetValue(entity, null), editor.Text))
                {
                    entity.BeginEdit();
                    property.SetValue(entity, editor.Text, null);
                    entity.EndEdit();
                }
            }
            View.Controls.Remove(editor);
            editor.Dispose();
            View.Focus();
        }

        private static DiagramItem FindDiagramItem(GoObject goObject)
        {
            while (goObject != null && !(goObject is DiagramItem)) goObject = goObject.Parent;
            return goObject as DiagramItem;
        }

        /// <summary>The writable text property the shape shows as its caption: Name, else Text.</summary>
        private static System.Reflection.PropertyInfo NamePropertyOf(Entity entity)
        {
            if (entity == null) return null;
            foreach (string name in new[] { "Name", "Text" })
            {
                System.Reflection.PropertyInfo property = entity.GetType().GetProperty(name, typeof(string));
                if (property != null && property.CanWrite) return property;
            }
            return null;
        }
    }
}
