using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to reorder items in an IBowTieList
    /// </summary>
    public class ReorderCollectionCommand : Command {
        private IBowTieList collection;
        /// <summary>
        /// Must be a permutation of 0..n-1: a repeated or out-of-range entry makes InvertOrder
        /// throw or produce a wrong order.
        /// </summary>
        private int[] currentOrder;
        private int[] identityOrder;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="collection">The IBowTieList whose items were reordered.</param>
        /// <param name="order"></param>
        public ReorderCollectionCommand(IBowTieList collection, int[] order) {
            this.collection = collection;
            currentOrder = order;
            identityOrder = new int[order.Length];
            for (int i = 0; i < order.Length; i++) identityOrder[i] = i;
        }
        /// <summary>
        /// Undoes the command by restoring the original items order.
        /// </summary>
        /// <returns></returns>
        public override bool Undo() {
            // Each call inverts the stored order before applying it, so calls alternate between
            // the order and its inverse. Example: {2,0,1} becomes {1,2,0}, then {2,0,1} again.
            InvertOrder();
            Entity.ReorderWithoutUndo(collection, currentOrder);
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the previous item order.
        /// </summary>
        /// <returns></returns>
        public override bool Redo() {
            // Redo works only because Undo inverts every time; it depends on calls alternating
            // strictly.
            return Undo();
        }

        private void InvertOrder() {
            int[] inverted = new int[currentOrder.Length];
            // Entry i is sent to position currentOrder[i], so the inverse records i there.
            for (int i = 0; i < currentOrder.Length; i++) inverted[currentOrder[i]] = i;
            currentOrder = inverted;
        }

        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_Reorder; }
        }
    }
}
