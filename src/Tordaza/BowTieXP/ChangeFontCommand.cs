using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;
using System.Drawing;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to change the BowTieFont object of an Entity
    /// </summary>
    public class ChangeFontCommand : Command {
        private GraphableEntity entity = null;
        private BowTieFont originalFont = null;
        private BowTieFont replacementFont = null;
        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="e">The effected Entity.</param>
        /// <param name="newFont">The replacement BowTieFont</param>
        /// <param name="oldFont">The original BowTieFont, to which the Entity will be returned on undo.</param>
        public ChangeFontCommand(GraphableEntity e, BowTieFont newFont, BowTieFont oldFont) {
            // The constructor takes the new font before the old one, the reverse of the field
            // order; passing them the wrong way round swaps undo and redo.
            entity = e;
            originalFont = oldFont;
            replacementFont = newFont;
        }

        /// <summary>
        /// Undoes the command by restoring the original BowTieFont to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // References are assigned directly, so the BowTieFont objects held here must not be
            // changed while the command is on the stack.
            entity.Font = originalFont;
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the replacement BowTieFont to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            entity.Font = replacementFont;
            return true;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get {
                // Localized prefix and the entity's type description, joined by a single space.
                return LocalizedStrings.Commands_DiagramTextFontChangeFor + " " + entity.GetTypeDescription();
            }
        }
    }

    /// <summary>
    /// Undo-redo command to change the font color of an Entity
    /// </summary>
    public class ChangeFontColorCommand : Command {
        private GraphableEntity entity = null;
        /// <summary>
        /// Color.Empty is only the field default; both values are always replaced by the
        /// constructor.
        /// </summary>
        private Color originalFontColor = Color.Empty;
        private Color replacementFontColor = Color.Empty;
        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="e">The effected Entity.</param>
        /// <param name="newFontColor">The replacement font color</param>
        /// <param name="oldFontColor">The original font color.</param>
        public ChangeFontColorCommand(GraphableEntity e, Color newFontColor, Color oldFontColor) {
            // Same argument order as ChangeFontCommand: new colour first, then old.
            entity = e;
            originalFontColor = oldFontColor;
            replacementFontColor = newFontColor;
        }

        /// <summary>
        /// Undoes the command by restoring the original font color to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Assigns the stored colour as a value, so later changes elsewhere do not alter what
            // undo restores.
            entity.FontColor = originalFontColor;
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the replacement font color to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            // Sets the replacement colour directly, overwriting whatever colour the entity has at
            // the time.
            entity.FontColor = replacementFontColor;
            return true;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get {
                return LocalizedStrings.Commands_DiagramTextColorChangedFor + " " + entity.GetTypeDescription();
            }
        }
    }

    /// <summary>
    /// Undo-redo command to change the ExtraInfoFont object of an Entity
    /// </summary>
    public class ChangeExtraInfoFontCommand : Command {
        private GraphableEntity entity = null;
        /// <summary>
        /// Separate from Font: this command changes only ExtraInfoFont and leaves the main text
        /// font alone.
        /// </summary>
        private BowTieFont originalExtraInfoFont = null;
        private BowTieFont replacementExtraInfoFont = null;
        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="e">The effected Entity.</param>
        /// <param name="newExtraInfoFont">The replacement ExtraInfoFont</param>
        /// <param name="oldExtraInfoFont">The original ExtraInfoFont, to which the Entity will be returned on undo.</param>
        public ChangeExtraInfoFontCommand(GraphableEntity e, BowTieFont newExtraInfoFont, BowTieFont oldExtraInfoFont) {
            // Same argument order as the other font commands: new font first, then old.
            entity = e;
            originalExtraInfoFont = oldExtraInfoFont;
            replacementExtraInfoFont = newExtraInfoFont;
        }

        /// <summary>
        /// Undoes the command by restoring the original ExtraInfoFont to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Assigned by reference like Font; changing the stored BowTieFont elsewhere changes
            // what undo restores.
            entity.ExtraInfoFont = originalExtraInfoFont;
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the replacement ExtraInfoFont to the Entity.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            entity.ExtraInfoFont = replacementExtraInfoFont;
            return true;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get {
                // Localized prefix and type description, joined by a single space as in the other
                // commands here.
                return LocalizedStrings.Commands_DiagramExtraInfoFontChangeFor + " " + entity.GetTypeDescription();
            }
        }
    }
}
