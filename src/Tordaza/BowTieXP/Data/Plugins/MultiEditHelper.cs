/*
 * Binds a text box to one string UserData key across a set of entities. When the entities share a
 * value, the box shows it; when they differ, the box is emptied and covered by a label showing the
 * localized multiple-values text. SetObjects loads the values, TextChanged records user edits into
 * localState and raises EntitiesChanged, and SaveEdit copies that text to every held entity. The
 * label hides on focus or typing and returns on focus loss if nothing was edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace Tordaza.BowTieXP.Data.Plugins
{
    public class MultiEditHelper
    {
        private TextBox textBox;
        private Label label;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EventHandler entitiesChanged;
        string keyname = null;
        List<Entity> entities = new List<Entity>();
        private bool initializing = false;   
        private bool multipleValuesFound = false;  
        string localState = null;
        List<string> values = new List<string>();
        /// <summary>
        /// Set by the first user-driven TextChanged and cleared only by SetObjects or Clear;
        /// SaveEdit does nothing while it is false.
        /// </summary>
        private bool touched = false;

        public MultiEditHelper(TextBox textbox, string keyname) 
        {
            this.keyname = keyname;
            textBox = textbox;
            textbox.GotFocus += new EventHandler(textbox_GotFocus);
            textbox.LostFocus += new EventHandler(textbox_LostFocus);
            textbox.TextChanged += new EventHandler(textbox_TextChanged);
            // Label shown over the edit box when the values differ
            label = new Label();
            label.Text = "<" + LocalizedStrings.MultiEditHelper_MultipleValues + ">";
            label.Location = new Point(textbox.Location.X + 2, textbox.Location.Y + 2);
            label.Size = new Size(textbox.Size.Width - 4, textbox.Size.Height - 4);
            label.BackColor = SystemColors.Window;
            label.Visible = false;
            label.Click += new EventHandler(label_Click);
            textbox.Parent.Controls.Add(label);
            label.BringToFront();
        }

        public bool Touched
        {
            get
            {
                return touched;
            }
        }

        /// <summary>
        /// Clicking the overlay focuses the box, and the box's GotFocus handler then hides the
        /// label.
        /// </summary>
        void label_Click(object sender, EventArgs e)
        {
            textBox.Focus();
        }

        void textbox_LostFocus(object sender, EventArgs e)
        {
            // The label comes back only if the user typed nothing, so mixed values stay visibly
            // mixed.
            if (!touched && multipleValuesFound)
                label.Visible = true; 
        }

        void textbox_GotFocus(object sender, EventArgs e)
        {
            label.Visible = false;
        }

        public void SetObjects(IList<Entity> ets)
        {
            if (ets == null || !ets.Any())
            {
                Clear();
            }
            else
            {
                // Stage one obtain first.
                touched = false;
                multipleValuesFound = false;
                // String != compares contents, so "a" and "a" match, but null and "" count as
                // different values.
                localState = ets[0].UserData[keyname];
                foreach (Entity et in ets)
                {
                    entities.Add(et);
                    string firstvalue = et.UserData[keyname];
                    values.Add(firstvalue);
                    if (firstvalue != localState) multipleValuesFound = true;
                }
                // Stage two, safely stash single or multiple
                initializing = true;
                // With differing values the box is emptied instead of showing any one entity's
                // text.
                if (multipleValuesFound)
                    textBox.Text = "";
                else
                    textBox.Text = localState;
                initializing = false;
                // touched was reset above, so here this shows the label whenever the values
                // differ.
                if (!touched && multipleValuesFound)
                    label.Visible = true; 
            }
        }

        public void Clear()
        {
            // Stage one obtain first.
            touched = false;
            multipleValuesFound = false;
            localState = null;
            entities.Clear();
            values.Clear();
            label.Visible = false;
        }

        public void SaveEdit()
        {
            if (!touched) return;
            // After a user edit, every held entity receives the same text, which replaces any
            // differing values.
            foreach (Entity et in entities)
                et.UserData[keyname] = localState;
        }

        private void textbox_TextChanged(object sender, EventArgs e)
        {
            if (initializing) return; // in the middle of initializing from SetObjects
            touched = true;
            // localState is updated before listeners are raised, so handlers see the new text.
            localState = textBox.Text;
            entitiesChanged?.Invoke(this, EventArgs.Empty);
            label.Visible = false;
        }

        public event EventHandler EntitiesChanged
        {
            add
            {
                // Lock-free subscribe: swap in the combined delegate only if the field still holds
                // the value that was read; otherwise retry.
                EventHandler eventHandler = this.entitiesChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.entitiesChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.entitiesChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Same compare-and-swap loop as add, using Delegate.Remove.
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.entitiesChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
    }
}
