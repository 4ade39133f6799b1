using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Base class for editing undo-redo operations affecting description strings of types and properties.
    /// </summary>
    public abstract class EditDescriptionCommand : Command {
        /// <summary>
        /// Shared base so EditMultipleDescriptionsCommand.AddCommand accepts any of the three edit
        /// kinds below.
        /// </summary>
        protected EditDescriptionCommand() {}
    }

    /// <summary>
    /// Undo-redo command to change the Description of a TypeDescription object.
    /// </summary>
    public class EditTypeDescriptionCommand : EditDescriptionCommand {
        private TypeDescription targetType = null;
        /// <summary>
        /// Strings are stored as given, null included, and passed unchanged to ActiveDescription.
        /// </summary>
        private string originalDescription = null;
        private string replacementDescription = null;

        /// <summary>
        /// Initializes a new instance of the EditTypeDescriptionCommand class.
        /// </summary>
        /// <param name="target">The TypeDescription instance that will have its Description.Description changed.</param>
        /// <param name="origDescription">The current description.</param>
        /// <param name="newDescription">The replacement description.</param>
        public EditTypeDescriptionCommand(TypeDescription target, string origDescription, string newDescription) {
            targetType = target;
            originalDescription = origDescription;
            replacementDescription = newDescription;
        }

        /// <summary>
        /// Undoes the command by putting back the original description.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Undo() {
            // No change notification is raised here; in a batch, EditMultipleDescriptionsCommand
            // raises one after all edits. Used alone, this only sets the property.
            targetType.ActiveDescription = originalDescription;
            return true;
        }

        /// <summary>
        /// Redoes the command by putting back the new description.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Redo() {
            // Redo sets the replacement directly and does not read the current value, so it
            // overwrites any later change.
            targetType.ActiveDescription = replacementDescription;
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditTypeDescription; }
        }
    }

    /// <summary>
    /// Undo-redo command to change the PluralDescription of a TypeDescription object.
    /// </summary>
    public class EditPluralTypeDescriptionCommand : EditDescriptionCommand {
        private TypeDescription targetType = null;
        /// <summary>
        /// Same pattern as EditTypeDescriptionCommand, but it targets ActivePluralDescription, not
        /// ActiveDescription.
        /// </summary>
        private string originalPluralDescription = null;
        private string replacementPluralDescription = null;

        /// <summary>
        /// Initializes a new instance of the EditPluralTypeDescriptionCommand class.
        /// </summary>
        /// <param name="target">The TypeDescription instance that will have its Description.Description changed.</param>
        /// <param name="origPluralDescription">The current description.</param>
        /// <param name="newPluralDescription">The replacement description.</param>
        public EditPluralTypeDescriptionCommand(TypeDescription target, string origPluralDescription, string newPluralDescription) {
            targetType = target;
            originalPluralDescription = origPluralDescription;
            replacementPluralDescription = newPluralDescription;
        }

        /// <summary>
        /// Undoes the command by putting back the original description.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Undo() {
            // As with the singular edit, no notification is raised from this command.
            targetType.ActivePluralDescription = originalPluralDescription;
            return true;
        }
        /// <summary>
        /// Redoes the command by putting back the new description.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Redo() {
            targetType.ActivePluralDescription = replacementPluralDescription;
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            // Uses the same localized text as the singular description edit.
            get { return LocalizedStrings.Commands_EditTypeDescription; }
        }
    }

    /// <summary>
    /// Undo-redo command to change the format string used to render values of a specific property of a specific type.
    /// </summary>
    public class EditDisplayFormatCommand : EditDescriptionCommand {
        /// <summary>
        /// Derives from EditDescriptionCommand so format edits can join the same batch as
        /// description edits.
        /// </summary>
        private DisplayFormatObject targetFormat;
        private string previousFormat = null;
        private string replacementFormat = null;

        /// <summary>
        /// Initializes a new instance of the EditDisplayFormatCommand class.
        /// </summary>
        /// <param name="target">The DisplayFormatObject instance that will have its DisplayFormatstring changed.</param>
        /// <param name="oldFormat">The current format string.</param>
        /// <param name="newFormat">The replacement format string.</param>
        public EditDisplayFormatCommand(DisplayFormatObject target, string oldFormat, string newFormat) {
            targetFormat = target;
            previousFormat = oldFormat;
            replacementFormat = newFormat;
        }

        /// <summary>
        /// Undoes the command by putting back the previous format string.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Undo() {
            // Only ActiveFormatstring on this one DisplayFormatObject is changed; values already
            // rendered update only when something refreshes them.
            targetFormat.ActiveFormatstring = previousFormat;
            return true;
        }
        /// <summary>
        /// Redoes the command by setting back the new format string.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Redo() {
            targetFormat.ActiveFormatstring = replacementFormat;
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditFormatSpecifierString; }
        }
    }
}
