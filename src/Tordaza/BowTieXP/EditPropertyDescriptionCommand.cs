/*
 * Records an edit of a PropertyDescription's text so it can be undone and redone: Undo restores
 * the captured original into ActiveDescription and Redo writes the new text, each returning true.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// This command is for editing a property description.
    /// </summary>
    public class EditPropertyDescriptionCommand : EditDescriptionCommand
    {
        #region fields
        PropertyDescription m_target = null;

        string m_origDescription = null;
        string m_newDescription = null;
        #endregion

        /// <summary>
        /// Stores the values only; null strings are kept as given and later passed to the target as
        /// they are.
        /// </summary>
        public EditPropertyDescriptionCommand(
                PropertyDescription target,
                string origDescription,
                string newDescription)
        {
            m_target = target;
            m_origDescription = origDescription;
            m_newDescription = newDescription;
        }

        public override bool Undo()
        {
            m_target.ActiveDescription = m_origDescription;
            return true;
        }

        public override bool Redo()
        {
            m_target.ActiveDescription = m_newDescription;
            return true;
        }

        public override string Description
        {
            // The same fixed label is used for every property edited.
            get { return LocalizedStrings.Commands_EditPropertyDescription; }
        }
    }
}
