namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Controls;
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    ///	Switches the edit controls of an editor between read-only and editable
    /// </summary>
    internal sealed class ControlStateHelper
    {
        /// <summary>
        ///	Makes the edit control, or every edit control below the given control, read-only
        /// </summary>
        public static void SetReadOnly(Control control, EditorHelper editorHelper)
        {
            EditControlBase editControl = control as EditControlBase;
            // An edit control is a leaf: its own flag is set and its children are never visited.
            if (editControl != null)
            {
                editControl.ReadOnly = true;
                return;
            }

            // An OnlineCriteriaEditor and everything below it are left as they are.
            if (control is OnlineCriteriaEditor)
                return;

            // Walk a copy, so a child collection that changes during the walk does not break the
            // enumeration.
            foreach (Control child in new ArrayList(control.Controls))
            {
                SetReadOnly(child, editorHelper);
            }
        }

        /// <summary>
        ///	Makes the edit control, or every edit control below the given control, editable
        /// </summary>
        public static void ClearReadOnly(Control control, EditorHelper editorHelper)
        {
            EditControlBase editControl = control as EditControlBase;
            if (editControl != null)
            {
                editControl.ReadOnly = false;
                return;
            }

            foreach (Control child in new ArrayList(control.Controls))
            {
                ClearReadOnly(child, editorHelper);
            }
        }
    }
}
