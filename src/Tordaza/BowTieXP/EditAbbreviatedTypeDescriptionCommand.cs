/*
 * Records an edit of a TypeDescription's abbreviated text so it can be undone and redone: the
 * constructor captures the target with its prior and replacement text, Undo writes the prior text
 * back to ActiveAbbreviatedDescription, and Redo writes the replacement. Both return true without
 * checking the target.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// Command for editing a type's abbreviated description.
    /// </summary>
    public class EditAbbreviatedTypeDescriptionCommand : EditDescriptionCommand
    {
        #region fields
        TypeDescription m_typeDescription = null;

        string m_origAbbreviatedDescription = null;
        string m_newAbbreviatedDescription = null;
        #endregion

        /// <summary>
        /// Only stores the three values, so the target is not changed until Redo runs.
        /// </summary>
        public EditAbbreviatedTypeDescriptionCommand(
                TypeDescription target,
                string origAbbreviatedDescription,
                string newAbbreviatedDescription)
        {
            m_typeDescription = target;
            m_origAbbreviatedDescription = origAbbreviatedDescription;
            m_newAbbreviatedDescription = newAbbreviatedDescription;
        }

        public override bool Undo()
        {
            m_typeDescription.ActiveAbbreviatedDescription = m_origAbbreviatedDescription;
            return true;
        }

        public override bool Redo()
        {
            m_typeDescription.ActiveAbbreviatedDescription = m_newAbbreviatedDescription;
            return true;
        }

        public override string Description
        {
            // The label is fixed and does not name the type that was edited.
            get { return LocalizedStrings.Commands_EditTypeDescription; }
        }
    }
}
