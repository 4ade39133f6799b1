/*
 * Binds a check box to one boolean UserData key across a set of entities, showing their shared
 * value or an indeterminate state when they differ. SetObjects reads the key from the entities.
 * CheckedChanged records user edits into localState and raises EntitiesChanged. SaveEdit writes
 * that single state back to every held entity. The initializing flag and the detached handler keep
 * state changes made by the code from counting as edits, so Touched reflects only user changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data.Plugins
{
    public class MultiEditBoolHelper
    {
        private CheckBox checkBox;
        string keyname = null;
        List<Entity> entities = new List<Entity>();
        private bool initializing = false;
        /// <summary>
        /// Set when any entity's parsed value differs from the first entity's value; it drives the
        /// indeterminate display.
        /// </summary>
        private bool multipleValuesFound = false;
        /// <summary>
        /// The value SaveEdit writes: the first entity's parsed value after SetObjects, then the
        /// box's Checked value after each user change.
        /// </summary>
        bool localState = false;
        List<bool> values = new List<bool>();
        /// <summary>
        /// Set by the first user-driven CheckedChanged and cleared only by SetObjects or Clear;
        /// SaveEdit does nothing while it is false.
        /// </summary>
        private bool touched = false;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EventHandler entitiesChanged;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool defaultValue = false;

        public MultiEditBoolHelper(CheckBox chkBox, string keyname)
        {
            this.keyname = keyname;
            checkBox = chkBox;
            checkBox.GotFocus += new EventHandler(checkBox_GotFocus);
            checkBox.LostFocus += new EventHandler(checkBox_LostFocus);
            checkBox.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
        }

        public bool Touched
        {
            get
            {
                return touched;
            }
        }

        void checkBox_LostFocus(object sender, EventArgs e)
        {
            // Restores the indeterminate look when focus leaves, but only if the user never
            // changed the box.
            if (!touched && multipleValuesFound)
            {
                ShowMultipleValues();
            }
        }

   

        private void ShowMultipleValues()
        {
            // Detaching the handler around the assignment stops the switch to Indeterminate from
            // marking the helper touched or overwriting localState.
            checkBox.CheckedChanged -= new EventHandler(checkBox_CheckedChanged);
            checkBox.CheckState = CheckState.Indeterminate;
            checkBox.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
        }

        void checkBox_GotFocus(object sender, EventArgs e)
        {
          
        }

        public bool DefaultValue
        {
       
            get => defaultValue;
           
            set => defaultValue = value;
           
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

                // Unparsable values fall back to DefaultValue, so set DefaultValue before calling
                // this. For example, "True", "false" and "yes" with default false give true,
                // false, false; the second value differs from the first, so multipleValuesFound
                // becomes true.
                localState = ToBool(ets[0].UserData[keyname]);

                foreach (Entity et in ets)
                {
                    entities.Add(et);
                    bool firstvalue = ToBool(et.UserData[keyname]);
                    values.Add(firstvalue);
                    if (firstvalue != localState)
                        multipleValuesFound = true;
                }
                // Stage two, safely stash single or multiple
                initializing = true;
                // With initializing true, the CheckedChanged raised by the assignments below is
                // ignored, so loading does not count as an edit.
                if (multipleValuesFound)
                    ShowMultipleValues();
                else
                    checkBox.CheckState = localState ? CheckState.Checked : CheckState.Unchecked;
                initializing = false;
            }
        }

     

        private bool ToBool(string text)
        {
            bool rtn = false;
            // bool.TryParse accepts only true/false text, ignoring case; null, empty or any other
            // text yields DefaultValue.
            bool success = bool.TryParse(text, out rtn);
            if (!success)
                rtn = DefaultValue;
            return rtn;
        }

        public void Clear()
        {
            // Stage one obtain first.
            touched = false;
            multipleValuesFound = false;
            localState = false;
            entities.Clear();
            values.Clear();
        }

        public void SaveEdit()
        {
            if (!touched) return;
            // Every held entity receives the same value as "True" or "False", which replaces any
            // mixed values.
            foreach (Entity et in entities)
                et.UserData[keyname] = localState.ToString();
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;
            touched = true;
            localState = checkBox.Checked;
            entitiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler EntitiesChanged
        {
           
            add
            {
                // Lock-free subscribe: build the combined delegate and swap it in only if the
                // field still holds the value that was read; otherwise retry, so concurrent
                // subscribers are not lost.
                EventHandler eventHandler;
                EventHandler eventHandler2 = this.entitiesChanged;
                do
                {
                    eventHandler = eventHandler2;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                    eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.entitiesChanged, value2, eventHandler);
                }
                while ((object)eventHandler2 != eventHandler);
            }
           
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove.
                EventHandler eventHandler;
                EventHandler eventHandler2 = this.entitiesChanged;
                do
                {
                    eventHandler = eventHandler2;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                    eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.entitiesChanged, value2, eventHandler);
                }
                while ((object)eventHandler2 != eventHandler);
            }
            
        }
    }
}
