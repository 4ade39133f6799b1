/*
 * Groups several commands so they undo and redo as a single step. Each Undo drains UndoStack onto
 * RedoStack, and each Redo drains it back.
 */
using Tordaza.BowTieXP;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Notifications {
    // A command that consists of other commands.
    internal class CompositeCommand : Command {
        internal Stack<Command> UndoStack = null;
        internal Stack<Command> RedoStack = null;
        protected string DescriptionText = "";
        public CompositeCommand(string description){
            UndoStack = new Stack<Command>();
            RedoStack = new Stack<Command>();
            DescriptionText = description;
        }
        public bool IsEmpty {
            get { return (UndoStack == null || UndoStack.Count == 0) && (RedoStack == null || RedoStack.Count == 0); }
        }
        /// <summary>
        /// Only records the command; it is not executed here.
        /// </summary>
        public void AddCommand(Command command) {
            UndoStack.Push(command);
        }
        /// <summary>
        /// Pops the most recently added command first, so children are undone in reverse order.
        /// Their return values are ignored, and true is always returned.
        /// </summary>
        public override bool Undo() {
            while (UndoStack.Count > 0) {
                Command c = UndoStack.Pop();
                c.Undo();
                RedoStack.Push(c);
            }
            return true;
        }
        /// <summary>
        /// Popping RedoStack replays children in the order they were added. For example, after
        /// adding A then B, undo runs B, A and redo runs A, B.
        /// </summary>
        public override bool Redo() {
            while (RedoStack.Count > 0) {
                Command c = RedoStack.Pop();
                c.Redo();
                UndoStack.Push(c);
            }
            return true;
        }
        public override string Description { get { return DescriptionText; } }
    }
}
