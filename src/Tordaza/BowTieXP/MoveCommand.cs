using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to move an item from one IBowTieList to another.
    /// </summary>
    public class MoveCommand : Command {
        private IBowTieList sourceList;
        private IBowTieList destinationList;
        private Entity movedItem;
        /// <summary>
        /// Both indices assume each list is in the same state as when the move happened; later
        /// inserts or removals shift them.
        /// </summary>
        private int originalIndex;
        private int newIndex;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="source">The IBowTieList that originally contained the item.</param>
        /// <param name="destination">The IBowTieList that now contains the item.</param>
        /// <param name="item">The Entity being moved.</param>
        /// <param name="sourceIndex">The index of the item in its original container.</param>
        /// <param name="destinationIndex">The index of the item in its new container.</param>
        public MoveCommand(IBowTieList source, IBowTieList destination, Entity item, int sourceIndex, int destinationIndex) {
            // The constructor does not move anything; Redo performs the move into destination.
            sourceList = source;
            destinationList = destination;
            movedItem = item;
            originalIndex = sourceIndex;
            newIndex = destinationIndex;
        }
        /// <summary>
        /// Undoes the command by moving the item back to its original container.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Reverses the move using the index from the original container, not the index in
            // destination.
            Entity.Move(destinationList, sourceList, movedItem, originalIndex);
            return true;
        }
        /// <summary>
        /// Redoes the command by moving the item to its new container.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            Entity.Move(sourceList, destinationList, movedItem, newIndex);
            return true;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_Move; }
        }
    }
}
