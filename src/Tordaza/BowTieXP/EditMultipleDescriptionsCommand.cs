using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to replace descriptions of Types and Properties.
    /// </summary>
    public class EditMultipleDescriptionsCommand : Command {
        private BowTieCaseFile caseFile = null;
        /// <summary>
        /// Only EditDescriptionCommand instances can be added, so every entry is a type, plural or
        /// display-format edit.
        /// </summary>
        private Stack<Command> undoStack = null;
        private Stack<Command> redoStack = null;

        /// <summary>
        /// Initializes a new instance of the EditMultipleDescriptionsCommand class.
        /// </summary>
        public EditMultipleDescriptionsCommand(BowTieCaseFile file) {
            caseFile = file;
            undoStack = new Stack<Command>();
            redoStack = new Stack<Command>();
        }

        /// <summary>
        /// Performs an edit command, pushing it on the undo stack.
        /// Called by the control calling this logical command only if it successfully created the individual command.
        /// </summary>
        /// <param name="c">Individual EditDescriptionCommand that is part of this multiple edit.</param>
        public void AddCommand(EditDescriptionCommand c) {
            // AddCommand does not apply the edit; call Execute afterwards, or apply it elsewhere
            // before adding.
            undoStack.Push(c);
        }

        /// <summary>
        /// Undo all the edit commands currently pending on the undo stack.
        /// </summary>
        /// <returns>Always TRUE.</returns>
        public override bool Undo() {
            while (undoStack.Count > 0) {
                Command c = undoStack.Pop();
                c.Undo();
                redoStack.Push(c);
            }
            // One notification for the whole batch, raised after every edit is reverted, instead
            // of one per command.
            caseFile.OnTypeOrPropertyDescriptionChanged();
            return true;
        }

        /// <summary>
        /// Executes (redoes) all the edit commands that are currently pending on the Undo stack.
        /// </summary>
        public void Execute() {
            // Stack.ToArray lists items in pop order, so the most recently added edit runs first.
            // The stacks are left untouched, so a later Undo still finds every command.
            foreach (Command c in undoStack.ToArray()) { 
                c.Redo();
            }
            caseFile.OnTypeOrPropertyDescriptionChanged();
        }

        /// <summary>
        /// Redo all the edits currently pending on the Redo stack.
        /// </summary>
        /// <returns>Always TRUE.</returns>
        public override bool Redo() {
            while (redoStack.Count > 0) {
                Command c = redoStack.Pop();
                c.Redo();
                undoStack.Push(c);
            }
            // Raised once after all edits are reapplied, as in Undo.
            caseFile.OnTypeOrPropertyDescriptionChanged();
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditPropertyAndOrTypeDescriptions; }
        }
    }
}
