using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using S = Tordaza.BowTieXP.Properties.Resources;

namespace ActionEnumeration
{
    /// <summary>
    /// Filters a Hazard BowTieCaseFile combo box with the given criteria
    /// </summary>
    internal sealed class EntryItem
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entity mValue;

        private EntryItem(Entity value)
        {
            if (value == null) throw new ArgumentNullException();
            Entity = value;
        }

        public Entity Entity { get => mValue; private set => mValue = value; }

        public override string ToString()
        {

            // Order matters: an entity that is both a Hazard and an IHasDescription shows
            // ShortenedText, and a BaseIncidentEvent shows Name before either check runs.
            if (Entity is BaseIncidentEvent) return ((BaseIncidentEvent)Entity).Name;
            else if (Entity is Hazard) return ((Hazard)Entity).ShortenedText;
            else if (Entity is IHasDescription) return ((IHasDescription)Entity).Description;
            else return Entity.Text;
        }

        /// <summary>
        /// Filters the given combo box with the given entities.
        /// </summary>
        /// <param name="comboBox">Combo box.</param>
        /// <param name="entities">Entities.</param>
        public static void FillComboBox(ComboBox comboBox, Entity[] entities)
        {
            FillComboBox(comboBox, entities, false);
        }

        /// <summary>
        /// Filters the given combo box with the given entities.
        /// </summary>
        /// <param name="comboBox">Combo box.</param>
        /// <param name="entities">Entities.</param>
        public static void FillComboBox(ComboBox comboBox, ArrayList entities)
        {
            FillComboBox(comboBox, entities, false);
        }

        /// <summary>
        /// Filters the given combo box with the given entities.
        /// </summary>
        /// <param name="comboBox">Combo box.</param>
        /// <param name="entities">Entities.</param>
        public static void FillComboBox(ComboBox comboBox, ArrayList entities, bool preserveIndex)
        {
            // This throws InvalidCastException if any element is not an Entity.
            Entity[] array =  (Entity[])entities.ToArray(typeof(Entity));
            FillComboBox(comboBox, array, preserveIndex);
        }

        /// <summary>
        /// Filters the given combo box with the given entities.
        /// </summary>
        /// <param name="comboBox">Combo box.</param>
        /// <param name="entities">Entities.</param>
        public static void FillComboBox(ComboBox comboBox, Entity[] entities, bool preserveIndex)
        {
            // The selection is read before the items are cleared, because clearing them also
            // clears the selection.
            EntryItem cachedSelected = null;
            if (preserveIndex && comboBox.SelectedItem is EntryItem)
                cachedSelected = (EntryItem)comboBox.SelectedItem;

            Entity nullValue = null;
            EntryItem[] arr = ToFilterArray(entities, out nullValue);

            // DataSource must be released before Items can be changed. WinForms throws if Items is
            // modified while a data source is bound.
            comboBox.DataSource = null;
            comboBox.Items.Clear();
            comboBox.Items.AddRange(arr); //add all the entieis!

            if (preserveIndex)
            {
                //restore whatever was selected
                if (cachedSelected != null)
                    SelectEntity(comboBox, cachedSelected.Entity);

                // SelectEntity leaves the index at -1 when the cached entity is gone. Without a
                // null-value entry the box then stays empty.
                if (comboBox.SelectedIndex == -1 && nullValue != null)
                {
                    //otherwise attempt to default it to null if none selected i.e. prior selection no longer exists
                    SelectEntity(comboBox, nullValue);
                }
            }
        }

        private static EntryItem[] ToFilterArray(Entity[] entities, out Entity nullValue)
        {
            nullValue = null;
            List<EntryItem> list = new List<EntryItem>();
            foreach (Entity h in entities)
            {
                // If several entities are flagged as the null value, the last one wins. A null
                // element throws here before EntryItem's own null check is reached.
                if (h.IsNullValue == true) nullValue = h; //capture

                EntryItem f = new EntryItem(h);
                list.Add(f);
            }

            return list.ToArray();
        }


