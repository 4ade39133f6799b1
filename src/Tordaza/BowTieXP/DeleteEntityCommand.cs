using System;
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to remove one or several items from an IBowTieList
    /// </summary>
    public class DeleteEntityCommand : Command {
        internal IBowTieList Collection;
        /// <summary>
        /// Position the entity held when removed; Undo puts it back here, which needs the list in
        /// its post-deletion state.
        /// </summary>
        internal int Index;
        internal Entity DeletedEntity;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="collection">The IBowTieList that contains the entity to be deleted, or from which another command has removed it.</param>
        /// <param name="index">The index of the entity in the IBowTieList to its conatining IBowTieList.</param>
        /// <param name="e">The Entity to be deleted.</param>
        public DeleteEntityCommand(IBowTieList collection, int index, Entity e) {
            // The constructor does not remove anything; the first removal happens elsewhere or
            // through Redo.
            Collection = collection;
            Index = index;
            DeletedEntity = e;
        }

        /// <summary>
        /// Undoes the command by adding the Entity back to its IBowTieList.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Reinsert at the saved index so neighbouring items keep their order after undo.
            Collection.Insert(Index, DeletedEntity);
            return true;
        }
        /// <summary>
        /// Redoes the command by removing the Entity from its IBowTieList.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            // Removes by reference, not by Index, so it still works if the entity's position has
            // changed.
            Collection.Remove(DeletedEntity);
            return true;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get {
                return LocalizedStrings.Commands_Delete + " " + DeletedEntity.GetTypeDescription();
            }
        }
    }
}
