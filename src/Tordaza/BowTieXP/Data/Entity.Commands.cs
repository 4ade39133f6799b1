using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The list operations of Entity that can be undone.
    /// </summary>
    public abstract partial class Entity
    {
        /// <summary>
        /// Puts the list in a new order (item i of the result is item order[i] before) and
        /// records the change for undo.
        /// </summary>
        public static void Reorder(IBowTieList list, int[] order)
        {
            if (!NeedsReordering(order))
                return;
            ReorderWithoutUndo(list, order);
            CommandManager.Inst.AddCommand(new ReorderCollectionCommand(list, order));
        }

        /// <summary>
        /// Puts the list's items in the order of newOrder, with undo.
        /// </summary>
        public static void Reorder(IBowTieList list, IEnumerable<Entity> newOrder)
        {
            Reorder(list, DeduceListOrder(list, newOrder));
        }

        /// <summary>
        /// Moves the entity from one list to another at index (-1 for the end).
        /// </summary>
        public static void Move(IBowTieList from, IBowTieList to, Entity entity, int index)
        {
            from.Remove(entity);
            if (index < 0 || index > to.Count)
                to.Add(entity);
            else
                to.Insert(index, entity);
        }
    }
}