        public static void SelectEntity(ComboBox comboBox, Entity entity)
        {
            int index = -1;

            for (int i=0; i < comboBox.Items.Count; i++)
            {
                EntryItem f = comboBox.Items[i] as EntryItem;
                // Matching is by reference, so after a reload an equal but newly created entity is
                // not found. The selection then falls back to the null-value entry.
                if (f != null && (object)f.Entity == (object)entity) //reference comparison
                {
                    index = i;
                    break;
                }
            }

            // An index of -1 clears the selection when the entity is not listed.
            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Filters the given combo box with the given items.
        /// </summary>
        /// <param name="comboBox">Combo box.</param>
        public static void FillComboBox(ComboBox comboBox, Enum[] items )
        {
            comboBox.FormattingEnabled = true;
            // Removing a handler that was never added does nothing. Removing it first means
            // refilling the same box still formats each value only once.
            comboBox.Format -= new ListControlConvertEventHandler(comboBoxEnum_Format); //don't double subscribe

            comboBox.Format += new ListControlConvertEventHandler(comboBoxEnum_Format);

            comboBox.DataSource = items;
        }

        private static void comboBoxEnum_Format(object sender, ListControlConvertEventArgs e)
        {
            // e.Value holds the enum value bound through DataSource, and it is replaced with its
            // display text.
            e.Value = EntityActionService.GetEnumDescription((Enum)e.Value);
        }

        /// <summary>
        /// Draws the item.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event.</param>
        public static void DrawEntityItem(object sender, DrawItemEventArgs e)
        {
            //don't draw the default selection - we will do this manually
            if (e.Index == -1) return;

            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null) return;

            EntryItem filter = (EntryItem)comboBox.Items[e.Index];
            bool isActive = comboBox.DroppedDown;
            // This is true when the Focus flag is absent, so it is the reverse of its name.
            bool isFocused = (e.State & DrawItemState.Focus) == 0;

            Hazard item = filter.Entity as Hazard;

            // Only combo boxes filled with Hazard entries can use this drawer; any other entity
            // throws here.
            if (item == null) throw new System.ApplicationException(S.ExceptionAssertNull);

            BowTieCaseFile owner = item.OwningBowTieCaseFile;

            bool isNull = item.IsNullValue;
            string col1 = isNull ? owner.ToTerm(S.TermTopEvent) : item.TopEvent;
            // A hazard without a parent leaves the middle column blank.
            string col2 = isNull ? owner.ToTerm(S.TermParent) : item.Parent == null ? "" : item.Parent.Text;
            // Trim drops the separating space when Code or Name is empty. For example, Code "" and
            // Name "Fire" give "Fire".
            string col3 = isNull ? owner.ToTerm(S.TermHazard) : (item.Code + " " + item.Name).Trim();

            Brush backBrush = SystemBrushes.Control;
            Brush foreBrush = SystemBrushes.ControlText;
            // While the list is closed, control colours are used; the highlight only applies to
            // the selected row in the open list.
            if (isActive) 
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

            // In owner-draw mode nothing is erased for us, so the background must be filled before
            // any text is drawn.
            e.Graphics.FillRectangle(backBrush, e.Bounds);

            //note: the top row item (index == 0) seems to be funky, flagging multiple states through the DrawItemState flags
            //depending on mouse hover/select states, and whether the dropdown is open
            //it's like it's outside the main list

            if (!isActive)
            {
                if (isNull)
                {
                    //just show text field value normally - bold is fine as is (highlighted for selecting null)
                    e.Graphics.DrawString(item.Text, e.Font, SystemBrushes.ControlText, new Point(e.Bounds.X, e.Bounds.Y));
                }
                else
                {
                    e.Graphics.DrawString(item.ShortenedText, e.Font, SystemBrushes.ControlText, new Point(e.Bounds.X, e.Bounds.Y));
                }

                if (!isFocused)
                {
                    //isFocused is false when the item is shown as selected; have to flip it because it started as 0 rather than 1 = 1 << 0
                    ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
                }
            }
            else
            {
                //draw normally inside combobox text bit
                if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);

                    if (isNull)
                    {
                        e.Graphics.DrawString(item.Text, e.Font, SystemBrushes.ControlText, new Point(e.Bounds.X, e.Bounds.Y));
                    }
                    else
                    {
                        e.Graphics.DrawString(item.ShortenedText, e.Font, SystemBrushes.ControlText, new Point(e.Bounds.X, e.Bounds.Y));
                    }
                }
                else
                {
                    float height = e.Bounds.Height;
                    float totalWidth = e.Bounds.Width;
                    float y = e.Bounds.Y;
                    //width of 1st column: percentage
                    float w1 = totalWidth * 0.5f;
                    float w2 = totalWidth * 0.25f;
                    // The third column takes the remainder, so the three always sum to the full
                    // width. A 400 px item gives 200, 100 and 100.
                    float w3 = totalWidth - w1 - w2;
                    float x1 = e.Bounds.X;

                    float x2 = x1 + w1;
                    float x3 = x2 + w2;

                    RectangleF rect1 = new RectangleF(new PointF(x1, y), new SizeF(w1, height));
                    RectangleF rect2 = new RectangleF(new PointF(x2, y), new SizeF(w2, height));
                    RectangleF rect3 = new RectangleF(new PointF(x3, y), new SizeF(w3, height));

                    Font boldfont = new Font(e.Font, FontStyle.Bold);

                    //draw byline matrix wewith column widths
                    e.Graphics.DrawString(col1, isNull ? boldfont : e.Font, foreBrush, rect1);
                    e.Graphics.DrawString(col2, isNull ? boldfont : e.Font, foreBrush, rect2);
                    e.Graphics.DrawString(col3, isNull ? boldfont : e.Font, foreBrush, rect3);
                }
            }
        }
    }
}
